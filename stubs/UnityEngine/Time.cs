// Stand-in for UnityEngine.Time, Input and KeyCode (Unity engine): the game clock and keys advance with EngineLoop frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD;
		public static float time => (float)timeD;
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			timeD += deltaTime;
		}
		internal static void Reset() { timeD = 0; deltaTime = 0; timeScale = 1; frameCount = 0; }
	}

	public enum KeyCode { None = 0, Escape = 27, H = 104, S = 115, U = 117, Menu = 319 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		/// Set by the player (stub extension) where the pointer is, in screen pixels.
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		internal static void NextFrame() { up.Clear(); up.UnionWith(pending); pending.Clear(); }
		internal static void Reset() { pending.Clear(); up.Clear(); mousePosition = Vector3.zero; }
	}
}
