/*
 * Lays out and animates a battle-victory result panel. InitUiBg reads a BattleEndData and shows up
 * to four reward slots in two rows, placing the rows through SetHeight. It starts PlayLable or
 * PlayLable2 counting coroutines for each number it shows. From the running layout height it
 * scales the background mbg and computes v2EndPlayY. MoveY later slides the panel to that y with
 * PlayPosition, so InitUiBg must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class VictoryStyle : MonoBehaviour
{
    /// <summary>
    /// 战斗结束音乐
    /// </summary>
    public static AudioSource audioClip;

    public Transform[] FrameList;
    public UIAnchor m_1_1; 
    public Transform[] ContentList;
    public UIAnchor[] mUIAnchorList;
    public Transform mbg;
    public Transform Content;
    public UIButton[] Btn;
    public GameObject m_Win;
    public Animator mAnimator;

    /// <summary>
    /// Target local y for MoveY. It is written only by InitUiBg and stays 0 until then.
    /// </summary>
    private float v2EndPlayY;
    public GameObject shenglibz;
    /// <summary>
    /// Returns at once when Content is already assigned. Otherwise it replaces FrameList,
    /// ContentList and Btn with empty arrays of 3, 8 and 3 elements. The Main argument is not read.
    /// </summary>
    public void Init(Transform Main)
    { 
        if (Content != null) return;
            FrameList = new Transform[3];
            ContentList = new Transform[8];
            Btn = new UIButton[3];
    }

    /// <summary>
    /// Counts a base value and a bonus up together, one step per frame, using NGUI colour tags:
    /// base in white, bonus in gold after a "+".
    /// </summary>
    public static IEnumerator PlayLable2(UILabel Label, int number, int number1, float time)
    {
        if (Label.gameObject.activeInHierarchy)
        {
            if (number != 0)
            {
                float times = Time.deltaTime;
                // Per-frame step comes from the first frame's deltaTime. For example, number 100,
                // time 0.5 and deltaTime 0.02 give round(100/0.5*0.02)=4 per frame over
                // ceil(0.5/0.02)=25 frames. A small number can round the step to 0.
                int speed = Mathf.RoundToInt(number / (1 * time) * times);
                int speed1 = Mathf.RoundToInt(number1 / (1 * time) * times);
                Debug.Log(speed);
                int index = Mathf.CeilToInt(time / (times * 1));
                int getNumber = 0;
                int getNumber1 = 0;
                for (int i = 0; i < index; i++)
                {
                    getNumber += speed;
                    getNumber1 += speed1;
                    Label.text = "[ffffff]"+getNumber+"[-][ffd000]+"+getNumber1+"[-]";
                    yield return null;
                }
                // The rounded steps rarely add up exactly, so the exact final values are written
                // after the loop.
                Label.text = "[ffffff]" + number + "[-][ffd000]+" + number1 + "[-]";
            }
            else
            {
                Label.text = "0";
            }
        }
        else
        {
            // An inactive label skips the animation and shows only the plain base number, without
            // the bonus.
            Label.text = number + "";
        }
    }
    /// <summary>
    /// Single-value version of PlayLable2: the same deltaTime-based step, a final exact write, "0"
    /// for zero, and the plain number for an inactive label.
    /// </summary>
    public static IEnumerator PlayLable(UILabel Label, int number, float time)
    {
        if (Label.gameObject.activeInHierarchy)
        {
            if (number != 0)
            {
                float times = Time.deltaTime;

                int speed = Mathf.RoundToInt(number / (1 * time) * times);
                Debug.Log(speed);
                int index = Mathf.CeilToInt(time / (times * 1));
                int getNumber = 0;
                for (int i = 0; i < index; i++)
                {
                    getNumber += speed;
                    Label.text = getNumber + "";

                    yield return null;

                }
                Label.text = number + "";
            }
            else
            {
                Label.text = "0";
            }
        }
        else
        {
            Label.text = number + "";
        }

    }

    /// <summary>
    /// 设置标题，并返回数量Label
    /// </summary>
    private UILabel SetInfo(Transform t,int height,string title_name,string icon_name)
    {
        // Expects children named Label_1 and Label_2. It sets the title text, resets the count
        // text to "0" and returns the count label for the counting coroutine.
        UILabel title = t.Find("Label_1").GetComponent<UILabel>();
        title.text = title_name;
        UILabel count = t.Find("Label_2").GetComponent<UILabel>();
        count.text = "0";
        return count;
    }
    /// <summary>
    /// Each reward field that is non-zero takes the next free slot in t1, in a fixed priority
    /// order. Fields that arrive once all four slots are used are dropped. Isbool controls whether
    /// ContentList[1] is shown and how tall the background becomes.
    /// </summary>
    public void InitUiBg(BattleEndData Data, bool Isbool = true)
    {
        float time = 0.5f;
        int index = 0;
        // Running y cursor for the layout. It starts at 115 and only ever moves down.
        int height = 115;
        UILabel num0 = ContentList[2].Find("0").GetComponent<UILabel>();
        UILabel num1 = ContentList[2].Find("1").GetComponent<UILabel>();
        // Two row containers under ContentList[0], named "0" and "1". The second row starts
        // hidden.
        Transform[] t = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            t[i] = ContentList[0].Find("" + i);
        }
        t[1].gameObject.SetActive(false);
        // Four reward slots: slots 0 and 1 sit in row t[0], slots 2 and 3 in row t[1]. All start
        // hidden, so only filled slots appear.
        Transform[] t1 = new Transform[4];
        t1[0] = t[0].Find("0");
        t1[0].gameObject.SetActive(false);
        t1[1] = t[0].Find("1");
        t1[1].gameObject.SetActive(false);
        t1[2] = t[1].Find("0");
        t1[2].gameObject.SetActive(false);
        t1[3] = t[1].Find("1");
        t1[3].gameObject.SetActive(false);
        // A rank change shows the rank block and moves the cursor down 80, to 35.
        if (Data.rank_up != 0)
        {
            ContentList[2].gameObject.SetActive(true);
            StartCoroutine(PlayLable(num0, Data.new_rank,time));
            StartCoroutine(PlayLable(num1, Data.rank_up,time));
            height -= 80;
        }
        else
        {
            ContentList[2].gameObject.SetActive(false);
        }

        Debug.LogWarning("Initheight:"+height);
        if (Data.reward_silver != 0 && index < t1.Length)
        {
            t1[index].gameObject.SetActive(true);
            UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("award_silver"), "money_hire_sliver");
            StartCoroutine(PlayLable2(Label, Data.reward_silver, Data.drop_silver,time));
            index++;
    
            // After each filled slot, SetHeight places the rows. Only the first and third entries
            // move anything.
            height = SetHeight(index, height, t[0], t[1]);

        }
        if (Data.activity_silver != 0 && index < t1.Length)
        {
            t1[index].gameObject.SetActive(true);
            UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("wglc_hdyd"), "money_hire_sliver");
            StartCoroutine(PlayLable(Label, Data.activity_silver,time));
            index++;         
           height= SetHeight(index, height, t[0], t[1]);
        }
        if (Data.plunder_silver != 0 && index < t1.Length)
        {
            t1[index].gameObject.SetActive(true);
            UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("rob_Silver"), "money_hire_sliver");
            StartCoroutine(PlayLable(Label, Data.plunder_silver, time));
            index++;
                
            height=SetHeight(index, height, t[0], t[1]);
        }

        if (Data.reward_exploits != 0 && index < t1.Length)
        {
            t1[index].gameObject.SetActive(true);
            UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("rob_zg"), "money_7");
            StartCoroutine(PlayLable(Label, Data.reward_exploits,time));
            index++;
      
            height=SetHeight(index, height, t[0], t[1]);
        }

        if (Data.reward_feats != 0 && index < t1.Length)
        {
            t1[index].gameObject.SetActive(true);
            UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("award_feats"),  "money_7");
            StartCoroutine(PlayLable(Label, Data.reward_feats, time));
            index++;
     
            height=SetHeight(index, height, t[0], t[1]);
        }

        
        if (Data.reward_exp != 0 && index < t1.Length)
        {
            t1[index].gameObject.SetActive(true);
            UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("reward_exp_1"), "EXP");
            StartCoroutine(PlayLable(Label, Data.reward_exp, time));
            index++;
   
            height= SetHeight(index, height, t[0], t[1]);
        }

        if (Data.reward_star != 0 && index < t1.Length)
        {
            t1[index].gameObject.SetActive(true);
            UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("ycls_hd_start"), "other_12");
            StartCoroutine(PlayLable(Label, Data.reward_star,time));
            index++;
            height = SetHeight(index, height, t[0], t[1]);
        }
        // A fragment reward hides button mbtn[2]. Without one, that button is shown only in an
        // LdPvp battle.
        if (Data.frag_id != 0)
        {
            
            if (index < t1.Length)
            {
                t1[index].gameObject.SetActive(true);
                UILabel Label = SetInfo(t1[index], height, Helper.GetLocalizationValue("BattleMain_12"), "BuildChip");
                StartCoroutine(PlayLable(Label, Data.frag_num,time));
            }
            // The index still advances when no slot is left, but SetHeight ignores any index other
            // than 1 or 3.
            index++;    
            height=SetHeight(index, height, t[0], t[1]);
           ControlFight.mControlFight.mVictoryNew.mVictory_Fanpai.mbtn[2].gameObject.SetActive(false);
        }
        else
        {
            if (ControlFight.mControlFight.mType == ControlFight.BattleType.LdPvp)
            {
                ControlFight.mControlFight.mVictoryNew.mVictory_Fanpai.mbtn[2].gameObject.SetActive(true);
            }
            else
            {
                ControlFight.mControlFight.mVictoryNew.mVictory_Fanpai.mbtn[2].gameObject.SetActive(false);
            }
        }
        // Final gap below the last row.
        height -= 50;

        ContentList[1].gameObject.SetActive(Isbool);


        int bgheight=0;
        Debug.LogWarning("height:" + height);
        if (Isbool)
        {
            // The background grows by however far the cursor has dropped from 115. For example,
            // with no rank change and three rewards, the height goes 115, then 23 (third entry),
            // then -27 after the gap. That gives 350+142=492.
            bgheight = 350+Mathf.Abs(height-115);
            height -= 15;
            // ContentList[1] is placed 15 below the cursor.
            ContentList[1].transform.localPosition = new Vector3(ContentList[1].transform.localPosition.x, height, ContentList[1].transform.localPosition.z);
            height -= 35;
        }
        else
        {
            bgheight = 140+ Mathf.Abs(height - 115);
         
        }
        
        // Minimum background height. For example, with one reward and Isbool false, 140+50=190 is
        // raised to 263.
        if (bgheight < 263)
        {
            bgheight = 263;
        }


        Debug.LogWarning("Isbool:" + Isbool+",,,,"+bgheight);
        // Integer division. 492 gives 246+80=326, and 263 gives 131+80=211.
        v2EndPlayY = bgheight / 2+80;
        Debug.LogWarning("height:" + height);


        Debug.LogWarning("v2EndPlayYv2EndPlayY:" + v2EndPlayY);
        int height1 = bgheight - 10;
        // mbg is scaled against a base height of 550. For example, 492 gives a y scale of 482/550.
        mbg.transform.localScale = new Vector3(1, height1 / 550f, 1);
        // The anchors are enabled only after the sizes above are set.
        mUIAnchorList[0].enabled = true;
        mUIAnchorList[1].enabled = true;
        mUIAnchorList[2].enabled = true;
    }

    /// <summary>
    /// 设置UI的position（标题，排序，高度）
    /// </summary>
    private int SetHeight(int index,int height,Transform t,Transform t1)
    {
      
        // With the first entry, row t[0] is placed at the current cursor and shown.
        if (index == 1)//两条之内
        {
            t.transform.localPosition = new Vector3(t.transform.localPosition.x, height, t.transform.localPosition.z);
           
            t.gameObject.SetActive(true);
        }

        // With the third entry, the cursor drops 92 and row t[1] is placed there. The new cursor
        // is returned for the following rows.
        if (index == 3)//两条之外
        {
            height -= 92;

            t1.transform.localPosition = new Vector3(t1.transform.localPosition.x, height, t1.transform.localPosition.z);
            t1.gameObject.SetActive(true);
        }
  
        return height;
    }

    /// <summary>
    /// 设置本地坐标位置
    /// </summary>
    private void SetlocalPosition(Transform item, float y)
    { 
       item.localPosition = new Vector3(item.localPosition.x, y, item.localPosition.z);
    }

    /// <summary>
    ///设置本地Scale y值
    /// </summary>
    private void SetlocalScale(Transform item, float y)
    {

        item.localScale = new Vector3(item.localScale.x, y, item.localScale.z);
    }

    public void PlaySound()
    {
        // The returned AudioSource is kept in the static field, so every VictoryStyle shares it.
        audioClip = ControlFight.PlaySound(audioClip, transform, "Sound/effect/zhandoushengli");
    }

    /// <summary>
    /// 胜利背景 属性面板 
    /// </summary>
    public void AniPlayEnd1()
    {
        // Hides shenglibz and stops the animator with its Type parameter reset to 0.
        shenglibz.gameObject.SetActive(false);
        mAnimator.enabled = false;
        mAnimator.SetInteger("Type", 0);
    }

   public IEnumerator MoveY()
    {

       // Slides from the current position to v2EndPlayY over 0.5 seconds, keeping x unchanged.
       yield return StartCoroutine(PlayPosition(transform, new Vector2(transform.localPosition.x, transform.localPosition.y), new Vector2(transform.localPosition.x, v2EndPlayY), 0.5f));
    }

    #region 播放移动
    public static IEnumerator PlayPosition(Transform obj, Vector2 Start, Vector2 End, float time)
    {
        float _Time = 0.02f;
        // Uses a fixed 0.02-second step instead of the frame time. For example, time 0.5 gives
        // ceil(0.5/0.02)=25 steps, each adding one 25th of the distance.
        Vector2 speed = (End - Start) / (1 * time) * _Time;
        int index = Mathf.CeilToInt(time / (_Time * 1));
        Debug.Log("index" + index + "speed" + speed);
        for (int i = 0; i < index; i++)
        {
            // Moves relative to the current position, so any other change to the object during the
            // slide carries through. Every step also forces z to 0.
            obj.localPosition = new Vector3(obj.localPosition.x + speed.x, obj.localPosition.y + speed.y, 0);

            yield return CommAnimation.WaitForFixedUpdate();
        }

        // Snaps to End to absorb rounding in the step count.
        obj.localPosition = new Vector3(End.x, End.y, 0);
    }
    #endregion
 
}
