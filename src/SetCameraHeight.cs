/*
 * On Awake, enlarges the orthographic camera on screens narrower than 640:960 and stretches
 * mSprite's height to match.
 */
using UnityEngine;

public class SetCameraHeight : MonoBehaviour
{
   public  UISprite mSprite;
    private float standard_width = 640f;
    private float standard_height = 960f;

    private float device_width;
    private float device_height;

    void Awake()
    {
        device_width = Screen.width;
        device_height = Screen.height;
        SetCameraSize();
    }

    /// <summary>
    /// 根据摄像机大小重新设置摄像机的正交模式大小，确保ugui的图大小完整
    /// </summary>
    void SetCameraSize()
    {
        float adapt_orthographicSize = 0f;

        float standard_bili = standard_width / standard_height;
        float device_bili = device_width / device_height;


        // Wider or equal ratios keep the camera as is. At 640x1136 the ratios 0.667 and 0.563 give
        // a size of 1.18 and a sprite y scale of 960×1.18 ≈ 1136.
        if (device_bili < standard_bili)
        {
            adapt_orthographicSize = standard_bili / device_bili;
            camera.orthographicSize = adapt_orthographicSize;
            mSprite.transform.localScale = new Vector3(mSprite.transform.localScale.x, standard_height * adapt_orthographicSize, mSprite.transform.localScale.z);
        }
    }

}
