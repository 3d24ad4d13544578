using System.Collections.Generic;
using UnityEngine;
using Prime31;
using UnityEngine.SceneManagement;

public class NorvitiaiCloudEvents : MonoBehaviour
{
	private int shownPopupCount = 0;

	void keyValueStoreDidChangeEvent( List<object> keys )
	{
		if (SceneManager.GetActiveScene().name == "SceneMain" && Globals.admin != null)
		{
			if (Globals.options != null && Globals.options.firstCloudSync)
			{
				Globals.options.firstCloudSync = false;
			} else
			{
				shownPopupCount++;
				if (shownPopupCount < 5)
				{
					Globals.admin.popupMessageBehaviour.Show (Globals.textManager.GetText ("CLOUD SYNCED", string.Empty), "check", false, null);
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
