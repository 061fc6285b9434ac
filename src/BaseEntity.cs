using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Sfs2X.Entities.Data;

/// <summary>
/// Base of every data row. The public fields of the subclass are filled by name from a server
/// object or from a CSV row (a Hashtable of strings); keys that name no field are skipped.
/// InitData is left to the subclass and to the loaders that call it after filling.
/// </summary>
public class BaseEntity
{
	public BaseEntity()
	{
	}

	public BaseEntity(ISFSObject dt)
	{
		ISFSObjectToBean(dt);
	}

	public BaseEntity(Hashtable hashtable)
	{
		HashtableToBean(hashtable);
	}

	public void ISFSObjectToBean(ISFSObject dt)
	{
		foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (dt.ContainsKey(f.Name))
			{
				SetField(f, dt.GetData(f.Name).Data);
			}
		}
	}

	public void HashtableToBean(Hashtable hashtable)
	{
		foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (hashtable.ContainsKey(f.Name))
			{
				SetField(f, hashtable[f.Name]);
			}
		}
	}

	/// <summary>
	/// Fills the members computed from the row (looked-up table rows and the like).
	/// </summary>
	public virtual void InitData()
	{
	}

	// A value that does not convert (an empty CSV cell, text in a number field) leaves the default.
	void SetField(FieldInfo f, object value)
	{
		if (value == null || f.FieldType.IsInstanceOfType(value))
		{
			f.SetValue(this, value);
			return;
		}
		try
		{
			if (f.FieldType == typeof(bool) && value is string)
			{
				value = (string)value == "1" || ((string)value).ToLower() == "true";
			}
			f.SetValue(this, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
		}
		catch (FormatException)
		{
		}
		catch (InvalidCastException)
		{
		}
	}
}
