/*
 * Typed get/set helpers on top of the save manager's key/value lists. Setters always write to the
 * Local list. Getters read from a chosen list. For Cloud or NorvitiaAccounts, getters first read
 * the Local value, then merge the two using an OverwriteWith rule, or, for strings, a merge
 * function. Stored values may come back as Int64, int, double, float or string, depending on how
 * they were decoded, so the getters convert them.
 */
using UnityEngine;
using System;
using Prime31;

public class NorvitiaSave  
{
	/// <summary>
	/// Prefixes added to the save PlayerPrefs key to hold the cloud and accounts copies of the
	/// save.
	/// </summary>
	public const string CLOUD_PREFIX = "c.";
	public const string NORVITIA_ACCOUNTS_PREFIX = "k.";

	public enum SaveType
	{
		Local,
		Cloud,
		NorvitiaAccounts
	}
	
	/// <summary>
	/// Merge rule used by the non-Local getters. Highest and Lowest compare the remote value with
	/// the Local one; CurrentSavetype returns the remote value as it is.
	/// </summary>
	public enum OverwriteWith
	{
		Highest,
		Lowest,
		CurrentSavetype
	}

	public static void SetInt(string key, int value)
	{
		Globals.saveManager.AddSavegameItem(new SavegameItem(key, value), SaveType.Local);
	}
	
	public static void SetFloat(string key, float value)
	{
		// Floats are stored as strings; GetFloat parses them back with TryParseFloat.
		Globals.saveManager.AddSavegameItem(new SavegameItem(key, value.ToString()), SaveType.Local);
	}
	
	public static void SetString(string key, string value)
	{
		Globals.saveManager.AddSavegameItem(new SavegameItem(key,value), SaveType.Local);
	}
	
	public static void SetBool(string key, bool value)
	{
		Globals.saveManager.AddSavegameItem(new SavegameItem(key, value), SaveType.Local);
	}

