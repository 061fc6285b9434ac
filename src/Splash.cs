/*
 * Shows a splash image at most once per run, then switches to the login scene. Awake starts a
 * coroutine that loads both configs. If no splash has been shown yet and the SDK config asks for
 * one, it loads Background.png from the app directory, sets the camera background, waits
 * mSplashTime seconds and then hands over. Otherwise it hands over at once. The static Is_Init
 * flag makes later loads skip the splash.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    public static bool Is_Init;
    public Camera mCamera;
    public GameObject OnLoginScene;
    public UITexture mBackground2;
    private float mTime;
    private float mSplashTime = 3.0f;

    void Awake () {
        StartCoroutine (StartSplash ());
    }

    IEnumerator StartSplash () {
        mBackground2.gameObject.SetActive (false);
        SystemConfig.LoadSysCfg ();
        SdkConfig.LoadSysCfg ();
        if (!Is_Init && SdkConfig.IsSplash) {
            Debug.Log ("SdkConfig.IsSplash");
            yield return StartCoroutine (SetTexture (mBackground2));
            mBackground2.gameObject.SetActive (true);
            if (SdkConfig.IsBlack)
                mCamera.backgroundColor = Color.black;
            else
                mCamera.backgroundColor = Color.white;
            StartCoroutine (PlaySplash ());
        } else {
            ShowOnLogion ();
        }
    }

    private IEnumerator GetBg(UITexture Texture,string filePath)
    {
        Debug.Log("filePath:"+ filePath);
        WWW www = new WWW (filePath);
        yield return www;
        // If the load fails, the texture is left as it was, and the splash still shows for the
        // full time.
        if(www.error == null){
            Texture.mainTexture = www.texture;
        }
    }

    IEnumerator SetTexture(UITexture mBackground2)
    {
        string filePath = string.Empty;
        filePath = IniFile.GetAppDirPath () + "/Splash/Background.png";
        yield return StartCoroutine (GetBg (mBackground2,filePath));
 
        yield return null;
    }

    IEnumerator PlaySplash () {
        yield return new WaitForSeconds (mSplashTime);
        ShowOnLogion ();
    }

    private void ShowOnLogion () {
        Is_Init = true;
        gameObject.SetActive (false);
        OnLoginScene.gameObject.SetActive (true);
    }
}
