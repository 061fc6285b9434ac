/*
 * Drives the shared Victory_Fanpai.Instance from this object's animation. GameShow reveals card
 * m_Pai[index]. Type1AniEnd1 resets this transform, turns off m_Ani, sets the background panel
 * depth to 16, then plays List[mIndex].
 */
using System.Collections.Generic;
using UnityEngine;

public class Vvictory_shuffle : MonoBehaviour
{
    public Animator m_Ani;

    public void AniStart1()
    {
    }
    public void GameShow(int index)
    {
        Victory_Fanpai.Instance.m_Pai[index].gameObject.SetActive(true);
    }
    public void Type1AniEnd1()
    {
        Victory_Fanpai.Instance.mbg.GetComponent<UIPanel>().depth = 16;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_Ani.enabled = false;
        Debug.Log("ENd" + Victory_Fanpai.Instance.List[Victory_Fanpai.Instance.mIndex]);
        Victory_Fanpai.Instance.PlayAni(Victory_Fanpai.Instance.List[Victory_Fanpai.Instance.mIndex]);
    }
}
