/*
 * When EndAnimation is called and mEndDel is set, puts the object back to a fixed local pose,
 * hides its Card child, stops its Animator, then invokes mEndDel.
 */
using UnityEngine;

public class InheritAnimation : MonoBehaviour
{
    public delegate void VoidDel();
    public VoidDel mEndDel;
    public void EndAnimation()
    {
        if (mEndDel != null)
        {
            transform.localPosition = new Vector3(-1.367661f,0.9090439f,-5f);
            transform.localRotation = Quaternion.Euler(new Vector3(90f,0f,0f));
            transform.localScale = new Vector3(0.242f,0f,0.295f);
            transform.Find("Card").gameObject.SetActive(false);
            GetComponent<Animator>().enabled = false;
            mEndDel();
        }
    }
}
