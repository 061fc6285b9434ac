/*
 * Records the start time; each collision with an object named Target passes elapsed seconds and a
 * first-hit flag to webViewDemo.
 */
using UnityEngine;

public class UniWebViewCube : MonoBehaviour
{
    public UniWebDemo webViewDemo;

    private float startTime;
    private bool firstHit = true;

    void Start()
    {
        startTime = Time.time;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "Target")
        {
            webViewDemo.ShowAlertInWebview(Time.time - startTime, firstHit);
            firstHit = false;
        }
    }
}
