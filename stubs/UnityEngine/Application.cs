// Stand-in for UnityEngine.Application, RuntimePlatform, NetworkReachability and SystemLanguage (Unity engine): platform, paths,
// reachability and language are settable; OpenURL is printed and kept in OpenedUrls; Quit ends the player's loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static string dataPath = Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolitaireEpic");
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.English;
		public static bool runInBackground;
		/// <summary>Stub-only: every address given to OpenURL, oldest first.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		static Application() { EngineLoop.Resetting += OpenedUrls.Clear; }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); OpenedUrls.Add(url); }
		public static void Quit() => EngineLoop.Quit();
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { Danish = 8, Dutch = 9, English = 10, Finnish = 13, French = 14, German = 15, Italian = 21, Norwegian = 26, Portuguese = 28, Russian = 30, Spanish = 34, Swedish = 35 }
}
