using UnityEngine;

/// <summary>
/// Shakes the object it sits on (the battle camera) for a moment each time isshakeCamera is set.
/// </summary>
public class ScreenShake : MonoBehaviour
{
    public static bool isshakeCamera = false;

    public float shakeTime = 0.3f;
    public float shakeLevel = 5f;

    private float mTime;
    private Vector3 mPosition;

    void Update()
    {
        if (isshakeCamera)
        {
            isshakeCamera = false;
            // A new shake during a running one keeps the original rest position.
            if (mTime <= 0)
            {
                mPosition = transform.localPosition;
            }
            mTime = shakeTime;
        }
        if (mTime > 0)
        {
            mTime -= Time.deltaTime;
            if (mTime > 0)
            {
                transform.localPosition = mPosition + new Vector3(Random.Range(-shakeLevel, shakeLevel), Random.Range(-shakeLevel, shakeLevel), 0);
            }
            else
            {
                transform.localPosition = mPosition;
            }
        }
    }
}
