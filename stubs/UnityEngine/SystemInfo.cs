// Stand-in for UnityEngine.SystemInfo (Unity engine): this machine's OS and memory; settable so the player can act as another device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem = RuntimeInformation.OSDescription;
		public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		/// <summary>
		/// A fixed 8192, unlike Unity, which reports the device's limit.
		/// </summary>
		public static int maxTextureSize = 8192;
	}
}
