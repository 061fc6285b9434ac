/*
 * Lets FitScreen resize this object by setting its local scale directly.
 */
using UnityEngine;

public class SetDummySpriteSize : MonoBehaviour
{
    public void SetLocalScale(Vector3 newScale)
    {
        this.transform.localScale = newScale;
    }
}
