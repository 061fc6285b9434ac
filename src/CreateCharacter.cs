/*
 * Builds a three-slot hero picker from configured hero ids, asks the server for a random name, and
 * submits the chosen slot and name. Init reads the ids, loads each slot's CSV row into csvData and
 * its button, then StartHero requests a name and selects slot 0. Clicking a slot goes through
 * OnClickHero, which swaps tabs and card textures and, after the first selection, runs
 * PlayAnimator. SubmitPlayerData checks length, pattern and Shield_Key before sending the choose
 * request, and CreateCallback either starts the plot or shows a tip. mType holds the selected
 * slot, and is -1 until the first selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using System.Text.RegularExpressions;

public class CreateCharacter : BaseMono
{
    public CharacterAni mCharacterAni;
    Regex mReg;

    bool IsBool = false;
    int mType = 0;
    public UIButton ShaiZi;

    private CsvData[] csvData;

    /// <summary>
    /// Runs Init after a 0.2 second wait; Start also calls Init directly.
    /// </summary>
    public IEnumerator WP8Start()
    {
        yield return new WaitForSeconds(0.2f);
        Init();
    }

    private void Init()
    {
        // Each config entry's Value is a hero id, and its string form is the key into
        // GlobalData.csvTable below.
        GameConfig gameCofPve_Progress_Cap_1 = (GameConfig)GlobalData.gameConfigList["CreateCharacter_Hero_1"];
        GameConfig gameCofPve_Progress_Cap_2 = (GameConfig)GlobalData.gameConfigList["CreateCharacter_Hero_2"];
        GameConfig gameCofPve_Progress_Cap_3 = (GameConfig)GlobalData.gameConfigList["CreateCharacter_Hero_3"];
        id[0] = gameCofPve_Progress_Cap_1.Value;
        id[1] = gameCofPve_Progress_Cap_2.Value;
        id[2] = gameCofPve_Progress_Cap_3.Value;
        // id, csvData and mBtn share slot indexes 0 to 2, so each button shows the row for the id
        // at the same index.
        csvData = new CsvData[id.Length];
        for (int i = 0; i < id.Length; i++)
        {
            csvData[i] = (CsvData)GlobalData.csvTable[id[i].ToString()];
            Victory_HERO hero = mBtn[i].gameObject.GetComponent<Victory_HERO>();
            hero.UpdateHero(csvData[i], 0, false);
        }
        StartHero();
        UpdateLable(0);
    }

    private void Start()
    {
        // Frees unused assets and forces a collection before the picker loads its cards.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Init();
    }
    public void StartHero()
    {
        RandomName(null);
        // Resetting to -1 keeps OnClickHero from returning early on slot 0, and makes it skip
        // PlayAnimator for this first pick.
        mType = -1;
        OnClickHero(mBtn[0].gameObject);

        // OnClickHero has just loaded slot 0 into h2[0]; this also loads slot 0 into h[0],
        // slightly larger, so both textures start on the same hero.
        BaseUI.UpdateCard(csvData[0].card, h[0], new Vector3(335f, 335f, 0f));

    }

    public GameObject mScene;
    public Plot mPlot;

    /// <summary>
    /// Starts the animator with Type 1 and polls every fixed update until it is disabled, as
    /// CharacterAni.End2 does, then refreshes the labels once more. The index is stored on
    /// CharacterAni so that End1 can pass it on.
    /// </summary>
    public IEnumerator PlayAnimator(int index)
    {
        mCharacterAni.mAnimator.enabled = true;
        mCharacterAni.index = index;
        UpdateLable(index);
        mCharacterAni.mAnimator.SetInteger("Type", 1);
        while (mCharacterAni.mAnimator.enabled)
        {
            yield return CommAnimation.WaitForFixedUpdate();
        }
        UpdateLable(index);
    }

    private void UpdateLable(int index)
    {
        // mLable[0] shows the slot's name and mLable[1] shows its info text.
        mLable[0].text = csvData[index].name;
        mLable[1].text = csvData[index].info;
    }


    private void StartUpdate(int index)
    {
        // h[0] takes the texture that h2[0] shows now, and then h2[0] loads the new slot. For
        // example, switching from slot 0 to slot 2 leaves slot 0's card in h[0] and slot 2's card
        // in h2[0].
        h[0].mainTexture = h2[0].mainTexture;
        BaseUI.UpdateCard(csvData[index].card, h2[0], new Vector3(330f, 330f, 0f));
    }


    public UIPanel[] mBtn = new UIPanel[3];
    public GameObject[] mTab = new GameObject[3];
    private Vector3[] mV3 = new Vector3[3] { new Vector3(-195f, 126, 0),new Vector3(0, 155, 0), new Vector3(172, 126f, 0) };
    private Vector3[] mScale = new Vector3[3] { new Vector3(0.75f, 0.75f, 1f), new Vector3(1f, 1f, 1f), new Vector3(0.75f, 0.75f, 1f) };
    private float[] mSise = new float[3] { 570f, 404f, 404f };
    private int[] mDepth = new int[3] { 19, 20, 19 };
    private Color[] mColor = new Color[3] { new Color(0.5f, 0.5f, 0.5f, 1f), new Color(1f, 1f, 1f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f) };
    private float[] mZ = new float[3] { -15f, -13f, -15f };
    private bool[] mBool = new bool[3] { false, true, false };
    /// <summary>
    /// Hero ids per slot, filled by Init and sent as hero_id on submit.
    /// </summary>
    private int[] id = new int[3];

    public UILabel[] mLable = new UILabel[2];

    public void ShowLayer(int index)
    {
        // Loops over mBtn.Length, so mTab needs at least as many entries; only mTab[index] stays
        // active.
        for (int i = 0; i < mBtn.Length; i++)
        {

            if (i == index)
            {
                mTab[i].SetActive(true);
            }
            else
            {
                mTab[i].SetActive(false);
            }

        }
    }

    public void RenameNameCall(ISFSObject dt)
    {
        // Only sync_error 0 replaces the input text; any other code leaves the current name in
        // place.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            string name = dt.GetUtfString("name");
            Debug.Log(name);
            mName.value = name;
        }
    }

    public UITexture[] h = new UITexture[2];
    public UITexture[] h2 = new UITexture[2];


    private void OnClickHero(GameObject obj)
    {
        // The clicked object's name must be the slot number, since int.Parse throws on anything
        // else.
        int type = int.Parse(obj.name);
        int index = mType;
        if (mType == type)
            return;
        mType = type;
        ShowLayer(type);
        StartUpdate(type);
        // index holds the slot from before this click; it is -1 only right after StartHero.
        if (index != -1)
        {
            StartCoroutine(PlayAnimator(type));
        }

    }

    public UIInput mName;

    public void RandomName(GameObject obj)
    {
        // Sends no payload; the reply reaches RenameNameCall.
        NetworkManager.Instance.SendRequest(null, Comands.rename, true, RenameNameCall);
    }

    public void CreateCallback(ISFSObject dt)
    {
        // Code 0 hides the scene and plays the plot, codes 2 and 3 show a tip box, and any other
        // code shows nothing.
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            mScene.gameObject.SetActive(false);
            mPlot.enabled = true;
            mPlot.Play();
        }

        if (sync_error == 2)//昵称重复
        {
            ISFSObject paramet = new SFSObject();
            paramet.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            paramet.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_Create_Character_1"));
            SmallUI.Instance.PopUpTipBox(paramet, null, null, null, 1);
        }
        else if (sync_error == 3)//性别重复
        {
            ISFSObject paramet = new SFSObject();
            paramet.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_6"));
            paramet.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_Create_Character_4"));
            SmallUI.Instance.PopUpTipBox(paramet, null, null, null, 1);
        }
    }

    public void SubmitPlayerData(GameObject obj)
    {
        int len = Helper.GetLength(mName.value);
        Debug.Log(len);
        // Names outside 2 to 7 by Helper.GetLength get a tip and no request is sent. For example,
        // length 1 shows message 2 and length 8 shows message 3.
        if (len < 2)
        {
            ISFSObject paramet = new SFSObject();
            paramet.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            paramet.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_Create_Character_2"));
            SmallUI.Instance.PopUpTipBox(paramet, null, null, null, 1);
        }
        else if (len > 7)
        {
            ISFSObject paramet = new SFSObject();
            paramet.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            paramet.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_Create_Character_3"));
            SmallUI.Instance.PopUpTipBox(paramet, null, null, null, 1);
        }
        else
        {
            bool flag = CheckUserName(mName.value);
            if (flag)
            {
                Debug.Log(mName.value);
                // A name found by Shield_Key stops the submit without any message.
                if (Shield_Key.Exist(mName.value))
                    return;
                ISFSObject reqData = new SFSObject();
                Debug.Log(mType);
                // The chosen slot's configured hero id is sent as hero_id.
                reqData.PutInt("hero_id", id[mType]);
                reqData.PutUtfString("name", mName.value);
                NetworkManager.Instance.SendRequest(reqData, Comands.choose, true, CreateCallback);
            }
            else
            {
                ISFSObject paramet = new SFSObject();
                paramet.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
                paramet.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_Create_Character_6"));
                SmallUI.Instance.PopUpTipBox(paramet, null, null, null, 1);
            }
        }
    }


    public bool CheckUserName(string text)
    {
        if (mReg == null)
        {
            // Built once on first use. It matches a whole string of 2 to 10 characters taken from
            // two CJK Unicode ranges or \w word characters, so spaces and punctuation fail.
            mReg = new Regex("^[\\u4E00-\\u9FA5\\uF900-\\uFA2D\\w]{2,10}$");//新名称规则
        }
        return mReg.IsMatch(text);
    }

}
