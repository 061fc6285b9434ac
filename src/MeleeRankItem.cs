/*
 * One row of the melee ranking. It shows zero-based index i as rank i+1, shows the first-place tag
 * only for index 0, alternates between two backgrounds, and fills the name, rounds and score from
 * dt.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class MeleeRankItem : MonoBehaviour {
    public UISprite mNo1_tag;
    public UILabel mPaiMing;
    public UILabel mNiChen;
    public UILabel mHuiHe;
    public UILabel mDangQianJiFen;
    public GameObject mFenSeBeiJing;
    public GameObject mLanSeBeiJing;

    public void UpdateInfo(int i, ISFSObject dt)
    {
        mPaiMing.text = (i+1)+"";
        if(i==0)
        {
            mNo1_tag.gameObject.SetActive(true);
        }
        else
        {
            mNo1_tag.gameObject.SetActive(false);
        }
        

        // Even indexes use the first background and odd indexes the second. For example, i = 2
        // shows rank 3 on mFenSeBeiJing.
        if((i%2) ==0)
        {
            mFenSeBeiJing.gameObject.SetActive(true);
            mLanSeBeiJing.gameObject.SetActive(false);
        }
        else
        {
            mFenSeBeiJing.gameObject.SetActive(false);
            mLanSeBeiJing.gameObject.SetActive(true);
        }
        mNiChen.text = dt.GetUtfString("user_name");
        mHuiHe.text = dt.GetInt("atk_times") + "";
        mDangQianJiFen.text = dt.GetInt("value") + "";
    }
}
