using UnityEngine;

public class UniWebViewHelper
{
    public static bool RunningOnRetinaIOS()
    {
        bool retina = false;

        #if UNITY_IOS
        if ( (Screen.width == 960 && Screen.height == 640) ||
             (Screen.width == 1136 && Screen.height == 640) ||
             (Screen.width == 1334 && Screen.height == 750) ||
             (Screen.width == 1920 && Screen.height == 1080) ||
             (Screen.width == 2208 && Screen.height == 1242) ||
             (Screen.width == 2048 && Screen.height == 1536)) {
            retina = true;
        }
        #endif

        return retina;
    }
}
