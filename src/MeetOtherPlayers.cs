using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Opened over the reward wheel when the wheel stops on its first slot, with the wheel's reply.
/// buttons[0] closes it and hands back to the wheel through the callback.
/// </summary>
public class MeetOtherPlayers : BaseUI
{
    private UIEventListener.VoidDelegate mOnClose;
    private ISFSObject mDt;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnCloseAction;
    }

    public void Initialize(UIEventListener.VoidDelegate onClose, ISFSObject dt)
    {
        mOnClose = onClose;
        mDt = dt;
    }

    private void OnCloseAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        if (mOnClose != null)
        {
            mOnClose(null);
            mOnClose = null;
        }
    }
}
