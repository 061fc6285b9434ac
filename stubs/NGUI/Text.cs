// Replaces NGUI's Localization, NGUIText and NGUITools.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDict;
	static string[] mLanguages;
	static string mLanguage;

	// One of the languages in the first row of the localisation file; the first one unless set.
	public static string language
	{
		get
		{
			Load();
			return mLanguage;
		}
		set { mLanguage = value; }
	}

	// The text for the key in the current language; the key itself where there is none.
	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key == null || !mDict.TryGetValue(key, out row)) return key;
		int col = System.Array.IndexOf(mLanguages, mLanguage) + 1;
		return col > 0 && col < row.Length && row[col] != null ? row[col] : key;
	}

	// Reads Resources/Localization: a CSV whose first row is KEY,<language>,... and the others key,text,...
	static void Load()
	{
		if (mDict != null) return;
		mDict = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;
		List<string[]> rows = ReadCsv(asset.text);
		if (rows.Count == 0) return;
		mLanguages = new string[rows[0].Length - 1];
		System.Array.Copy(rows[0], 1, mLanguages, 0, mLanguages.Length);
		if (mLanguage == null && mLanguages.Length > 0) mLanguage = mLanguages[0];
		for (int i = 1; i < rows.Count; ++i)
			if (rows[i][0].Length > 0) mDict[rows[i][0]] = rows[i];
	}

	// Fields split at commas; a quoted field may hold commas, newlines and doubled quotes.
	static List<string[]> ReadCsv(string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(field.ToString());
				field.Length = 0;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
				row.Clear();
			}
			else field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
		return rows;
	}
}

public static class NGUIText
{
	// Colour ([rrggbb], [rrggbbaa], [-]), style ([b] [i] [u] [s] [c] [sub] [sup] and their ends) and link markup.
	static readonly Regex mSymbol = new Regex(@"\[(?:-|/?[biusc]|/?sub|/?sup|/url|url=[^\]]*|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})\]");

	public static string StripSymbols(string text)
	{
		return text == null ? null : mSymbol.Replace(text, "");
	}
}

public static class NGUITools
{
	// A copy of the prefab as the parent's child, placed at the parent's origin.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Takes a game object out of its parent at once, then destroys it.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T comp = go.GetComponent<T>();
		for (Transform t = go.transform.parent; comp == null && t != null; t = t.parent) comp = t.GetComponent<T>();
		return comp;
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	// Nothing to build: the screen printout needs no draw calls.
	public static void ImmediatelyCreateDrawCalls(GameObject root) { }

	static AudioSource mSource;

	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (mSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.PlayOneShot(clip);
		return mSource;
	}

	// The active children, in name order.
	internal static List<Transform> ActiveChildren(Transform parent)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
			if (parent.GetChild(i).gameObject.activeSelf) list.Add(parent.GetChild(i));
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	// The position of t in the space of one of its ancestors (rotation aside).
	internal static Vector3 PositionIn(Transform t, Transform ancestor)
	{
		Vector3 p = Vector3.zero;
		for (; t != null && t != ancestor; t = t.parent)
		{
			Vector3 s = t.localScale;
			p = t.localPosition + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}
		return p;
	}
}
