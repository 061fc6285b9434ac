using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides the rows of a grid in one after another: each row starts one row width to the side and
/// moves to its place in duration seconds, interval seconds after the row before it. With isBool
/// the rows play each time the grid is turned on; otherwise PlayAnimation starts them.
/// </summary>
public class UIItemAnimation : MonoBehaviour
{
    public float duration = 0.2f;
    public float interval = 0.1f;
    // true slides the rows in from the right, false from the left.
    public bool forward = true;
    public bool isBool;
    public float offset = 600f;

    void OnEnable()
    {
        if (isBool)
        {
            PlayAnimation();
        }
    }

    public void PlayAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        // Callers place the rows in the same frame they start the animation, so the places are
        // read one frame later.
        yield return null;
        List<Transform> items = new List<Transform>();
        foreach (Transform t in transform)
        {
            if (t.gameObject.activeSelf)
            {
                items.Add(t);
            }
        }
        items.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        float x = forward ? offset : -offset;
        Vector3[] places = new Vector3[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            places[i] = items[i].localPosition;
            items[i].localPosition = places[i] + new Vector3(x, 0, 0);
        }
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                TweenPosition.Begin(items[i].gameObject, duration, places[i]);
            }
            yield return new WaitForSeconds(interval);
        }
    }
}
