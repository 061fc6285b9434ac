/*
 * Drives a step-by-step guide over the shared state in NewGuideMain.Instance. MainControl reads
 * GuideDataList[Complete_Step] and shows a dialog panel, a highlight on layer mObjList[2], or
 * both. Depth clones the target's collider above a darkened overlay, forwards the original's
 * clicks to the clone and places the arrow. NewStep then advances Complete_Step and takes one of
 * three paths: it ends the list through CleanData and mEndDel, shows the next step through
 * mMainControlDel, or hides everything for a suspended step through HideAll and mExitGuideDel.
 * Subclasses must fill the list and the delegates before MainControl first runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnConnected;
public class NewGuide : MonoBehaviour
{
    public delegate void VoidDel();
    /// <summary>
    /// CleanData calls this when the list ends; when it is null, GuiDe runs instead.
    /// </summary>
    protected VoidDel mEndDel;
    /// <summary>
    /// 触发主体事件
    /// </summary>
    protected VoidDel mMainControlDel;
    /// <summary>
    /// NewStep calls this after hiding a suspended step, falling back to ExitGuideDel.
    /// mMainControlDel shows the next step the same way, falling back to MainEvent.
    /// </summary>
    protected VoidDel mExitGuideDel;

    /// <summary>
    /// 创建的物体集合
    /// </summary>
    public List<GameObject> ListObj = new List<GameObject>();
    /// <summary>
    /// 箭头尺寸
    /// </summary>
    Vector2 Sise = new Vector2(41f, 41f);
    /// <summary>
    /// 主要控制
    /// </summary>
    public void MainControl()
    {
        // Resetting these first means a dialog or Tip step leaves mGuideData and mBtnNext null;
        // only Depth sets them again.
        NewGuideMain.Instance.mGuideData = null;
        NewGuideMain.Instance.mBtnNext = null;
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
        Debug.Log("NewGuideMain.Instance.Isbool" + NewGuideMain.Instance.Isbool);
        // CleanData sets Isbool false, so after a tutorial ends nothing is shown until it is set
        // again.
        if (!NewGuideMain.Instance.Isbool)
        {
            NewGuideMain.Instance.mBtn.gameObject.SetActive(false);
            return;
        }
        NewGuideMain.Instance.mBtn.gameObject.SetActive(true);
        Debug.Log("GuideDataList:" + NewGuideMain.Instance.GuideDataList.Count);
        // Complete_Step must be a valid index into GuideDataList.
        GuideData mData = NewGuideMain.Instance.GuideDataList[NewGuideMain.Instance.Complete_Step];
        if (mData.IsInit)
        {
            StepInit();
        }
        if (mData != null)
        {
            NewGuideMain.Instance.IsGuideIng = true;
            Debug.Log("index" + NewGuideMain.Instance.Complete_Step + ",type" + mData.type);
            // The type's integer value doubles as the panel selector for ShowTab.
            ShowTab((int)mData.type);
            if (mData.type == GuideData.Type.LeftDialog || mData.type == GuideData.Type.RightDialog)
            {
                Dialog(mData);
            }
            else if (mData.type == GuideData.Type.Depth)
            {
                Depth(mData);
            }
            else if (mData.type == GuideData.Type.LeftDepth || mData.type == GuideData.Type.RightDepth)
            {
                Dialog(mData);
                // Direction.No gives a dialog plus a frame placed by Tip, with no clickable copy
                // and the Continue button left visible. Any other direction clones the target
                // through Depth.
                if (mData.direction == GuideData.Direction.No)
                {
                    Tip(mData);
                }
                else
                {
                    Depth(mData);
                }
            }
            else
            {
                Debug.LogError("NewGuideError");
            }

        }
    }
    /// <summary>
    /// 设置教程入口
    /// </summary>
    public virtual int GetGuideComplete_tutorial()
    {
        return 0;
    }
    /// <summary>
    /// 教程步骤执行前的初始化
    /// </summary>
    public virtual void StepInit()
    {

    }
    /// <summary>
    /// 教程开始执行的事件
    /// </summary>
    public virtual void Init()
    {

    }
    public virtual void MainEvent()
    {
        MainControl();
    }
    /// <summary>
    /// 教程结束事件
    /// </summary>
    public virtual void GuiDe()
    {
        // This is the default end handler for CleanData; the logged number has already been
        // increased.
        Debug.Log("任务步骤:" + NewGuideMain.Instance.Complete_tutorial);
        NewGuideMain.Instance.ControlEvents();
    }
    /// <summary>
    /// 点击了空白处
    /// </summary>
    public virtual void ExitGuideDel()
    {

    }

    /// <summary>
    /// 初始化对话框内容
    /// </summary>
    public void Dialog(GuideData data)
    {
        // Values 3 and 4 reuse dialog panels 0 and 1, so a dialog-plus-highlight step fills the
        // same panel as a plain dialog.
        int Inde = (int)data.type;
        if (Inde == 3)
        {
            Inde = 0;
        }
        else if (Inde == 4)
        {
            Inde = 1;
        }
        UILabel mContent = NewGuideMain.Instance.mObjList[Inde].transform.Find("content").GetComponent<UILabel>();

        mContent.text = data.content;
        Transform gitf = NewGuideMain.Instance.mObjList[Inde].transform.Find("gitf");
        Transform boy = NewGuideMain.Instance.mObjList[Inde].transform.Find("boy");
        // Any gender other than Boy shows the gitf portrait.
        if (data.gender == GuideData.Gender.Boy)
        {
            boy.gameObject.SetActive(true);
            gitf.gameObject.SetActive(false);
        }
        else
        {
            boy.gameObject.SetActive(false);
            gitf.gameObject.SetActive(true);
        }
        UIButton Continue = NewGuideMain.Instance.mObjList[Inde].transform.Find("Button").GetComponent<UIButton>();
        Continue.Data = data;
        // Clearing onClick first keeps earlier steps' handlers off the reused Continue button, so
        // one click advances one step.
        UIEventListener.Get(Continue.gameObject).onClick = null;
        UIEventListener.Get(Continue.gameObject).onClick += NewStep;
        // For steps with a highlight, the player must tap the copied button instead of Continue.
        if (data.type == GuideData.Type.LeftDialog || data.type == GuideData.Type.RightDialog || data.direction == GuideData.Direction.No)
        {
            Continue.gameObject.SetActive(true);
        }
        else
        {
            Continue.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 提示框事件
    /// </summary>
    public void Tip(GuideData data)
    {
        // Places only the overlay frame, with no clone. Parenting it to the target's parent lets
        // the target's local position apply. Moving it to layer 2 afterwards keeps its world
        // position.
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
        Transform parent = NewGuideMain.Instance.mMain.transform.Find(data.path);
        Debug.Log(data.path);
        Vector3 localPosition = parent.transform.localPosition;
        NewGuideMain.Instance.mDepth.transform.parent = parent.transform.parent;
        NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -1);
        NewGuideMain.Instance.mDepth.transform.localRotation = parent.transform.localRotation;
        UIWidget mWidget = NewGuideMain.Instance.mDepth.GetComponent<UIWidget>();
        // The frame size comes only from data.x and data.y, so Tip steps need both set.
        mWidget.width = data.x;
        mWidget.height = data.y;
        NewGuideMain.Instance.mDepth.center = new Vector3(data.x, data.y, NewGuideMain.Instance.mDepth.center.z);
        NewGuideMain.Instance.mDepth.transform.parent = NewGuideMain.Instance.mObjList[2].transform;
        // A non-zero v3 is applied after the reparent, so it is in the guide layer's local space.
        if (data.v3 != Vector3.zero)
        {
            NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3(data.v3.x, data.v3.y, -1);
        }
    }
    /// <summary>
    /// 按压事件
    /// </summary>
    public void Depth(GuideData data)
    {
        Transform parent = NewGuideMain.Instance.mMain.transform.Find(data.path);
        Debug.Log(data.path);
        // The collider may sit on the path object or on one of its parents; that object is the one
        // cloned.
        BoxCollider oldBoxCollider = NGUITools.FindInParents<BoxCollider>(parent.gameObject);
        BoxCollider mCopy = Instantiate(oldBoxCollider) as BoxCollider;
        // A copied drag script would still scroll the original list, so its link is cleared.
        UIDragScrollView mDrag = mCopy.GetComponent<UIDragScrollView>();
        if (mDrag != null)
        {
            mDrag.scrollView = null;
        }
        Transform trans = oldBoxCollider.transform;
        int mDepth = 0;
        // Finds the nearest panel depth up the real button's parents; if none is found before the root,
        // 2 is used.
        while (true)
        {
            UIPanel UP = trans.GetComponent<UIPanel>();
            if (UP != null)
            {
                mDepth = UP.depth;
                break;
            }
            trans = trans.transform.parent;
            if (trans == null)
            {
                mDepth = 2;
                break;
            }
        }
        UIPanel Panl = mCopy.gameObject.GetComponent<UIPanel>();
        if (Panl != null)
        {
            DestroyObject(Panl);
        }


        int depth = NewGuideMain.Instance.mDepth.GetComponent<UITexture>().depth;
        // Each widget in the copy is raised by the overlay's depth, so the copy draws above it.
        // For example, overlay 10 plus widget 3 gives 13.
        Component[] wList = mCopy.transform.GetComponentsInChildren(typeof(UIWidget), true);
        foreach (UIWidget item in wList)
        {
            item.depth += depth;
        }
        Debug.Log("data.v3 " + data.v3);
        Vector3 localPosition = oldBoxCollider.transform.localPosition;
        // Taking the original's parent first lets its local position apply. The move to layer 2
        // keeps that world position, at z -2 in front of the overlay's -1.
        mCopy.transform.parent = oldBoxCollider.transform.parent;
        mCopy.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -2);
        mCopy.transform.localRotation = oldBoxCollider.transform.localRotation;
        mCopy.transform.localScale = Vector3.one;
        mCopy.center = new Vector3(mCopy.center.x, mCopy.center.y, NewGuideMain.Instance.mDepth.center.z - 10);
        mCopy.transform.parent = NewGuideMain.Instance.mObjList[2].transform;
        // Tracked so that NewStep or DeleteObj can destroy it.
        ListObj.Add(mCopy.gameObject);
        NewGuideMain.Instance.mDepth.gameObject.SetActive(!data.IsHiddenBtnDepth);
        NewGuideMain.Instance.mDepth.transform.parent = oldBoxCollider.transform.parent;
        NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3(localPosition.x + oldBoxCollider.center.x, localPosition.y + oldBoxCollider.center.y, -1);
        NewGuideMain.Instance.mDepth.transform.localRotation = oldBoxCollider.transform.localRotation;
        UIWidget mWidget = NewGuideMain.Instance.mDepth.GetComponent<UIWidget>();
        NewGuideMain.Instance.mDepth.size = mCopy.size;
        // When x and y are both 0, the frame takes the collider size (a 200 by 80 collider gives a
        // 200 by 80 frame). That size is written back into data for SetJiantou and for later runs
        // of this step.
        if (data.x == 0 && data.y == 0)
        {
            mWidget.width = (int)NewGuideMain.Instance.mDepth.size.x;
            mWidget.height = (int)NewGuideMain.Instance.mDepth.size.y;
            data.x = mWidget.width;
            data.y = mWidget.height;
            NewGuideMain.Instance.mDepth.center = new Vector3(mCopy.center.x, mCopy.center.y, NewGuideMain.Instance.mDepth.center.z);

        }
        else
        {
            mWidget.width = data.x;
            mWidget.height = data.y;
            NewGuideMain.Instance.mDepth.center = new Vector3(data.x, data.y, NewGuideMain.Instance.mDepth.center.z);
        }
        UIPanel mp = NewGuideMain.Instance.mDepth.gameObject.GetComponent<UIPanel>();
        // The overlay's panel gets the depth found for the original's panel, or 2.
        mp.depth = mDepth;
        NewGuideMain.Instance.mDepth.transform.parent = NewGuideMain.Instance.mObjList[2].transform;
        // A copy without a UIButton gets one, so mBtnNext is never null after Depth. An existing
        // one takes the original's Data.
        UIButton button = mCopy.GetComponent<UIButton>();
        if (button == null)
        {
            button = mCopy.gameObject.AddComponent<UIButton>();
        }
        else
        {
            button.Data = oldBoxCollider.GetComponent<UIButton>().Data;
        }
        if (button.tweenTarget == null)
        {

            UITexture uIT = mCopy.gameObject.AddComponent<UITexture>();
            uIT.depth = depth + 20;
        }

        // NewStep, the subclass handlers and NewGuideActionCall read the current step and its copy
        // from here.
        NewGuideMain.Instance.mGuideData = data;
        NewGuideMain.Instance.mBtnNext = button;
        button.name = oldBoxCollider.name;
        // v3 moves both the copy and the overlay, and the overlay keeps its collider-center
        // offset.
        if (data.v3 != Vector3.zero)
        {
            mCopy.transform.localPosition = new Vector3(data.v3.x, data.v3.y, -2);

            NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3(data.v3.x + oldBoxCollider.center.x, data.v3.y + oldBoxCollider.center.y, -1);
        }
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(true);
        UIScrollView mScrollView = mCopy.transform.GetComponent<UIScrollView>();
        if (mScrollView != null)
        {
            Destroy(mScrollView);
        }

        SetJiantou(mCopy.gameObject, data, oldBoxCollider.center);
        // The original's handlers are added first, so they run before NewStep. IsNext steps get no
        // NewStep and must be advanced from game code.
        UIEventListener.Get(button.gameObject).onClick += UIEventListener.Get(oldBoxCollider.gameObject).onClick;
        if (!data.IsNext)
        {
            UIEventListener.Get(button.gameObject).onClick += NewStep;
        }
    }

    /// <summary>
    /// Hides the arrow, the overlay frame and the guide button without touching any step state.
    /// </summary>
    public void SetHiddenGameObj()
    {
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
        NewGuideMain.Instance.mDepth.gameObject.SetActive(false);
        NewGuideMain.Instance.mBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps a gap of Sise (41) beyond half the frame size; Move is the original collider's center.
    /// For Up with copy y 100, data.y 80 and Move.y 0: 100 + 40 + 41 = 181. Since data.y is an int,
    /// 75/2 gives 37. Any other direction leaves the arrow where it was.
    /// </summary>
    private void SetJiantou(GameObject CopyObject, GuideData data, Vector3 Move)
    {
        //箭头步骤
        if (data.direction == GuideData.Direction.Up)
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3(CopyObject.transform.localPosition.x + Move.x, CopyObject.transform.localPosition.y + (data.y / 2) + Sise.y + Move.y, -5f);
        }
        else if (data.direction == GuideData.Direction.Down)
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3(CopyObject.transform.localPosition.x + Move.x, CopyObject.transform.localPosition.y - (data.y / 2) - Sise.y + Move.y, -5f);
        }
        else if (data.direction == GuideData.Direction.Left)
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3(CopyObject.transform.localPosition.x - (data.x / 2) - Sise.x + Move.x, CopyObject.transform.localPosition.y + Move.y, -5f);
        }
        else if (data.direction == GuideData.Direction.Right)
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3(CopyObject.transform.localPosition.x + (data.x / 2) + Sise.x + Move.x, CopyObject.transform.localPosition.y + Move.y, -5f);

        }
    }
    /// <summary>
    /// 下一步
    /// </summary>
    public void NewStep(GameObject obj)
    {
        // obj is the clicked Continue button or copy, or null when advanced from code.
        if (obj != null)
        {
            UIButton mButton = obj.GetComponent<UIButton>();
            // mGuideData is set only by Depth. After dialog and Tip steps it is null, so nothing
            // is destroyed and the step never counts as suspended.
            if (NewGuideMain.Instance.mGuideData != null)
            {
                if (NewGuideMain.Instance.mGuideData.type == GuideData.Type.Depth
                    || NewGuideMain.Instance.mGuideData.type == GuideData.Type.LeftDepth
                    || NewGuideMain.Instance.mGuideData.type == GuideData.Type.RightDepth
                    )
                {
                    // With IsDelete, the copy stays visible but disabled until DeleteObj removes
                    // it.
                    if (!NewGuideMain.Instance.mGuideData.IsDelete)
                    {
                        Debug.Log(ListObj.Count);
                        ListObj.Remove(obj);
                        DestroyObject(obj);
                        Debug.Log(ListObj.Count);
                    }
                    else
                    {
                        mButton.isEnabled = false;
                    }
                }
            }
        }
        NewGuideMain.Instance.Complete_Step++;
        Debug.Log("NewGuideMain.Instance.index" + NewGuideMain.Instance.Complete_Step);
        Debug.Log("NewGuideMain.Instance.GuideDataList.Count" + NewGuideMain.Instance.GuideDataList.Count);
        bool SuspendTemporarily = false;
        if (NewGuideMain.Instance.mGuideData != null)
        {
            SuspendTemporarily = NewGuideMain.Instance.mGuideData.IsSuspended;
        }
        // The list can end only from an unsuspended step. With 10 entries, tapping index 9 makes
        // the step 10 and CleanData runs.
        if (!SuspendTemporarily && NewGuideMain.Instance.Complete_Step >= NewGuideMain.Instance.GuideDataList.Count)
        {
            Debug.Log("CleanData");
            CleanData();
        }
        else if (NewGuideMain.Instance.mGuideData == null || !NewGuideMain.Instance.mGuideData.IsSuspended)
        {
            Debug.Log("MainControl");
            if (mMainControlDel != null)
            {
                mMainControlDel();
            }
            else
            {
                MainEvent();
            }
        }
        else
        {
            // A suspended step, even the last one, hides the guide and does not end it. The
            // already advanced step shows when MainControl runs again.
            Debug.Log("Clear");
            HideAll();
            if (mExitGuideDel != null)
            {
                mExitGuideDel();
            }
            else
            {
                ExitGuideDel();
            }
        }
    }

    public void HideAll()
    {
        for (int i = 0; i < NewGuideMain.Instance.mObjList.Length; i++)
        {
            NewGuideMain.Instance.mObjList[i].gameObject.SetActive(false);
        }
        // With no current Depth step, the back object stays hidden.
        bool Hidden = true;
        if (NewGuideMain.Instance.mGuideData != null)
        {
            Hidden = NewGuideMain.Instance.mGuideData.IsHiddenSuspendedDepth;
        }
        NewGuideMain.Instance.mTran_back.gameObject.SetActive(!Hidden);
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
        NewGuideMain.Instance.mBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 清除 当前引导信息
    /// </summary>
    public void CleanData()
    {
        // Resets all shared guide state and hides everything before the end handler runs.
        NewGuideMain.Instance.mGuideData = null;
        NewGuideMain.Instance.mBtnNext = null;
        NewGuideMain.Instance.GuideDataList.Clear();
        HideAll();
        NewGuideMain.Instance.Isbool = false;
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
        NewGuideMain.Instance.IsGuideIng = false;
        NewGuideMain.Instance.Complete_Step = 0;
        NewGuideMain.Instance.mType = NewGuideMain.Type.NoGuide;
        // Increased before the end handler runs, so that handler sees the next tutorial number.
        NewGuideMain.Instance.Complete_tutorial++;
        Debug.Log("TuiChuYinDao");
        if (mEndDel != null)
        {
            mEndDel();
        }
        else
        {
            GuiDe();
        }
    }

    /// <summary>
    /// 清空所有生成的物体
    /// </summary>
    public void DeleteObj()
    {
        // Destroys every tracked copy and hides the guide visuals without changing the step
        // counter.
        while (ListObj.Count > 0)
        {
            DestroyObject(ListObj[0]);
            ListObj.RemoveAt(0);
        }
        for (int i = 0; i < NewGuideMain.Instance.mObjList.Length; i++)
        {
            NewGuideMain.Instance.mObjList[i].gameObject.SetActive(false);
        }
        ListObj.Clear();
        NewGuideMain.Instance.mTran_back.gameObject.SetActive(false);
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
        NewGuideMain.Instance.mBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 教程需要触发的事件回叫   
    /// </summary>
    public virtual void NewGuideActionCall()
    {
        // Lets game code finish the current highlight step. This happens only when it has a Setp
        // other than -1 and a live copy. NewStep(null) then skips its destroy branch, since
        // DeleteObj has already cleared the copies.
        if (NewGuideMain.Instance.mGuideData != null)
        {
            if (NewGuideMain.Instance.mGuideData.Setp != -1)
            {
                if (NewGuideMain.Instance.mBtnNext != null)
                {
                    Debug.Log("【】【】【NewGuideMain.Instance.mGuideData.Setp】【】【】");
                    DeleteObj();
                    NewStep(null);
                }
            }
        }
    }

    /// <summary>
    /// 设置对话框
    /// </summary>
    public void ShowTab(int inde)
    {
        // Shows 0, 1 or 2 alone, 3 as panel 0 plus layer 2, and 4 as panel 1 plus layer 2. Any
        // other value leaves all panels hidden.
        for (int i = 0; i < NewGuideMain.Instance.mObjList.Length; i++)
        {
            NewGuideMain.Instance.mObjList[i].gameObject.SetActive(false);
        }
        if (inde == 0)
        {
            NewGuideMain.Instance.mObjList[0].gameObject.SetActive(true);
        }
        else if (inde == 1)
        {
            NewGuideMain.Instance.mObjList[1].gameObject.SetActive(true);
        }
        else if (inde == 2)
        {
            NewGuideMain.Instance.mObjList[2].gameObject.SetActive(true);
        }
        else if (inde == 3)
        {
            NewGuideMain.Instance.mObjList[0].gameObject.SetActive(true);
            NewGuideMain.Instance.mObjList[2].gameObject.SetActive(true);
        }
        else if (inde == 4)
        {
            NewGuideMain.Instance.mObjList[1].gameObject.SetActive(true);
            NewGuideMain.Instance.mObjList[2].gameObject.SetActive(true);
        }
    }
}
