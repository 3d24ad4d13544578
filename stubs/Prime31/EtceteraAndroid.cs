// Stand-in for Prime31's Etcetera Android plug-in (local notifications): scheduled notifications are kept in memory with their ids.
using System.Collections.Generic;

namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title, subtitle, tickerText, extraData, smallIcon, largeIcon;
		public bool sound = true, vibrate = true;
		public int requestCode = -1;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow; this.title = title; this.subtitle = subtitle; this.tickerText = tickerText;
		}

		internal AndroidNotificationConfiguration Copy() { return (AndroidNotificationConfiguration)MemberwiseClone(); }
	}

	public static class EtceteraAndroid
	{
		// the notifications now scheduled, each with its id in requestCode
		public static List<AndroidNotificationConfiguration> scheduled = new List<AndroidNotificationConfiguration>();
		static int nextId = 1;

		static EtceteraAndroid() { UnityEngine.EngineLoop.Resetting += scheduled.Clear; }

		/// <summary>
		/// Nothing reaches an Android device in this stub: the notification is only logged and kept
		/// in the scheduled list, where the plug-in hands it to the system to show later.
		/// </summary>
		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			var n = config.Copy();
			if (n.requestCode == -1) n.requestCode = nextId++;
			cancelNotification(n.requestCode);
			scheduled.Add(n);
			UnityEngine.Debug.Log("Notification " + n.requestCode + " in " + n.secondsFromNow + "s: " + n.tickerText);
			return n.requestCode;
		}

		public static void cancelNotification(int id) { scheduled.RemoveAll(n => n.requestCode == id); }

		public static void cancelAllNotifications() { scheduled.Clear(); }
	}
}