	/// <summary>
	/// The recursive Local read gives the fallback value: if the remote list has no item, the Local
	/// value, or the default, is returned with no merge. Worked example with Highest: Local 3 and
	/// Cloud 7 give 7; with Lowest they give 3.
	/// </summary>
	public static int GetInt(string key, int defaultValue, SaveType saveType = SaveType.Local, OverwriteWith overwriteWith = OverwriteWith.CurrentSavetype)
	{
		SavegameItem item = null;
		int returnValue = defaultValue;
		int oldValue = 0;
		switch (saveType)
		{
			case SaveType.Cloud:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Cloud);
				oldValue = NorvitiaSave.GetInt(key, defaultValue, SaveType.Local, OverwriteWith.CurrentSavetype);
				returnValue = oldValue;
				break;
		case SaveType.NorvitiaAccounts:
			item = Globals.saveManager.GetSavegameItem(key, SaveType.NorvitiaAccounts);
			oldValue = NorvitiaSave.GetInt(key, defaultValue, SaveType.Local, OverwriteWith.CurrentSavetype);
			returnValue = oldValue;
			break;
			case SaveType.Local:
			default:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Local);
				returnValue = defaultValue;
				break;
		}
		if (item == null)
		{
			return returnValue;
		}
		if (item.Value != null)
		{
			// This is for legacy. 
			// There used to be SAVE_VERSISON 10 where all saved items were saved as doubles
			// instead of whatever type they originally were.
			if (item.Value is Int64)
			{
				returnValue = (int)((Int64)item.Value);
			}
			if (item.Value is int)
			{
				returnValue = (int)(item.Value);
			}
			if (item.Value is double)
			{
				returnValue = (int)((double)item.Value);
			}
			if (item.Value is float)
			{
				returnValue = (int)((float)item.Value);
			}
		}

		// Local reads skip the merge, since there is nothing to compare against.
		if (saveType == SaveType.Local)
		{
			return returnValue;
		}
		switch (overwriteWith)
		{
			case OverwriteWith.Highest:
				return returnValue > oldValue ? returnValue : oldValue;
			case OverwriteWith.Lowest:
				return returnValue < oldValue ? returnValue : oldValue;
			case OverwriteWith.CurrentSavetype:
			default:
				return returnValue;
		}
	}
	
	/// <summary>
	/// Works like GetInt but also accepts strings, which is how SetFloat writes values. For
	/// example, a stored "2.5" parses to 2.5f, and an unparsable string keeps the current
	/// returnValue.
	/// </summary>
	public static float GetFloat(string key, float defaultValue, SaveType saveType = SaveType.Local, OverwriteWith overwriteWith = OverwriteWith.CurrentSavetype)
	{
		SavegameItem item = null;
		float returnValue = defaultValue;
		float oldValue = 0;
		switch (saveType)
		{
			case SaveType.Cloud:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Cloud);
				oldValue = NorvitiaSave.GetFloat(key, defaultValue, SaveType.Local, OverwriteWith.CurrentSavetype);
				returnValue = oldValue;
				break;
		case SaveType.NorvitiaAccounts:
			item = Globals.saveManager.GetSavegameItem(key, SaveType.NorvitiaAccounts);
			oldValue = NorvitiaSave.GetFloat(key, defaultValue, SaveType.Local, OverwriteWith.CurrentSavetype);
			returnValue = oldValue;
			break;
			case SaveType.Local:
			default:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Local);
				returnValue = defaultValue;
				break;
		}
		
		if (item == null) 
		{
			return returnValue;
		}
		
		if (item.Value != null)
		{
			// This is for legacy. 
			// There used to be SAVE_VERSISON 10 where all saved items were saved as doubles
			// instead of whatever type they originally were.
			if (item.Value is string)
			{
				returnValue = Globals.TryParseFloat((string)item.Value, returnValue);
			} 
			if (item.Value is Int64)
			{
				returnValue = (float)((Int64)item.Value);
			}
			if (item.Value is int)
			{
				returnValue = (float)((int)item.Value);
			}
			if (item.Value is double)
			{
				returnValue = (float)((double)item.Value);
			}
			if (item.Value is float)
			{
				returnValue = (float)item.Value;
			}
		}
		
		if (saveType == SaveType.Local)
		{
			return returnValue;
		}
		switch (overwriteWith)
		{
		case OverwriteWith.Highest:
			return returnValue > oldValue ? returnValue : oldValue;
			case OverwriteWith.Lowest:
				return returnValue < oldValue ? returnValue : oldValue;
			case OverwriteWith.CurrentSavetype:
			default:
				return returnValue;
		}
	}
	
	/// <summary>
	/// For remote reads, SpecialMergeFunction gets (local, remote) and its result wins. Without it,
	/// the remote string is used only when the Local value is empty or no Local item exists;
	/// otherwise the Local string is kept.
	/// </summary>
	public static string GetString(string key, string defaultValue, SaveType saveType = SaveType.Local, Func<string,string,string> SpecialMergeFunction = null)
	{
		SavegameItem item = null;
		string returnValue = defaultValue;
		// oldValue is only reassigned on remote reads; Local reads return before it is compared.
		string oldValue = string.Empty;
		switch (saveType)
		{
			case SaveType.Cloud:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Cloud);
				oldValue = NorvitiaSave.GetString(key, defaultValue, SaveType.Local);
				returnValue = oldValue;
				break;
		case SaveType.NorvitiaAccounts:
			item = Globals.saveManager.GetSavegameItem(key, SaveType.NorvitiaAccounts);
			oldValue = NorvitiaSave.GetString(key, defaultValue, SaveType.Local);
			returnValue = oldValue;
			break;
			case SaveType.Local:
			default:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Local);
				returnValue = defaultValue;
				break;
		}
		if (item == null)
		{
			return returnValue;
		}
		
		if (item.Value != null)
		{
			// A hard cast: a stored value that is not a string throws here.
			returnValue = (string)item.Value;
		}
		
		if (saveType == SaveType.Local)
		{
			return returnValue;
		}

		if (SpecialMergeFunction != null)
		{
			return SpecialMergeFunction(oldValue, returnValue);
		}
		else if (String.IsNullOrEmpty(oldValue) || Globals.saveManager.GetSavegameItem(key, SaveType.Local) == null)
		{
			return returnValue;
		}
		return oldValue;
		
	}
	
	public static bool GetBool(string key, bool defaultValue, SaveType saveType = SaveType.Local, OverwriteWith overwriteWith = OverwriteWith.CurrentSavetype)
	{
		SavegameItem item = null;
		bool returnValue = defaultValue;
		bool oldValue = false;
		switch (saveType)
		{
			case SaveType.Cloud:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Cloud);
				oldValue = NorvitiaSave.GetBool(key, defaultValue, SaveType.Local, OverwriteWith.CurrentSavetype);
				returnValue = oldValue;
				break;
		case SaveType.NorvitiaAccounts:
			item = Globals.saveManager.GetSavegameItem(key, SaveType.NorvitiaAccounts);
			oldValue = NorvitiaSave.GetBool(key, defaultValue, SaveType.Local, OverwriteWith.CurrentSavetype);
			returnValue = oldValue;
			break;
			case SaveType.Local:
			default:
				item = Globals.saveManager.GetSavegameItem(key, SaveType.Local);
				returnValue = defaultValue;
				break;
		}
		if (item == null)
		{
			return returnValue;
		}
		if (item.Value != null)
		{
			returnValue = (bool)item.Value;
		}
		if (saveType == SaveType.Local)
		{
			return returnValue;
		}
		switch (overwriteWith)
		{
			case OverwriteWith.Highest:
				// For bools, Highest acts as OR and Lowest as AND; for example, Local true and
				// Cloud false give true with Highest and false with Lowest.
				return returnValue || oldValue;
			case OverwriteWith.Lowest:
				return returnValue && oldValue;
			case OverwriteWith.CurrentSavetype:
			default:
				return returnValue;
		}
	}
	
	/// <summary>
	/// Removes the key from PlayerPrefs and then from each of the three in-memory lists: cloud,
	/// accounts, then local, matching DeleteSavegameItem's flag order.
	/// </summary>
	public static void DeleteKey(string key)
	{
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
		Globals.saveManager.DeleteSavegameItem(key, true, false);
		Globals.saveManager.DeleteSavegameItem(key, false, true);
		Globals.saveManager.DeleteSavegameItem(key, false, false);
	}
}
