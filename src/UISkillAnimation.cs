using UnityEngine;

/// <summary>
/// A skill effect that plays each time its object is turned on; when it has run for duration
/// seconds the object turns off and playEnd is called.
/// </summary>
public class UISkillAnimation : MonoBehaviour
{
    public delegate void VoidDelegate();

    public VoidDelegate playEnd;
    public float duration = 1f;

    private float mTime;
    private bool mPlaying;

    void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        mTime = 0;
        mPlaying = true;
    }

    void Update()
    {
        if (!mPlaying)
        {
            return;
        }
        mTime += Time.deltaTime;
        if (mTime >= duration)
        {
            mPlaying = false;
            gameObject.SetActive(false);
            if (playEnd != null)
            {
                playEnd();
            }
        }
    }
}
