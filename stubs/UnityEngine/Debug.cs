// Stand-in for UnityEngine.Debug, Random, Mathf and the inspector attributes (Unity engine).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Messages go to standard output, with warnings and errors marked only by a text prefix,
	/// rather than to Unity's console and player log.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Out.WriteLine("Exception: " + exception);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		/// <summary>
		/// A seed gives the sequence System.Random gives for it, not the one Unity's generator
		/// gives, so the same seed yields other numbers than in Unity.
		/// </summary>
		public static void InitState(int seed) => rng = new System.Random(seed);
		/// min inclusive, max exclusive (max when max <= min)
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI, Deg2Rad = PI / 180f;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	}

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
