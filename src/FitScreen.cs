/*
 * On Awake, enlarges the orthographic camera when the screen is longer than the 640x960 design
 * ratio, then scales the optional dummy sprite to match.
 */
using UnityEngine;

public class FitScreen : MonoBehaviour
{
    public SetDummySpriteSize ds;
    public float width = 640f;
    public float height = 960f;

    void Awake()
    {
        int min = (Screen.height > Screen.width) ? Screen.width : Screen.height;
        int max = (Screen.height > Screen.width) ? Screen.height : Screen.width;
        float new_width = width * max / height;
        // Example at 640x1136: new_width is 757, which is over 640, so the size becomes
        // 1136/640/1.5 ≈ 1.18.
        if (new_width > min)
        {
            camera.orthographicSize = max * 1f / min / (height / width);
        }

        if (ds != null)
        {
            ds.SetLocalScale(new Vector3(width, height * camera.orthographicSize, 1f));
        }
    }
}
