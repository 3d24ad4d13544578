// Stand-in for the Unity player's frame loop (Unity engine internals, stub-only API): runs frames on a game clock and calls
// Awake/OnEnable/Start/Update/coroutines/Invoke/LateUpdate/end-of-frame/Destroy/scene loads in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const int FramesPerSecond = 60;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static int loading;
		internal static bool inFrame;
		internal static Action pendingScene;

		internal class Invocation { public MonoBehaviour owner; public string method; public double at; public int frame; }

		public static event Action Frame;
		public static event Action Resetting;
		public static bool QuitRequested { get; private set; }

		public static void RunSeconds(float gameSeconds)
		{
			for (int i = (int)Math.Round(gameSeconds * FramesPerSecond); i > 0 && !QuitRequested; i--) RunFrame();
		}

		public static void RunFrame()
		{
			inFrame = true;
			try
			{
				// The game clock moves exactly one sixtieth of a second each frame, however long
				// the frame really took, where Unity measures the real time between frames.
				Time.Advance(1f / FramesPerSecond);
				Input.NextFrame();
				var live = Behaviours();
				foreach (var b in live)
					if (b.onEnabled && !b.started && !b.destroyed)
					{
						b.started = true;
						if (b.Send("Start") is System.Collections.IEnumerator e && b.go.activeInHierarchy) b.StartCoroutine(e);
					}
				Message(live, "Update");
				foreach (var c in routines.ToArray()) if (!c.done && Ready(c)) Step(c);
				foreach (var i in invokes.ToArray())
					if (Time.timeD >= i.at - 1e-5 && Time.frameCount > i.frame && invokes.Remove(i) && i.owner) i.owner.Send(i.method);
				Frame?.Invoke();
				Message(Behaviours(), "LateUpdate");
				foreach (var c in routines.ToArray()) if (!c.done && c.wait is WaitForEndOfFrame) Step(c);
				foreach (var o in destroyQueue.ToArray()) { destroyQueue.Remove(o); if (o) DestroyNow(o); }
				var load = pendingScene;
				pendingScene = null;
				load?.Invoke();
			}
			finally { inFrame = false; }
		}

		static void Message(List<MonoBehaviour> live, string name)
		{
			foreach (var b in live) if (b.onEnabled && b.started && !b.destroyed) b.Send(name);
		}

		static List<MonoBehaviour> Behaviours() => AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		/// Live scene objects (not prefabs, not destroyed): roots in creation order, each followed by its children.
		public static IEnumerable<GameObject> AllGameObjects()
		{
			var list = new List<GameObject>();
			foreach (var g in objects) if (g.transform.parentT == null && !g.prefab) Add(g, list);
			return list;
		}
		static void Add(GameObject g, List<GameObject> list) { list.Add(g); foreach (var c in g.transform.children) Add(c.go, list); }

		public static void MakePrefab(GameObject go)
		{
			go.prefab = true;
			foreach (Transform c in go.transform) MakePrefab(c.go);
		}

		public static void KeyUp(KeyCode k) => Input.pending.Add(k);

		public static void SendApplicationPause(bool paused)
		{
			foreach (var b in Behaviours()) if (b.awoken) b.Send("OnApplicationPause", paused);
			if (paused) PlayerPrefs.Save(); // a paused mobile app may be ended without a quit: its prefs are written now
		}

		public static void Quit()
		{
			foreach (var b in Behaviours()) if (b.awoken) b.Send("OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		public static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); destroyQueue.Clear(); routines.Clear(); invokes.Clear();
			loading = 0; pendingScene = null; QuitRequested = false;
			Time.Reset(); Input.Reset(); SceneManager.activeName = "";
			Resetting?.Invoke();
		}

		// ---- activation ----
		static void ActivateAll() { foreach (var g in AllGameObjects().ToList()) foreach (var c in g.components.ToArray()) c.Wake(); }

		internal static void Activate(GameObject g)
		{
			if (loading > 0 || !g.activeInHierarchy) return;
			foreach (var c in g.components.ToArray()) c.Wake();
			foreach (var ch in g.transform.children.ToArray()) Activate(ch.go);
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (nowActive) { Activate(g); return; }
			foreach (var c in g.components.ToArray()) c.Sleep(true);
			foreach (var ch in g.transform.children.ToArray()) if (ch.go.active) ActiveChanged(ch.go, false);
		}

		/// Builds a scene: AddComponent does not wake anything until the build returns, then Awake/OnEnable run in hierarchy order.
		internal static void BuildScene(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading == 0) ActivateAll();
		}

		/// <summary>
		/// Destroying a Transform does nothing in this stub, whereas Unity refuses it and logs an
		/// error.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) ActiveChanged(g, false);
				Kill(g);
				g.transform.parentT?.children.Remove(g.transform);
				g.transform.parentT = null;
			}
			else if (o is Component c && !(c is Transform))
			{
				c.Kill();
				c.destroyed = true;
				c.go.components.Remove(c);
			}
		}
		static void Kill(GameObject g)
		{
			foreach (var c in g.components.ToArray()) { c.Kill(); c.destroyed = true; }
			g.destroyed = true;
			objects.Remove(g);
			foreach (var ch in g.transform.children.ToArray()) Kill(ch.go);
		}

		// ---- coroutines ----
		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return Time.frameCount > c.waitFrame && Time.timeD >= c.waitUntil - 1e-5;
				case Coroutine k: return k.done;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation a: return a.isDone;
				default: return Time.frameCount > c.waitFrame;
			}
		}

		/// Runs the routine to its next yield; a finished routine wakes the one waiting on it.
		internal static void Step(Coroutine c)
		{
			bool more = false;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (c.done) return;
			if (!more) { Stop(c); foreach (var w in routines.ToArray()) if (w.wait == c && !w.done) Step(w); return; }
			object y = c.routine.Current;
			if (y is System.Collections.IEnumerator e2 && !(y is CustomYieldInstruction))
				y = c.owner.go.activeInHierarchy ? c.owner.StartCoroutine(e2) : null;
			c.wait = y;
			c.waitFrame = Time.frameCount;
			if (y is WaitForSeconds s) c.waitUntil = Time.timeD + s.seconds;
		}

		internal static void Stop(Coroutine c) { c.done = true; routines.Remove(c); }
	}
}
