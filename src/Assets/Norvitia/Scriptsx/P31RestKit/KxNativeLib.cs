/*
 * Returns a device identifier on Android and an empty string on every other platform. It tries the
 * Google Play services advertising ID, then the Settings.Secure android_id, then a random 32-digit
 * hex ID kept in PlayerPrefs, moving to each step only when the one before gave nothing. Every
 * exception is swallowed.
 */
using UnityEngine;

public class KxNativeLib
{
    public const string CUSTOM_ADID = "custom_adid";

    public static string GetAdvertisingID()
    {
        string adID = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            // Optimal Android ID, and the google recommended way, but only if google play is installed.
            try
            {
                AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass clientClass = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                AndroidJavaObject adInfo = clientClass.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivityObject);

                // Any exception, for example when Play services is absent, leaves adID empty for
                // the next step.
                adID = adInfo.Call<string>("getId").ToString();
            }
            catch (System.Exception)
            {
            }
            
            // Failsafe 1, if google play is not installed, or doesn't work.
            if (string.IsNullOrEmpty(adID))
            {
                try
                {
                    AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject currentActivityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

                    AndroidJavaObject contentResolverObject = currentActivityObject.Call<AndroidJavaObject>("getContentResolver");
                    AndroidJavaClass secureClass = new AndroidJavaClass("android.provider.Settings$Secure");
                    adID = secureClass.CallStatic<string>("getString", contentResolverObject, "android_id");
                }
                catch (System.Exception)
                {
                }
            }
            
            // Custom ID 
            if (string.IsNullOrEmpty(adID))
            {
                // The last resort; because the value is stored, the same ID comes back on later
                // runs.
                adID = CreateCustomAdId();
            }
        }

        return adID;
    }

    private static string CreateCustomAdId()
    {
        string adID = string.Empty;
        try
        {
            // A stored ID is reused rather than generated again.
            adID = PlayerPrefs.GetString(CUSTOM_ADID, string.Empty);

            if (string.IsNullOrEmpty(adID))
            {
                // 32 digits, each from Random.Range(0, 16), whose integer upper bound is
                // exclusive, formatted as a single uppercase hex character.
                for (int i = 0; i < 32; i++)
                {
                    adID += Random.Range(0, 16).ToString("X");
                }

                // Saved so that later calls return this same ID.
                PlayerPrefs.SetString(CUSTOM_ADID, adID);
            }
        }
        catch (System.Exception)
        {
        }

        return adID;
    }
}
