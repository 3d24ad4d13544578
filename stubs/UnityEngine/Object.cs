// Stand-in for UnityEngine.Object, Component and Behaviour (Unity engine): names, Unity's "== null" for destroyed objects,
// Instantiate cloning a hierarchy (serialized fields copied, links inside it pointed at the clones), Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;
		public virtual string name { get => objName; set => objName = value; }

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) { if (obj) EngineLoop.destroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (obj) EngineLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g) g.transform.root.gameObject.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, true, position, rotation);

		static Object Clone(Object original, bool pose, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			// Instantiating an Object that is neither a GameObject nor a Component, such as a
			// TextAsset, throws InvalidCastException in this stub, while Unity clones it as a
			// standalone object (a ScriptableObject, for example).
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject dst = CloneTree(src, null, map);
			dst.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, c.GetType());
			if (pose) { dst.transform.position = position; dst.transform.rotation = rotation; }
			EngineLoop.Activate(dst);
			return map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.name) { active = s.active };
			map[s] = d;
			Transform st = s.transform, dt = d.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			if (parent != null) { dt.parentT = parent; parent.children.Add(dt); }
			foreach (var c in s.components)
				if (!(c is Transform)) map[c] = d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var ch in st.children) CloneTree(ch.gameObject, dt, map);
			return d;
		}

		// Unity copies serialized fields (public or [SerializeField], of serializable types); stand-ins in this assembly keep all such fields
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type t, int depth = 0)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool stub = t.Assembly == typeof(Object).Assembly;
					if (f.IsDefined(typeof(NonSerializedAttribute)) || !Serializable(f.FieldType) || (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			if (src is Behaviour b) ((Behaviour)dst).enabledValue = b.enabledValue;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// A jagged array such as int[][] or a List<List<int>> counts as serializable here and
			// is copied, while Unity serializes no nested container types and leaves such fields
			// at their defaults in the clone.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case string _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return na;
			}
			Type t = v.GetType();
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in l) nl.Add(CopyValue(e, map, depth));
				return nl;
			}
			// A struct value is returned as it is in this stub, so an array, list or class field
			// inside a serializable struct is shared between original and clone, while Unity
			// serializes the struct's fields and gives the clone its own copies.
			if (t.IsValueType || depth > 7 || !Serializable(t)) return v;
			object copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, map, t, depth + 1);
			return copy;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);

		// engine hooks: becoming active+enabled, inactive/disabled, destroyed
		internal virtual void Wake() { }
		internal virtual void Sleep(bool deactivated) { }
		internal virtual void Kill() { }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled
		{
			get => enabledValue;
			set { if (enabledValue == value) return; enabledValue = value; if (value) Wake(); else Sleep(false); }
		}
		public bool isActiveAndEnabled => enabledValue && go.activeInHierarchy;
	}
}
