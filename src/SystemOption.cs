/*
 * Settings panel that mirrors the StstemAudio music and effect switches in two toggles and sends
 * toggle clicks back to them. It also closes itself, opens the announcement page through the main
 * page, and logs out either through the channel's SDK or by reloading the game.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class SystemOption : BaseUI
{
    public UIToggle mUIToggleMusic;
    public UIToggle mUIToggleEffect;

    /// <summary>
    /// Found by path under thisTrans on the first Initialize and cached after that.
    /// </summary>
    private UILabel sureBtnName;

    /// <summary>
    /// Any switch value other than 1, including the unloaded -1, shows as unchecked.
    /// </summary>
    public void Initialize()
    {
        if (StstemAudio.GetMusicSwitch() == 1)
        {
            mUIToggleMusic.value = true;
        }
        else
        {
            mUIToggleMusic.value = false;
        }
        if (StstemAudio.GetSoundEffectSwitch() == 1)
        {
            mUIToggleEffect.value = true;
        }
        else
        {
            mUIToggleEffect.value = false;
        }

        if (sureBtnName == null)
        {
            sureBtnName = thisTrans.Find("2/SureButton/Label").GetComponent<UILabel>();
        }
        sureBtnName.text = Helper.GetLocalizationValue("Toast_box_logout_ok");

    }

    public void OnClickTab(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        Debug.Log(toggle.name + "," + toggle.value);
        // The toggle named "1" controls music; a toggle with any other name is treated as the
        // effects toggle.
        if (toggle.name == "1")
        {
            if (toggle.value)
            {
                // Play and Stop also save the music switch, so the choice persists.
                StstemAudio.Play();
            }
            else
            {
                StstemAudio.Stop();
            }
        }
        else
        {
            if (toggle.value)
            {
                StstemAudio.SetSoundEffectSwitch(1);
            }
            else
            {
                StstemAudio.SetSoundEffectSwitch(0);
            }

        }
    }
    public void OnClose(GameObject obj)
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 注销
    /// </summary>
    public void OnLogout(GameObject obj)
    {
        ChannelIDPool.CIDInfo info = ChannelIDPool.Instance.GetCurInfo();
        // Only channels that use the SDK personal center get a confirmation box; Logout is passed
        // to it as a callback, while other cases log out at once.
        if (info != null && info.bUseSDKPersonalCenter)
        {
            ISFSObject paramse = new SFSObject();
            paramse.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            paramse.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_logout"));
            SmallUI.Instance.PopUpTipBox(paramse, null, Logout, null, 3);
        }
        else
        {
            Logout(null);
        }
    }
    /// <summary>
    /// 打开公告
    /// </summary>
    public void OnAnnouncement(GameObject obj)
    {
        // The announcement opens only if the main page opens; this panel is hidden first.
        BaseUI ui = BaseUI.OpenFunctionPage(Tags.mainPage);
        if (ui != null)
        {
            OnClose(null);
            GameAnnouncement Announcement = (GameAnnouncement)BaseUI.OpenPage(Tags.Announcement);
            Announcement.Initialize();
        }
    }
    /// <summary>
    /// 退出登录
    /// </summary>
    /// <param name="dt"></param>
    void Logout(object dt)
    {
        ChannelIDPool.CIDInfo info = ChannelIDPool.Instance.GetCurInfo();
        // With no channel info, the fallback is reloading the game through NetworkManager.
        if (info != null)
        {
           Debug.Log("Logout1");
            if (info.bUseSDKPersonalCenter)
            {
                ThirdSDK.Instance.EnterUserCenter();
            }
            else
            {
                ThirdSDK.Instance.Logout();
            }
        }
        else
        {
            Debug.Log("Logout3");
            NetworkManager.Instance.ReloadGame(null);

        }

    }
}
