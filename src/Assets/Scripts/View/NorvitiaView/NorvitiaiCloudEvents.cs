/*
 * Handles iCloud key-value store notifications. When the store changes, the remote save string is
 * copied into the cloud PlayerPrefs key. If the main scene is active, the cloud save is loaded at
 * once and a "synced" popup may be shown; otherwise a flag marks the load as pending. Handlers are
 * subscribed in OnEnable and removed in OnDisable, so they only fire while the component is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using UnityEngine.SceneManagement;

public class NorvitiaiCloudEvents : MonoBehaviour
{
	private int shownPopupCount = 0;

	void OnEnable()
	{
		iCloudManager.keyValueStoreDidChangeEvent += keyValueStoreDidChangeEvent;
		iCloudManager.ubiquityIdentityDidChangeEvent += ubiquityIdentityDidChangeEvent;
		iCloudManager.entitlementsMissingEvent += entitlementsMissingEvent;
	}

	void OnDisable()
	{
		iCloudManager.keyValueStoreDidChangeEvent -= keyValueStoreDidChangeEvent;
		iCloudManager.ubiquityIdentityDidChangeEvent -= ubiquityIdentityDidChangeEvent;
		iCloudManager.entitlementsMissingEvent -= entitlementsMissingEvent;
	}

	void keyValueStoreDidChangeEvent( List<object> keys )
	{
		// Stores the iCloud string under the cloud-prefixed key that LoadItems reads for
		// SaveType.Cloud.
		PlayerPrefs.SetString(NorvitiaSave.CLOUD_PREFIX + NorvitiaSaveManager.SAVE_KEY, iCloudBinding.getString(NorvitiaSaveManager.SAVE_KEY));
		// Set first, so the load stays marked as pending when it cannot run now; it is cleared
		// below once the load has run.
		Globals.scheduledCloudLoad = true;
		if (SceneManager.GetActiveScene().name == Globals.SCENE_MAIN && Globals.admin != null)
		{
			Globals.saveManager.Load(NorvitiaSave.SaveType.Cloud);
			Globals.scheduledCloudLoad = false;
			// The first sync consumes the firstCloudSync flag instead of showing a popup.
			if (Globals.options != null && Globals.options.firstCloudSync)
			{
				Globals.options.firstCloudSync = false;
			} else
			{
				shownPopupCount++;
				// The counter is incremented first, so the popup appears at most four times for
				// each instance of this component.
				if (shownPopupCount < 5)
				{
					Globals.admin.popupMessageBehaviour.Show (Globals.textManager.GetText ("CLOUD SYNCED"), "check", false, null);
				}
			}
		}
	}
	
	void ubiquityIdentityDidChangeEvent()
	{
		Debug.Log( "ubiquityIdentityDidChangeEvent" );
	}
	
	void entitlementsMissingEvent()
	{
		Debug.Log( "entitlementsMissingEvent" );
	}
	
}
