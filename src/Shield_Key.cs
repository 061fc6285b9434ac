    /*
     * Keeps a filtered-word table in the static Hashtable hash, whose keys are the words, and
     * checks or masks text against it. Init must run after hash is filled: it records which
     * characters can start a word, which characters appear in any word, and the longest word
     * length. Both scanners use these to skip ahead quickly. IsExist returns the first word found,
     * Exist adds a tip box on top of it, and ReplaceStr masks every match with asterisks.
     */
    using System;
    using System.Collections;
    using Sfs2X.Entities.Data;
    using UnityEngine;
    /// <summary>
    /// 管理屏蔽
    /// </summary>
    public class Shield_Key : MonoBehaviour
    {
        /// <summary>
        /// 缓存
        /// </summary>
        public static Hashtable hash = new Hashtable();
        /// <summary>
        /// Indexed by a character's code; a set bit marks a character that starts at least one
        /// word.
        /// </summary>
        private static BitArray firstCharCheck = new BitArray(ushort.MaxValue);
        private static BitArray allCharCheck = new BitArray(ushort.MaxValue);
        /// <summary>
        /// Longest word length; candidate substrings never exceed it.
        /// </summary>
        private static int maxLength = 0;
        private const string replaceStr = "*";
        public static void Init()
        {
            // Init only sets bits and raises maxLength, so calling it again never clears entries
            // for words that were removed; empty keys are skipped.
            foreach (DictionaryEntry item in hash)
            {
                string replaceWordsKey = (string) item.Key;
                if (replaceWordsKey.Length <= 0) continue;
                maxLength = Mathf.Max(maxLength, replaceWordsKey.Length);
                firstCharCheck[replaceWordsKey[0]] = true;
                foreach (char currentChar in replaceWordsKey)
                    allCharCheck[currentChar] = true;
            }
        }
        /// <summary>
        /// 检查判断文本是不是存在对应的非法字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool Exist(string str)
        {
            // A non-empty result means a word was found; the tip box shows that word through the
            // format string, and true tells the caller to reject the text.
            string replaceWord = IsExist(str);
            if (replaceWord != string.Empty)
            {
                ISFSObject dt = new SFSObject();
                dt.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
                dt.PutUtfString("message", string.Format(Helper.GetLocalizationValue("Tip_box_Create_Character_7"), replaceWord));
                SmallUI.Instance.PopUpTipBox(dt, null, null, null, 1);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 搜索屏蔽字
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string IsExist(string text)
        {
            // At each start position, characters that cannot begin a word are skipped, then
            // substrings of length 1 up to maxLength (or the rest of the text) are looked up,
            // stopping at the first character outside every word. For example, with the word "ab"
            // and the text "xab", i jumps to 1, "a" is not a key but "ab" is, so "ab" is returned.
            for (int i = 0; i < text.Length; i++)
            {
                if (!firstCharCheck[text[i]])
                    while (i < text.Length - 1 && !firstCharCheck[text[++i]]) ;
                for (int lengthCount = 1; lengthCount <= Mathf.Min(maxLength, text.Length - i); lengthCount++)
                {
                    if (!allCharCheck[text[i + lengthCount - 1]])
                        break;
                    string check = text.Substring(i, lengthCount);
                    if (hash.ContainsKey(check))
                        return check;
                }
            }
            // An empty string means no word was found; Exist relies on this.
            return string.Empty;
        }
        /// <summary>
        /// 替换屏蔽字
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ReplaceStr(string text)
        {
            int i = 0;
            string textTemp = text;
            for (; i < text.Length; i++)
            {
                // Uses the same skip and length scan as IsExist, but it masks every match at a
                // start position. If both "ab" and "abc" are words, "abc" first becomes "**c" and
                // then "***".
                if (!firstCharCheck[text[i]])
                    while (i < text.Length - 1 && !firstCharCheck[text[++i]]) ;
                for (int lengthCount = 1; lengthCount <= Mathf.Min(maxLength, text.Length - i); lengthCount++)
                {
                    if (!allCharCheck[text[i + lengthCount - 1]])
                        break;
                    string check = text.Substring(i, lengthCount);
                    if (hash.ContainsKey(check))
                    {
                        System.Text.StringBuilder builder = new System.Text.StringBuilder();
                        for (int j = 0; j < check.Length; j++)
                        {
                            builder.Append(replaceStr);
                        }
                        // Each occurrence of the word found in the text is replaced by the same
                        // number of asterisks. For example, a two-character word becomes "**".
                        // Matching continues on the original text.
                        textTemp = textTemp.Substring(0, i) + builder.ToString() + textTemp.Substring(i + lengthCount);
                    }
                }
            }
            return textTemp;
        }
        /// <summary>
        /// Entity holding a filtered word's id and text; the ISFSObject constructor hands the data
        /// to BaseEntity.
        /// </summary>
        public class Shield : BaseEntity
        {
            public int id;
            public string str;

            public Shield()
            {
            }
            public Shield(ISFSObject dt)  : base(dt)
            {
            }

         }
    }
