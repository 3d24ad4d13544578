/*
 * Picks platform setup from the static platformType when a NorvitiaPlatform is constructed. It
 * instantiates the matching platform prefab and keeps it alive across scene loads. It then sets up
 * the ad system and passes itself to the IAP system. platformType must be set before construction,
 * because the constructor reads it straight away.
 */
using UnityEngine;

public class NorvitiaPlatform 
{
	public enum PlatformType
	{
		iOS = 0,
		GooglePlay = 1,
		Amazon = 2,
		PC = 3,
		MacAppStore = 4,
		Android = 5,
		Web = 6,
		WindowsUniversal = 7,
        AmazonUnderground = 8,
        None = 100
	}
	/// <summary>
	/// Defaults to GooglePlay, which leads to InitAndroid unless something else assigns this field
	/// before the constructor runs.
	/// </summary>
	public static PlatformType platformType = PlatformType.GooglePlay;

	public NorvitiaPlatform()
	{
		switch (platformType)
		{
           
            case PlatformType.iOS:
				InitIOS();
				break;
			case PlatformType.GooglePlay:
			case PlatformType.Amazon:
			case PlatformType.Android:
			case PlatformType.AmazonUnderground:
				InitAndroid();
				break;
			case PlatformType.PC:
			case PlatformType.MacAppStore:
			case PlatformType.Web:
			case PlatformType.WindowsUniversal:
				InitPC();
				break;
            // None only logs; no prefab is created, but ads and IAP are still set up below.
            case PlatformType.None:
                Globals.Log("Wrong NorvitiaPlatform type.");
                break;

		}
		
		// Ad and IAP setup come after the platform-specific branch, so they run once the platform
		// prefab exists.
		if (NorvitiaAdSystem.Instance != null)
		{
			NorvitiaAdSystem.Instance.Setup();
		}
    
        
	    if(NorvitiaIapSystem.Instance!=null)
	    {
	        NorvitiaIapSystem.Instance.Setup(this);
	    }


	}

	void InitIOS()
	{
		if (Globals.loadAdmin.prefabPlatformiOS != null)
		{
			// DontDestroyOnLoad keeps the platform object alive when scenes change.
			GameObject.DontDestroyOnLoad(GameObject.Instantiate(Globals.loadAdmin.prefabPlatformiOS));
		}
	}

	void InitAndroid()
	{

		GameObject tempObject = null;
		
		Prime31.FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
		
		// Only Amazon and GooglePlay have prefabs here; Android and AmazonUnderground just start
		// the analytics session.
		if (NorvitiaPlatform.platformType == PlatformType.Amazon)
		{
			if (Globals.loadAdmin.prefabPlatformAmazon != null)
			{
				tempObject = GameObject.Instantiate(Globals.loadAdmin.prefabPlatformAmazon);
			}
		} else if (NorvitiaPlatform.platformType == PlatformType.GooglePlay)
		{
			if (Globals.loadAdmin.prefabPlatformGooglePlay != null)
			{
				tempObject = GameObject.Instantiate(Globals.loadAdmin.prefabPlatformGooglePlay);
			}
		}
		
		if (tempObject != null)
		{
			GameObject.DontDestroyOnLoad(tempObject);
		}


	}

	void InitPC()
	{
		GameObject tempObject = null;

		if (NorvitiaPlatform.platformType == PlatformType.MacAppStore)
		{
			if (Globals.loadAdmin.prefabPlatformMacAppStore != null)
			{
				tempObject = GameObject.Instantiate(Globals.loadAdmin.prefabPlatformMacAppStore);
			}
		} else if (NorvitiaPlatform.platformType == PlatformType.PC)
		{
			if (Globals.loadAdmin.prefabPlatformPc != null)
			{
				tempObject = GameObject.Instantiate(Globals.loadAdmin.prefabPlatformPc);
			}
		} else if (NorvitiaPlatform.platformType == PlatformType.WindowsUniversal)
		{
			if (Globals.loadAdmin.prefabPlatformWindowsUniversal != null)
			{
				tempObject = GameObject.Instantiate(Globals.loadAdmin.prefabPlatformWindowsUniversal);
			}
		} else if (NorvitiaPlatform.platformType == PlatformType.Web)
		{
			if (Globals.loadAdmin.prefabPlatformWeb != null)
			{
				tempObject = GameObject.Instantiate(Globals.loadAdmin.prefabPlatformWeb);
			}
		}

		if (tempObject != null)
		{
			GameObject.DontDestroyOnLoad(tempObject);
		}
	}
}
