using UnityEngine;

/// <summary>
/// Treasure house page. Its resource kinds are the values LackOfFoodUI.Initialize takes.
/// </summary>
public class TreasureHouseUI : MonoBehaviour
{
    public enum ResType
    {
        WHEAT = 1,
        PEIBA = 4,
    }
}
