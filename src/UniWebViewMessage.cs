using System;
using System.Collections.Generic;
 
/// A structure contains the information of an UniWebView message.
public struct UniWebViewMessage {
    /// Create a new instance using raw string of UniWebViewMessage.
    public UniWebViewMessage(string rawMessage) {
        this.rawMessage = rawMessage;
 
        // Without a "://" the message is rejected, and scheme, path and args stay null.
        string[] components = rawMessage.Split(
            new string[] { "://" }, 
            StringSplitOptions.None
        );
 
        // Only enable regular format message
        if (components.Length >= 2) {
             
            scheme = components [0];
             
            string rawMessageHead = string.Empty;
            for (int i = 1; i < components.Length; i ++) {
                if (i > 1) {
                    rawMessageHead += "://";
                }
                rawMessageHead += components [i];
            }
             
            string[] pathComponents = rawMessageHead.Split (new char[] { '?' } );
             
            path = pathComponents [0];
             
            // args is never null once a scheme parsed, even with no query.
            args = new Dictionary<string, string>();
            if (pathComponents.Length > 1) {
                foreach (string kvPair in pathComponents[1].Split('&')) {
                    string[] kv = kvPair.Split('=');
                    // Pairs without '=' are skipped, and a repeated key keeps its last value. Only
                    // values are unescaped; keys stay raw.
                    if (kv.Length > 1)
                    {
                        args[kv[0]] = UnityEngine.WWW.UnEscapeURL(kv[1]);
                    }
                }
            }
        } else {
            UnityEngine.Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
     
    /// The raw message sent by web page.
    public string rawMessage {
        get;
        private set;
    }
     
    /// The scheme of the url message.
    public string scheme {
        get;
        private set;
    }
     
    /// The path of the url message.
    public string path {
        get;
        private set;
    }
     
    /// The dictionary contains the arguments of url message.
    public Dictionary<string,string> args {
        get;
        private set;
    }
}
