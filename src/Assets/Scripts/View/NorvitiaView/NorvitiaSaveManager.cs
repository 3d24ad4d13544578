/*
 * Holds three in-memory lists of ID/value items: local, cloud and accounts. Save and Load write
 * and read them through PlayerPrefs as JSON passed through kEncryption. Save lets the board, goals
 * and options store their state, then writes only the local list and mirrors it to iCloud on iOS
 * and the Mac App Store. Load fills the list for one save type from its prefixed PlayerPrefs key
 * before options and goals read from it.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using UnityEngine.SceneManagement;

public class NorvitiaSaveManager 
{
	public const char ENCRYPT_KEY = '!';
	public const string SAVE_KEY = "save";

	public NorvitiaSave save;
	
	public List<SavegameItem> ListSaveItems = new List<SavegameItem>();
	public List<SavegameItem> ListCloudSaveItems = new List<SavegameItem>();
	public List<SavegameItem> ListNorvitiaAccountsSaveItems = new List<SavegameItem>();
	
	public NorvitiaSaveManager()
	{
		save = new NorvitiaSave();
	}
	
	/// <summary>
	/// SaveItems runs last, so it writes the local list as it stands after the board, goal and
	/// option saves.
	/// </summary>
	public void Save(bool savePuzzle)
	{
		if (Globals.admin != null && savePuzzle)
		{
			Globals.admin.board.Save();
		}

		if (Globals.goalManager != null)
		{
			Globals.goalManager.Save();
		}
		if (Globals.options != null)
		{
			Globals.options.Save();
		}
		SaveItems();
    }
	
	public void Load(NorvitiaSave.SaveType saveType)
	{
        // Items are parsed first so that the option and goal Load calls find values in the list
        // for this save type.
        LoadItems(saveType);

		if (Globals.options != null)
		{
			Globals.options.Load(saveType);
		}
		if (Globals.goalManager != null)
		{
			Globals.goalManager.Load(saveType);
		}

		OnlineOptions.Load ();
    }
	
	public void LoadItems(NorvitiaSave.SaveType saveType)
	{
		string itemString = string.Empty;
		switch (saveType)
		{
		case NorvitiaSave.SaveType.Cloud:
			itemString = PlayerPrefs.GetString(NorvitiaSave.CLOUD_PREFIX + SAVE_KEY, string.Empty);
			break;
		case NorvitiaSave.SaveType.NorvitiaAccounts:
			itemString = PlayerPrefs.GetString(NorvitiaSave.NORVITIA_ACCOUNTS_PREFIX + SAVE_KEY, string.Empty);
			break;
		case NorvitiaSave.SaveType.Local:
			itemString = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
			break;
		}
		// The string is decrypted before it is parsed; an empty PlayerPrefs value stays empty and
		// ParseJson returns early.
		itemString = kEncryption.Decrypt(itemString, ENCRYPT_KEY);
        ParseJson(itemString, saveType);
	}
	
	public void SaveItems()
	{
		string encodedString = Json.encode(this.ListSaveItems);
		string encryptedString = kEncryption.Encrypt(encodedString, ENCRYPT_KEY);
		PlayerPrefs.SetString(SAVE_KEY, encryptedString);
		// On iOS and the Mac App Store the same encrypted string is also pushed to the iCloud
		// key-value store under SAVE_KEY.
		if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore)
		{
			iCloudBinding.setString(SAVE_KEY, GetSaveAsString());
		}
	}

	public string GetSaveAsString()
	{
		return kEncryption.Encrypt(Json.encode(ListSaveItems), ENCRYPT_KEY);
	}


    public void ParseJson(string theString, NorvitiaSave.SaveType saveType)
	{
		if (string.IsNullOrEmpty(theString))
		{
			return;
		}
		// Expects a JSON array of objects with "ID" and "Value" keys; any other top-level shape
		// adds nothing.
		List<object> items = Json.decode(theString) as List<object> ;
		if (items != null)
		{
			foreach (object element in items)
			{
				Dictionary<string, object> dictionary = element as Dictionary<string, object>;
				string id = string.Empty;
				object value = null;
				foreach (KeyValuePair<string, object> entry in dictionary)
				{
					if (entry.Key == "ID")
					{
						id = entry.Value as string;
					}
					if (entry.Key == "Value")
					{
						value = entry.Value;
					}
				}
				// An entry with no "ID" key is added with an empty-string ID.
				AddSavegameItem(new SavegameItem(id, value), saveType);
			}
		}
    }
	
	/// <summary>
	/// Insert or update by ID: an existing item keeps its place in the list and only its Value is
	/// replaced, so IDs stay unique within each list.
	/// </summary>
	public void AddSavegameItem(SavegameItem newItem, NorvitiaSave.SaveType saveType)
	{
		// newItem cannot be null.
		if (newItem == null)
		{
			return;
		}
		SavegameItem oldItem = GetSavegameItem(newItem.ID, saveType);
		if (oldItem != null)
		{
			oldItem.Value = newItem.Value;
		} else
		{
			switch (saveType)
			{
			case NorvitiaSave.SaveType.Cloud:
				ListCloudSaveItems.Add(newItem);
				break;
			case NorvitiaSave.SaveType.NorvitiaAccounts:
				ListNorvitiaAccountsSaveItems.Add(newItem);
				break;
			case NorvitiaSave.SaveType.Local:
				ListSaveItems.Add(newItem);
				break;
			}
		}
    }

    /// <summary>
    /// Linear search that returns the first item whose ID matches, or null.
    /// </summary>
    public SavegameItem GetSavegameItem(string key, NorvitiaSave.SaveType saveType)
	{
		List<SavegameItem> list = null;
		switch(saveType)
		{
		case NorvitiaSave.SaveType.Cloud:
			list = ListCloudSaveItems;
			break;
		case NorvitiaSave.SaveType.NorvitiaAccounts:
			list = ListNorvitiaAccountsSaveItems;
			break;
		case NorvitiaSave.SaveType.Local:
			list = ListSaveItems;
			break;
		}
		for (int i = 0; i < list.Count; i++)
		{
			SavegameItem item = list[i];
			if (item.ID == key)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Flags are checked in order: checkiCloud picks the cloud list, then checkNorvitiaAccounts
	/// picks the accounts list, and otherwise the local list is used. Only the first matching item
	/// is removed.
	/// </summary>
	public void DeleteSavegameItem(string key, bool checkiCloud, bool checkNorvitiaAccounts)
	{
		List<SavegameItem> list = null;
		if (checkiCloud)
		{
			list = ListCloudSaveItems;
		} else if (checkNorvitiaAccounts)
		{
			list = ListNorvitiaAccountsSaveItems;
		} else
		{
			list = ListSaveItems;
		}
		for (int i = 0; i < list.Count; i++)
		{
			SavegameItem item = list[i];
			if (item.ID == key)
			{
				list.Remove(item);
				break;
			}
		}
	}
	
	public void ClearSavegameItems()
	{
		ListCloudSaveItems.Clear();
		ListSaveItems.Clear();
		ListNorvitiaAccountsSaveItems.Clear();
	}

}
