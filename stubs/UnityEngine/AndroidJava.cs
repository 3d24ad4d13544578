// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity's Java bridge): there is no Java VM here, so creating one throws,
// as Unity does off Android, and callers take their own fallbacks.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject: no Java VM (" + className + ")"); }
		public T Call<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: no Java VM");
		public T CallStatic<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: no Java VM");
		public T GetStatic<T>(string fieldName) => throw new Exception("AndroidJavaObject: no Java VM");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
