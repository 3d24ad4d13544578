// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built in code by builders the player registers under the scene's name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string activeName = "";

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static Scene GetActiveScene() => new Scene { name = activeName };

		/// Loads at the end of the current frame, or at once when called between frames.
		public static void LoadScene(string sceneName)
		{
			LoadSceneAsync(sceneName);
			if (!EngineLoop.inFrame) { var load = EngineLoop.pendingScene; EngineLoop.pendingScene = null; load(); }
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!scenes.TryGetValue(sceneName, out var build)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
			var op = new AsyncOperation();
			EngineLoop.pendingScene = () =>
			{
				foreach (var g in EngineLoop.AllGameObjects().Where(g => g.transform.parentT == null && !g.dontDestroy).ToList())
					EngineLoop.DestroyNow(g);
				activeName = sceneName;
				EngineLoop.BuildScene(build);
				op.isDone = true;
			};
			return op;
		}
	}
}
