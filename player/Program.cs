/*
 * Drives the game from text commands. Main parses the options, and GamePlayer.Start resets the
 * engine and the game's statics, applies the options, then builds and loads SceneLoad. Start runs
 * frames until SceneMain is active or a quit is requested. Each input line then goes to Run, which
 * performs one command and advances game time. Tap, drag and scroll find their object through Find
 * and send it tk2d or EventSystem events. Screen lists the active objects that show a text or
 * sprite on screen, sorted top to bottom, so a transcript shows what each command changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// The Unity player's part: starts SceneLoad, reads one command a line (stdin or --script FILE) and runs a second of game time after each.
public static class Program {
	/// <summary>
	/// Exit code 2 means the options could not be parsed; every other path returns 0, even when
	/// commands failed.
	/// </summary>
	public static int Main(string[] args) {
		PlayerOptions options;
		try {
			options = PlayerOptions.Parse(args);
		} catch (ArgumentException e) {
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine("usage: Player [--platform iOS|GooglePlay|Amazon|PC|MacAppStore|Web|WindowsUniversal] [--data DIR] [--internet none|mobile|wifi] [--feed URL] [--icloud FILE] [--script FILE]");
			return 2;
		}
		GamePlayer player = new GamePlayer();
		player.Start(options);
		// A script file takes the place of stdin entirely; the two are never mixed.
		TextReader input = options.Script != null ? File.OpenText(options.Script) : Console.In;
		// Commands are echoed with "> " whenever input is not typed at a terminal, so a transcript
		// shows each command just before its output.
		bool echo = options.Script != null || Console.IsInputRedirected;
		string line;
		// Quitting is checked before each read, so no further line is consumed once a command has
		// asked to quit.
		while (!player.Quitting && (line = input.ReadLine()) != null) {
			if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
			player.Run(line);
		}
		// When input ends without a quit, one is issued so the game still goes through its quit
		// handling.
		if (!player.Quitting) player.Run("quit");
		return 0;
	}
}

/// <summary>
/// A null DataDir, Script, Feed or ICloud means the option was not given; the platform defaults to
/// GooglePlay and the reachability to the wifi value.
/// </summary>
public class PlayerOptions {
	public NorvitiaPlatform.PlatformType Platform = NorvitiaPlatform.PlatformType.GooglePlay;
	public string DataDir;
	public string Script;
	public string Feed, ICloud; // feed address (OnlineSetup), shared iCloud store file
	public NetworkReachability Internet = NetworkReachability.ReachableViaLocalAreaNetwork;

	public static PlayerOptions Parse(params string[] args) {
		PlayerOptions o = new PlayerOptions();
		for (int i = 0; i < args.Length; i++) {
			// Every option takes a value, so the value is fetched before the option name is even
			// checked. A trailing "--data" with nothing after it fails with "option --data needs a
			// value", as would any unknown trailing word.
			string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException("option " + args[i] + " needs a value");
			switch (args[i]) {
				case "--platform":
					// Enum.TryParse also accepts numeric strings, so the int check is what rejects
					// them: "ios" gives iOS, while "3" is refused although it would parse.
					if (!Enum.TryParse(value, true, out o.Platform) || int.TryParse(value, out _)) throw new ArgumentException("unknown platform: " + value);
					break;
				case "--data": o.DataDir = value; break;
				case "--script": o.Script = value; break;
				case "--feed": o.Feed = value; break;
				// The iCloud path is made absolute against the working directory at parse time.
				case "--icloud": o.ICloud = Path.GetFullPath(value); break;
				case "--internet":
					switch (value.ToLowerInvariant()) {
						case "none": o.Internet = NetworkReachability.NotReachable; break;
						case "mobile": o.Internet = NetworkReachability.ReachableViaCarrierDataNetwork; break;
						case "wifi": o.Internet = NetworkReachability.ReachableViaLocalAreaNetwork; break;
						default: throw new ArgumentException("unknown --internet value: " + value);
					}
					break;
				default: throw new ArgumentException("unknown option: " + args[i]);
			}
			// Together with the loop's own increment, this advances by two per option, skipping
			// the value just read.
			i++;
		}
		return o;
	}
}

// The player's command handling: Program and the tests both go through it.
public class GamePlayer {
	public const int Width = 1280, Height = 720;

	/// <summary>
	/// Main stops reading input as soon as this flag is set.
	/// </summary>
	public bool Quitting { get { return EngineLoop.QuitRequested; } }

	// A fresh start of the player process: the engine, the game's statics, the options, then SceneLoad (which loads SceneMain).
	public void Start(PlayerOptions options) {
		EngineLoop.Reset();
		// Puts the game assembly's statics back to their first values, so a second Start in the
		// same process begins like a fresh one.
		ResetGameStatics();
		if (options.DataDir != null) {
			Directory.CreateDirectory(options.DataDir);
			// The directory is created first, and persistentDataPath is given its absolute form.
			Application.persistentDataPath = Path.GetFullPath(options.DataDir);
		}
		Application.internetReachability = options.Internet;
		OnlineSetup.Apply(options);
		NorvitiaPlatform.platformType = options.Platform;
		// GooglePlay and Amazon both map to Android, iOS to IPhonePlayer and MacAppStore to
		// OSXPlayer; PC, Web and WindowsUniversal all fall to LinuxPlayer.
		switch (options.Platform) {
			case NorvitiaPlatform.PlatformType.iOS: Application.platform = RuntimePlatform.IPhonePlayer; break;
			case NorvitiaPlatform.PlatformType.GooglePlay:
			case NorvitiaPlatform.PlatformType.Amazon: Application.platform = RuntimePlatform.Android; break;
			case NorvitiaPlatform.PlatformType.MacAppStore: Application.platform = RuntimePlatform.OSXPlayer; break;
			default: Application.platform = RuntimePlatform.LinuxPlayer; break;
		}
		UnityEngine.Screen.SetResolution(Width, Height, true);
		UnityEngine.Screen.orientation = ScreenOrientation.LandscapeLeft;
		// Both builders are registered before loading, because loading SCENE_LOAD builds
		// SceneLoad, and that scene goes on to load SCENE_MAIN by name.
		SceneManager.RegisterScene(Globals.SCENE_LOAD, SceneLoad.Build);
		SceneManager.RegisterScene(Globals.SCENE_MAIN, SceneMain.Build);
		SceneManager.LoadScene(Globals.SCENE_LOAD);
		// At most 600 frames are spent waiting for SceneMain, and the wait ends early on a quit.
		// If SceneMain never becomes active, Start carries on regardless.
		for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != Globals.SCENE_MAIN && !Quitting; i++) EngineLoop.RunFrame();
		EngineLoop.RunSeconds(4f); // the first deal lands
	}

	// The game assembly's static fields as a new process has them (taken before the first start), put back at each start.
	static readonly List<KeyValuePair<FieldInfo, object>> firstStatics = TakeStatics();

	/// <summary>
	/// Covers every type in Admin's assembly except open generic types and types whose names start
	/// with "&lt;". Constants are skipped because they hold no stored value. List and dictionary
	/// values are copied into an ArrayList or Hashtable, so later changes to the live collection
	/// leave the snapshot alone; the elements themselves are shared.
	/// </summary>
	static List<KeyValuePair<FieldInfo, object>> TakeStatics() {
		var list = new List<KeyValuePair<FieldInfo, object>>();
		foreach (Type t in typeof(Admin).Assembly.GetTypes()) {
			if (t.ContainsGenericParameters || t.Name.StartsWith("<")) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsLiteral) continue;
				object v = f.GetValue(null);
				// Arrays are ILists too, so an array field is kept as an ArrayList here and
				// rebuilt as a new array on reset.
				if (v is IList l) v = new ArrayList(l);
				else if (v is IDictionary d) v = new Hashtable(d);
				list.Add(new KeyValuePair<FieldInfo, object>(f, v));
			}
		}
		return list;
	}

	/// <summary>
	/// Collections are emptied and refilled in place, keeping the same instance. Every other field
	/// that is not readonly is set back to its first value. An object that has a parameterless
	/// constructor (public or not) is replaced by a new instance of its type, so whatever the game
	/// stored in the first instance does not carry over. Strings, value types and delegates are
	/// restored as they were.
	/// </summary>
	static void ResetGameStatics() {
		foreach (var kv in firstStatics) {
			FieldInfo f = kv.Key;
			object now = f.GetValue(null), first = kv.Value;
			// Only non-array, non-readonly collection fields get a new instance, made from the
			// field's declared type through its parameterless constructor.
			if (now == null && (first is ArrayList || first is Hashtable) && !f.FieldType.IsArray && !f.IsInitOnly) // the game set it to null: a new one, filled below
				f.SetValue(null, now = Activator.CreateInstance(f.FieldType));
			// Arrays are excluded because they cannot be cleared and re-added to; they fall
			// through to the branch that builds a new array.
			if (now is IList l && first is ArrayList items && !(now is Array)) {
				l.Clear();
				foreach (object o in items) l.Add(o);
			} else if (now is IDictionary d && first is Hashtable pairs) {
				d.Clear();
				foreach (DictionaryEntry e in pairs) d.Add(e.Key, e.Value);
			} else if (!f.IsInitOnly) {
				// An int[] field snapshotted as an ArrayList of 3 ints becomes a new int[3]
				// holding those values.
				if (first is ArrayList a) first = a.ToArray(f.FieldType.GetElementType());
				else if (first != null && !(first is string) && !first.GetType().IsValueType && !(first is Delegate) && first.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
					first = Activator.CreateInstance(first.GetType(), true);
				f.SetValue(null, first);
			}
		}
	}

	// Runs one command line, then one second of game time (wait: that many seconds instead).
	public void Run(string command) {
		string line = command.Trim();
		// Blank lines and lines starting with "#" return before any game time runs.
		if (line.Length == 0 || line.StartsWith("#")) return;
		int space = line.IndexOf(' ');
		// The verb is the first word, lowercased; the arg is the rest of the line, trimmed. "Drag
		// Card > Pile" gives verb "drag" and arg "Card > Pile".
		string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		// This default second runs after every command that reaches the end; "wait 2.5" replaces
		// it with 2.5 seconds.
		float seconds = 1f;
		try {
			switch (verb) {
				case "tap": Tap(arg); break;
				case "drag": Drag(arg); break;
				// A failed scroll returns without running time. Tap and drag still run their
				// second even when no object was found.
				case "scroll": if (!Scroll(arg)) return; break;
				case "key":
					KeyCode key;
					// The same numeric check as --platform, so "key 13" is refused rather than
					// taken as a key code.
					if (!Enum.TryParse(arg, true, out key) || int.TryParse(arg, out _)) { Say("Unknown key: " + arg); return; }
					EngineLoop.KeyUp(key);
					break;
				case "wait":
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0) { Say("wait needs seconds, e.g. wait 2.5"); return; }
					break;
				case "orientation":
					if (arg == "landscape") UnityEngine.Screen.orientation = ScreenOrientation.LandscapeLeft;
					else if (arg == "portrait") UnityEngine.Screen.orientation = ScreenOrientation.Portrait;
					else { Say("orientation landscape|portrait"); return; }
					break;
				case "pause": EngineLoop.SendApplicationPause(true); break;
				case "resume": EngineLoop.SendApplicationPause(false); break;
				case "screen": Console.Out.Write(Screen()); break;
				// Quit returns before any game time runs.
				case "quit": Application.Quit(); return;
				default: Say("Unknown command: " + line + " (tap NAME, drag NAME > TARGET, scroll NAME VALUE, key KEY, wait SECONDS, orientation landscape|portrait, pause, resume, screen, quit)"); return;
			}
		} catch (Exception e) {
			// The exception is printed with its stack, and the command's time still runs
			// afterwards.
			Say("Error: " + e);
		}
		EngineLoop.RunSeconds(seconds);
	}

	static void Say(string text) {
		Console.Out.WriteLine(text);
	}

	// ---- taps and drags ----

	// A pointer click: the tk2dUIItem or IPointerClickHandler on the object or the nearest parent that has one.
	void Tap(string name) {
		// Find prefers objects that pass IsClickable but may return one that does not, which ends
		// in "takes no taps".
		GameObject go = Find(name, IsClickable);
		if (go == null) return;
		// Only the found object's own collider is checked, not its parents' colliders.
		if (ColliderOff(go)) { Say(name + " takes no taps now (its collider is off)"); return; }
		// Each level, from the object up through its parents, tries an enabled tk2dUIItem, then an
		// enabled toggle, then an EventSystem click handler. The first level that takes the click
		// ends the walk.
		for (Transform t = go.transform; t != null; t = t.parent) {
			tk2dUIItem item = t.GetComponent<tk2dUIItem>();
			if (item != null && item.isActiveAndEnabled) { item.SimulateClick(); return; }
			tk2dUIToggleControl toggle = t.GetComponent<tk2dUIToggleControl>();
			if (toggle != null && toggle.isActiveAndEnabled) { toggle.ButtonToggle(); return; }
			// ExecuteEvents.Execute returns true only when that object itself had a click handler.
			if (ExecuteEvents.Execute(t.gameObject, NewPointer(), ExecuteEvents.pointerClickHandler)) return;
		}
		Say(name + " takes no taps");
	}

	// begin-drag, drag (a few moves over frames), drop on TARGET, end-drag, as the EventSystem sends them.
	void Drag(string arg) {
		// The first '>' splits the source from the target. The source should have a begin-drag
		// handler, and the target a drop handler on an object other than the source.
		int gt = arg.IndexOf('>');
		if (gt < 0) { Say("drag NAME > TARGET"); return; }
		GameObject go = Find(arg.Substring(0, gt).Trim(), g => Handler<IBeginDragHandler>(g) != null);
		if (go == null) return;
		GameObject target = Find(arg.Substring(gt + 1).Trim(), g => Handler<IDropHandler>(g) != null && g != go);
		if (target == null) return;
		if (ColliderOff(go)) { Say(go.name + " takes no drags now (its collider is off)"); return; }

		PointerEventData data = NewPointer();
		data.pointerPress = go;
		// Drag events go to the nearest object with a drag handler, or to the begin-drag object
		// when there is none.
		data.pointerDrag = Handler<IDragHandler>(go) ?? Handler<IBeginDragHandler>(go);
		ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
		const int steps = 5;
		// The loop stops early if a handler clears pointerDrag. Each move covers a share of the
		// distance still left, converted from world units to pixels: with 100 units left, step 0
		// sends 100/5 = 20 units' worth. If the object follows, 80 units are left and step 1 sends
		// 80/4 = 20, and so on, with the last step covering whatever remains.
		for (int i = 0; i < steps && data.pointerDrag != null; i++) {
			Vector3 left = target.transform.position - data.pointerDrag.transform.position;
			data.delta = new Vector2(left.x, left.y) * (PixelsPerUnit() / (steps - i));
			ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
			// One frame runs after each move, so the game sees the pointer move across several
			// frames.
			EngineLoop.RunFrame();
		}
		GameObject drop = Handler<IDropHandler>(target);
		// The drop is sent only while the drag is still going, and end-drag follows it under the
		// same condition.
		if (data.pointerDrag != null && drop != null) ExecuteEvents.Execute(drop, data, ExecuteEvents.dropHandler);
		if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
	}

	// Sets a scroll area's Value (0 = start, 1 = end), as a swipe or its scrollbar does.
	bool Scroll(string arg) {
		// The last space separates the name from the value, so a name may contain spaces: "scroll
		// Options List 0.5" gives the name "Options List" and the value 0.5. The value is not
		// clamped here.
		int space = arg.LastIndexOf(' ');
		float value;
		if (space < 0 || !float.TryParse(arg.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { Say("scroll NAME VALUE (0 = start, 1 = end)"); return false; }
		GameObject go = Find(arg.Substring(0, space), g => g.GetComponent<tk2dUIScrollableArea>() != null);
		if (go == null) return false;
		tk2dUIScrollableArea area = go.GetComponent<tk2dUIScrollableArea>();
		// Find can return an object without a scroll area when no match fits, hence this check.
		if (area == null) { Say(go.name + " is no scroll area"); return false; }
		area.Value = value;
		return true;
	}

	static PointerEventData NewPointer() {
		// When Admin is missing, the event carries no EventSystem.
		return new PointerEventData(Globals.admin != null ? Globals.admin.eventSystem : null);
	}

	/// <summary>
	/// Screen pixels per world unit, as screen height over the camera's world height: 720 pixels
	/// over 360 units gives 2. Without a camera, or with a zero height, it falls back to 1.
	/// </summary>
	static float PixelsPerUnit() {
		tk2dCamera cam = tk2dCamera.Instance;
		float h = cam != null ? Mathf.Abs(cam.ScreenExtents.height) : 0f;
		return h > 0f ? UnityEngine.Screen.height / h : 1f;
	}

	/// <summary>
	/// Uses the same walk and component kinds as Tap, so Find's preference matches what Tap can
	/// click.
	/// </summary>
	static bool IsClickable(GameObject g) {
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.GetComponent<tk2dUIItem>() != null || t.GetComponent<tk2dUIToggleControl>() != null || t.GetComponent<IPointerClickHandler>() != null) return true;
		return false;
	}

	// The object or nearest parent with an enabled handler of T (as ExecuteEvents.GetEventHandler finds it).
	static GameObject Handler<T>(GameObject g) where T : IEventSystemHandler {
		for (Transform t = g.transform; t != null; t = t.parent)
			foreach (T h in t.GetComponents<T>())
				if (!(h is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
		return null;
	}

	/// <summary>
	/// An object without a collider counts as taking input.
	/// </summary>
	static bool ColliderOff(GameObject g) {
		Collider c = g.GetComponent<Collider>();
		return c != null && !c.enabled;
	}

	/// <summary>
	/// Joins names from the root down with '/', for example
	/// "PanelMainOptions/ScrollableArea/Content".
	/// </summary>
	static string PathOf(GameObject g) {
		string path = g.name;
		for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	// The active object with that name or path (a path's end may be given); one that can take the command, on screen and in front first.
	GameObject Find(string name, Func<GameObject, bool> fits) {
		// Surrounding quotes are dropped, so names may be quoted.
		name = name.Trim().Trim('"');
		if (name.Length == 0) { Say("missing object name"); return null; }
		List<GameObject> found = EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy && ("/" + PathOf(g)).EndsWith("/" + name)).ToList();
		if (found.Count == 0) found = EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy && string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase)).ToList();
		if (found.Count == 0) { Say("Nothing named " + name + " is on screen"); return null; }
		return found.OrderByDescending(g => (fits(g) ? 2 : 0) + (OnScreen(g.transform.position) ? 1 : 0)).ThenBy(g => g.transform.position.z).ThenBy(g => PathOf(g).Length).First();
	}

	// ---- the text screen ----

	// A text's lines that are on screen ("...", lines joined by \n), null when none is; p moves to the first of them when the text
	// reaches past the screen's edge.
	static string ShownLines(tk2dTextMesh text, ref Vector3 p) {
		// Carriage returns are dropped, so rows split only on '\n'.
		string shown = text.text.Replace("\r", "");
		string[] rows = text.Lines(shown).ToArray();
		Bounds b = text.GetEstimatedMeshBoundsForString(shown);
		// Step is one row's height in world units and top is the world y of the text's upper edge.
		// A bounds height of 60 over 3 rows at scale 1 gives a step of 20; with top at 100, the
		// row middles tested are 90, 70 and 50.
		float scale = text.transform.lossyScale.y, step = b.size.y / rows.Length * scale, top = p.y + (b.center.y + b.extents.y) * scale;
		// A ref parameter cannot be used inside a lambda, hence the copy.
		Vector3 at = p;
		List<int> seen = Enumerable.Range(0, rows.Length).Where(i => OnScreen(new Vector3(at.x, top - (i + 0.5f) * step, at.z))).ToList();
		if (seen.Count == 0) return null;
		// For a partly visible text, only its visible rows are returned and p moves to the middle
		// of the first one, so Screen sorts the entry where it actually shows.
		if (seen.Count < rows.Length) {
			p.y = top - (seen[0] + 0.5f) * step;
			return "\"" + string.Join("\\n", seen.Select(i => rows[i])) + "\"";
		}
		return "\"" + shown.Replace("\n", "\\n") + "\"";
	}

	/// <summary>
	/// The camera's world extents around its position, plus a one-unit margin: extents of 1280 by
	/// 720 centred at 0,0 accept |x| up to 641 and |y| up to 361. Without a tk2dCamera, everything
	/// counts as on screen.
	/// </summary>
	static bool OnScreen(Vector3 p) {
		tk2dCamera cam = tk2dCamera.Instance;
		if (cam == null) return true;
		Rect r = cam.ScreenExtents;
		Vector3 c = cam.transform.position;
		return Mathf.Abs(p.x - c.x) <= Mathf.Abs(r.width) / 2f + 1f && Mathf.Abs(p.y - c.y) <= Mathf.Abs(r.height) / 2f + 1f;
	}

	// One line for each active object that shows something on screen, top to bottom and left to right:
	// position, path, the text of its tk2dTextMesh ("...", only its lines on screen) or the name of its sprite ([...]), its colour when not white
	// and its alpha when not 1. The first line: the screen's size, "fullscreen" when it is, and its orientation.
	public string Screen() {
		var lines = new List<KeyValuePair<Vector3, string>>();
		foreach (GameObject g in EngineLoop.AllGameObjects()) {
			if (!g.activeInHierarchy) continue;
			Vector3 p = g.transform.position;
			Vector3 s = g.transform.lossyScale;
			if (s.x == 0f || s.y == 0f) continue;
			string shows = null;
			Color color = Color.white;
			tk2dTextMesh text = g.GetComponent<tk2dTextMesh>();
			tk2dBaseSprite sprite = g.GetComponent<tk2dBaseSprite>();
			if (text != null && text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) {
				shows = ShownLines(text, ref p);
				color = text.color;
			} else if (!OnScreen(p)) {
				continue;
			} else if (sprite != null && sprite.isActiveAndEnabled && sprite.CurrentSprite != null) {
				shows = "[" + sprite.CurrentSprite.name + "]";
				color = sprite.color;
			}
			if (shows == null || color.a <= 0f) continue;
			if (color.r < 1f || color.g < 1f || color.b < 1f) shows += string.Format(CultureInfo.InvariantCulture, " color {0:0.##},{1:0.##},{2:0.##}", color.r, color.g, color.b);
			if (color.a < 1f) shows += string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", color.a);
			// Positions are rounded to whole units and right-aligned in six columns.
			lines.Add(new KeyValuePair<Vector3, string>(p, string.Format(CultureInfo.InvariantCulture, "{0,6:0} {1,6:0}  {2}  {3}", p.x, p.y, PathOf(g), shows)));
		}
		StringBuilder sb = new StringBuilder();
		sb.AppendLine(string.Format("--- screen {0}x{1}{2} {3} ---", UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen ? " fullscreen" : "", UnityEngine.Screen.orientation));
		// Sorting on rounded values keeps objects that differ by a fraction of a unit on the same
		// row, ordered left to right.
		foreach (var l in lines.OrderByDescending(l => Math.Round(l.Key.y)).ThenBy(l => Math.Round(l.Key.x))) sb.AppendLine(l.Value);
		return sb.ToString();
	}
}
