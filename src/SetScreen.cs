/*
 * On Awake, compares the device resolution's aspect ratio with a 960×640 design size and widens
 * one design side to match it. When the widened width is below the device width, the width's
 * parity is flipped and the screen switches to that size in full screen.
 */
using UnityEngine;

public class SetScreen : MonoBehaviour
{
    private int scaleWidth = 0;
    private int scaleHeight = 0;


    public void setDesignContentScale()
    {
        if (scaleWidth == 0 && scaleHeight == 0)
        {
            int deviceWidth = Screen.currentResolution.width;
            int deviceHeight = Screen.currentResolution.height;
            int designWidth = 960;
            int designHeight = 640;

            float designRatio = designWidth * 1.0f / designHeight;
            float screenRatio = deviceWidth * 1.0f / deviceHeight;

            // For example, a 1920×1080 device has ratio 1.777… above 1.5, so designWidth becomes
            // floor(640 × 1.777…) = 1137. Then 1137 / 1920 < 1, so 1137×640 is stored.
            if (designRatio < screenRatio)
                designWidth = Mathf.FloorToInt(designHeight * screenRatio);
            else if (designRatio > screenRatio)
                designHeight = Mathf.FloorToInt(designWidth / screenRatio);

            float designContentScale = designWidth * 1.0f / deviceWidth;

            if (designContentScale < 1)
            {
                scaleWidth = designWidth;
                scaleHeight = designHeight;
            }
        }

        if (scaleWidth > 0 && scaleHeight > 0)
        {
            // An even width gains one and an odd width loses one, so the stored 1137 becomes 1136.
            // The change is written back to the field, so a later call starts from the changed
            // value.
            if (scaleWidth %2 == 0)
            {
                scaleWidth++;
            }
            else
            {
                scaleWidth--;
            }

            Screen.SetResolution(scaleWidth, scaleHeight, true);
        }
    }


    //添加腳本開始執行方法 
    void Awake()
    {
        setDesignContentScale();
    }
}
