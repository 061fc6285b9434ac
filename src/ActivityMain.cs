using UnityEngine;

/// <summary>
/// Opens an event's description (ActivityPage) from the battle-mode menu.
/// </summary>
public class ActivityMain : MonoBehaviour
{
    /// <summary>
    /// key is the activity_key of the mode's BattleConfig row.
    /// </summary>
    public static void OpenActivity(string key)
    {
        BaseUI.CloseCurrentPage(false);
        ActivityPage page = (ActivityPage)BaseUI.OpenPage(Tags.ActivityPage, true);
        page.Initialize(key);
    }
}
