using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Sfs2X.Entities.Data;

/// <summary>
/// The game's static helpers.
/// </summary>
public static class Helper
{
	#region csv
	/// <summary>
	/// Key columns of a table row by keyType, joined with "_": 1 "id", 2 "type_level",
	/// 3 "pve_section_id_pve_item_id", 4 "grade_level", 5 "star_level_level", 6 "level_type"
	/// (VipLevel, type 1 real, 0 trial), 8 "pve_item_id_is_def_difficulty", 9 "Key",
	/// 10 "envoy_type_envoy_lv", 11 "str", 12 "cmd".
	/// </summary>
	static readonly string[][] keyColumns = new string[][] {
		null, new string[] { "id" }, new string[] { "type", "level" }, new string[] { "pve_section_id", "pve_item_id" },
		new string[] { "grade", "level" }, new string[] { "star_level", "level" }, new string[] { "level", "type" }, null,
		new string[] { "pve_item_id", "is_def", "difficulty" }, new string[] { "Key" }, new string[] { "envoy_type", "envoy_lv" },
		new string[] { "str" }, new string[] { "cmd" } };

	/// <summary>
	/// Rows of a CSV text whose first line names the fields; each row is a Hashtable of strings.
	/// </summary>
	static List<Hashtable> CsvRows(string content)
	{
		List<Hashtable> rows = new List<Hashtable>();
		string[] lineArray = content.Split('\n');
		string[] head = lineArray[0].Trim().Split(',');
		for (int i = 1; i < lineArray.Length; i++)
		{
			string line = lineArray[i].Trim();
			if (line == string.Empty)
			{
				continue;
			}
			string[] valueArray = line.Split(',');
			Hashtable row = new Hashtable();
			for (int j = 0; j < head.Length && j < valueArray.Length; j++)
			{
				row[head[j]] = valueArray[j];
			}
			rows.Add(row);
		}
		return rows;
	}

	static void FillTable<T>(string content, Hashtable myHashtable, int keyType) where T : BaseEntity, new()
	{
		string[] columns = keyColumns[keyType] ?? keyColumns[1];
		foreach (Hashtable row in CsvRows(content))
		{
			string[] parts = new string[columns.Length];
			for (int i = 0; i < columns.Length; i++)
			{
				parts[i] = (string)row[columns[i]];
			}
			T bean = new T();
			bean.HashtableToBean(row);
			myHashtable[string.Join("_", parts)] = bean;
		}
	}

	/// <summary>
	/// Parses a table shipped as a TextAsset into myHashtable, keyed by keyType.
	/// </summary>
	public static void LoadCsv<T>(TextAsset asset, Hashtable myHashtable, int keyType = 1) where T : BaseEntity, new()
	{
		FillTable<T>(asset.text, myHashtable, keyType);
	}

	/// <summary>
	/// Loads a downloaded table (ResUpdate's cache) into myHashtable, keyed by keyType.
	/// </summary>
	public static IEnumerator LoadCsvYield<T>(string file, Hashtable myHashtable, int keyType = 1) where T : BaseEntity, new()
	{
		myHashtable.Clear();
		FillTable<T>(ResUpdate.Load(file), myHashtable, keyType);
		yield return null;
	}

	/// <summary>
	/// Loads a downloaded table into a list, in the file's row order.
	/// </summary>
	public static IEnumerator LoadCsvYield<T>(string file, List<T> list) where T : BaseEntity, new()
	{
		list.Clear();
		foreach (Hashtable row in CsvRows(ResUpdate.Load(file)))
		{
			T bean = new T();
			bean.HashtableToBean(row);
			list.Add(bean);
		}
		yield return null;
	}

	/// <summary>
	/// Loads the downloaded localisation table into dict.
	/// </summary>
	public static IEnumerator LoadCsvYield(string file, Dictionary<string, string[]> dict)
	{
		LoadCSVTODictionary(ResUpdate.Load(file), dict);
		yield return null;
	}

	/// <summary>
	/// Localisation CSV ("KEY,&lt;language&gt;,..." then "key,text,...") into dict: key to its texts,
	/// one per language column. The last column keeps any commas of its text.
	/// </summary>
	public static void LoadCSVTODictionary(string text, Dictionary<string, string[]> dict)
	{
		string[] lineArray = text.Split('\n');
		int count = lineArray[0].Trim().Split(',').Length;
		for (int i = 1; i < lineArray.Length; i++)
		{
			string[] valueArray = lineArray[i].TrimEnd('\r').Split(new char[] { ',' }, count);
			if (valueArray.Length < 2 || valueArray[0] == string.Empty)
			{
				continue;
			}
			string[] texts = new string[valueArray.Length - 1];
			System.Array.Copy(valueArray, 1, texts, 0, texts.Length);
			dict[valueArray[0]] = texts;
		}
	}

	/// <summary>
	/// Merges the rows that a reply holds under key (an object of parallel column arrays) into
	/// list: a row whose id matches an element already in the list refills that element, any
	/// other row is added. InitData runs on each row.
	/// </summary>
	public static void UpdateList<T>(ISFSObject dt, string key, List<T> list) where T : BaseEntity, new()
	{
		if (!dt.ContainsKey(key))
		{
			return;
		}
		ISFSArray rows = GlobalData.SFSObjToArr(dt.GetSFSObject(key));
		FieldInfo id = typeof(T).GetField("id");
		int count = list.Count;
		for (int i = 0; i < rows.Size(); i++)
		{
			ISFSObject row = rows.GetSFSObject(i);
			T bean = new T();
			bean.ISFSObjectToBean(row);
			int at = id != null && row.ContainsKey("id") ? list.FindIndex(0, count, x => id.GetValue(x).Equals(id.GetValue(bean))) : -1;
			if (at >= 0)
			{
				bean = list[at];
				bean.ISFSObjectToBean(row);
			}
			else
			{
				list.Add(bean);
			}
			bean.InitData();
		}
	}
	#endregion

	#region localization
	/// <summary>
	/// Text of key in the first language of GlobalData.localizationDict; the key itself when it
	/// has none.
	/// </summary>
	public static string GetLocalizationValue(string key)
	{
		string[] texts;
		if (key != null && GlobalData.localizationDict.TryGetValue(key, out texts) && texts.Length > 0)
		{
			return texts[0];
		}
		return key;
	}
	#endregion
}
