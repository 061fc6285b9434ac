/*
 * Animation callbacks for the building level-up effect: the first refreshes the build page's
 * level-up view and, at tutorial stage 5, closes the guide and moves it on; the second turns on
 * the upgrade effect when the page allows it.
 */
using UnityEngine;

public class BuildLvAniControl : MonoBehaviour {

	public UIPanel[] chip;

	public void AnimationCallBack(){
		for (int i =0 ; i<chip.Length ; i++) {
		}
		BuildPage mBuildPage=BuildPage._instance;
		mBuildPage.InitUpdateLvPage ();
		Debug.Log ("End");
		// At stage 5 the guide moves to stage 6, step 3, drops its current data, hides its arrow,
		// back panel and button, and switches to NoGuide.
		if (NewGuideMain.Instance.Complete_tutorial==5) {
			NewGuideMain.Instance.Complete_tutorial=6;
			NewGuideMain.Instance.Complete_Step=3;
			NewGuideMain.Instance.mGuideData=null;
			NewGuideMain.Instance.mBtnNext=null;
			NewGuideMain.Instance.GuideDataList.Clear();
			NewGuideMain.Instance.mTran_back.gameObject.SetActive(false);
			NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
			NewGuideMain.Instance.mBtn.gameObject.SetActive(false);
			NewGuideMain.Instance.Isbool=false;
			NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
			NewGuideMain.Instance.IsGuideIng=false;
			NewGuideMain.Instance.mType=NewGuideMain.Type.NoGuide;
			NewGuideMain.Instance.ControlEvents();
		}
	}

	public void UpLvEffect()
	{
		BuildPage mBuildPage=BuildPage._instance;
		if(mBuildPage.openUpGradeEffect)
			mBuildPage.UpGradeEffectsControl(true);
	}
}
