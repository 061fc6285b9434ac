/*
 * Sends clear_msg requests carrying an integer action to a named zone with the preset password;
 * Start loads the system config and then connects.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Exceptions;
using Sfs2X.Requests;

public class ServerAction : NetOnLogin
{
    private void Start () {
        SystemConfig.LoadSysCfg ();
        ConnectToServer ();
    }

    public void RefreshServerList ()
    {
        // Action 0 goes to the default zone, while DaemonThread sends action 1 to a different
        // zone.
        Server_Action (0, "Meishuihu");
    }

    public void DaemonThread ()
    {
        Server_Action (1, "Meishuihu1");
    }

    public void Server_Action (int action, string zone = "Meishuihu")
    {
        ISFSObject paramIn = new SFSObject ();
        paramIn.PutInt ("action", action);
        Send ("clear_msg", Config.presetPwd, zone, paramIn, 0);
    }
}
