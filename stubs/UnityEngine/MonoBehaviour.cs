// Stand-in for UnityEngine.MonoBehaviour (Unity engine): messages found by reflection (private ones too), coroutines, Invoke,
// and the yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		/// Calls the message method if this class has one; exceptions are logged as Unity does.
		internal bool Send(string name, object arg, out object result)
		{
			result = null;
			var m = Method(GetType(), name);
			if (m == null) return false;
			try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
		internal object Send(string name, object arg = null) { Send(name, arg, out var r); return r; }

		internal override void Wake()
		{
			if (EngineLoop.loading > 0 || !go.activeInHierarchy) return;
			if (!awoken) { awoken = true; Send("Awake"); if (destroyed || !go.activeInHierarchy) return; }
			if (enabledValue && !onEnabled) { onEnabled = true; Send("OnEnable"); }
		}
		internal override void Sleep(bool deactivated)
		{
			if (deactivated) StopAllCoroutines();
			if (onEnabled) { onEnabled = false; Send("OnDisable"); }
		}
		internal override void Kill()
		{
			Sleep(true);
			EngineLoop.invokes.RemoveAll(i => i.owner == this);
			if (awoken) Send("OnDestroy");
		}

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			EngineLoop.routines.Add(c);
			EngineLoop.Step(c);
			return c;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in EngineLoop.routines.ToArray()) if (c.owner == this && c.methodName == methodName) EngineLoop.Stop(c);
		}
		public void StopAllCoroutines()
		{
			foreach (var c in EngineLoop.routines.ToArray()) if (c.owner == this) EngineLoop.Stop(c);
		}

		/// <summary>
		/// If the named method does not exist, nothing happens when the call falls due, whereas
		/// Unity logs an error as soon as Invoke is called.
		/// </summary>
		public void Invoke(string methodName, float time) =>
			EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.timeD + time, frame = Time.frameCount });
		public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;        // what the routine yielded last
		internal int waitFrame;      // frame it yielded in
		internal double waitUntil;   // game time for WaitForSeconds
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// Base of yield objects that keep a coroutine waiting while keepWaiting is true (WWW derives from it).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	/// <summary>
	/// Only isDone is offered here; Unity's AsyncOperation also has progress, priority and
	/// allowSceneActivation.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
