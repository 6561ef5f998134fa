// Stand-in for the game engine's UnityEngine API (see stubs/README.md): objects, game objects, components, cloning, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns. A destroyed object compares equal to null.</summary>
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objName = string.Empty;
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() => id;
		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => id;
		internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		/// <summary>Clones a game object with its children and components (or a component's whole object, or an asset).</summary>
		public static Object Instantiate(Object original)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (original is GameObject go) return Cloner.Clone(go, map);
			if (original is Component c) { Cloner.Clone(c.gameObject, map); return (Object)map[c]; }
			var a = original.CloneAsset();
			a.name = original.name + "(Clone)";
			return a;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		/// <summary>Destroys at the end of the current frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Engine.pendingDestroy.Add((obj, Time.timeD + t)); }
		internal virtual void DestroyNow() { destroyed = true; }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static int suppress;
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, asset;
		readonly Transform tr;
		/// <summary>
		/// Any int is accepted here. Unity only allows a layer from 0 to 31 and reports an error
		/// for other values.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be assigned here. Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			all.Add(this);
		}
		public Transform transform => tr;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && !destroyed && (tr.parentT == null ? !asset : tr.parentT.go.activeInHierarchy);
		internal bool InScene => !tr.root.go.asset;

		public void SetActive(bool value)
		{
			if (self == value) return;
			var snap = Snapshot(this);
			self = value;
			Apply(snap);
		}

		internal static List<(GameObject go, bool was)> Snapshot(GameObject root)
		{
			var l = new List<(GameObject, bool)>();
			void Walk(Transform t) { l.Add((t.go, t.go.activeInHierarchy)); foreach (var c in t.children) Walk(c); }
			Walk(root.tr);
			return l;
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to objects whose activeInHierarchy changed since the snapshot.</summary>
		internal static void Apply(List<(GameObject go, bool was)> snap)
		{
			if (suppress > 0) return;
			foreach (var (go, was) in snap)
			{
				bool now = go.activeInHierarchy;
				if (now == was || go.destroyed) continue;
				foreach (var c in go.comps.ToArray())
				{
					if (!(c is Behaviour b) || b.destroyed) continue;
					if (now) b.Activate();
					else if (b.awoken && b.enabledF) b.Disabled();
				}
			}
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { rc.m_Type0, rc.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is Behaviour b && activeInHierarchy && suppress == 0) b.Activate();
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) { foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { foreach (var c in comps) if (!c.destroyed && c is T t) return t; return default(T); }

		/// <summary>Calls the named method (no parameter, or one taking value) on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// If no script has the method, nothing happens here. Unity's default SendMessage
			// option, RequireReceiver, logs an error in that case.
			foreach (var c in comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) MonoBehaviour.Call(mb, methodName, value);
		}

		/// <summary>Name, or a path "a/b/c" from a root object; only active objects are found.</summary>
		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (var g in all.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy || g.name != first || (slash >= 0 && g.tr.parentT != null)) continue;
				var t = slash < 0 ? g.tr : g.tr.Find(name.Substring(slash + 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			var snap = Snapshot(this);
			foreach (var (go, was) in snap)
				foreach (var c in go.comps.ToArray()) if (c is Behaviour b) b.Destroyed(was);
			foreach (var (go, _) in snap)
			{
				foreach (var c in go.comps) c.destroyed = true;
				go.destroyed = true;
				all.Remove(go);
			}
			tr.parentT?.children.Remove(tr);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() => go.GetComponent<T>();
		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + go.name + "'."); return; }
			if (this is Behaviour b) b.Destroyed(go.activeInHierarchy);
			destroyed = true;
			go.comps.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledF = true, awoken;
		public bool enabled
		{
			get { return enabledF; }
			set
			{
				if (enabledF == value) return;
				enabledF = value;
				if (!awoken || !go.activeInHierarchy || destroyed) return;
				if (value) Enabled(); else Disabled();
			}
		}
		public bool isActiveAndEnabled => enabledF && !destroyed && go.activeInHierarchy;
		internal void Activate()
		{
			bool first = !awoken;
			awoken = true;
			if (first) Awoken();
			if (enabledF && !destroyed && go.activeInHierarchy) Enabled();
		}
		internal virtual void Awoken() { }
		internal virtual void Enabled() { }
		internal virtual void Disabled() { }
		internal virtual void Destroyed(bool wasActive) { }
	}

	/// <summary>Copies a hierarchy the way the engine does: serialized fields of scripts (public or [SerializeField]),
	/// all fields of the engine's own components; references into the copied hierarchy point at the copies.</summary>
	static class Cloner
	{
		internal static GameObject Clone(GameObject src, Dictionary<object, object> map)
		{
			var pairs = new List<(Component, Component)>();
			GameObject root;
			GameObject.suppress++;
			try
			{
				root = Copy(src, map, pairs);
				foreach (var (s, d) in pairs) Fill(s, d, map);
			}
			finally { GameObject.suppress--; }
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			var snap = GameObject.Snapshot(root);
			for (int i = 0; i < snap.Count; i++) snap[i] = (snap[i].go, false);
			GameObject.Apply(snap);
			return root;
		}

		static GameObject Copy(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, self = src.self };
			map[src] = g;
			map[src.transform] = g.transform;
			var st = src.transform;
			g.transform.localPosition = st.localPosition; g.transform.localRotation = st.localRotation; g.transform.localScale = st.localScale;
			foreach (var c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.go = g;
				g.comps.Add(d);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (var ch in st.children)
			{
				var cg = Copy(ch.go, map, pairs);
				cg.transform.parentT = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		static void Fill(Component s, Component d, Dictionary<object, object> map)
		{
			if (s is Behaviour sb) ((Behaviour)d).enabledF = sb.enabledF;
			CopyFields(s, d, s.GetType(), map, 0);
		}

		static readonly object Skip = new object();
		static readonly Assembly engineAsm = typeof(Object).Assembly;

		static void CopyFields(object s, object d, Type type, Dictionary<object, object> map, int depth)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool all = t.Assembly == engineAsm;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!all && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					var v = Value(f.GetValue(s), all, map, depth);
					if (v != Skip) f.SetValue(d, v);
				}
			}
		}

		static object Value(object v, bool all, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v is ValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (depth > 7 || v is Delegate) return all ? v : Skip;
			var t = v.GetType();
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = Value(a.GetValue(i), all, map, depth + 1); n.SetValue(e == Skip ? null : e, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) { var x = Value(e, all, map, depth + 1); n.Add(x == Skip ? null : x); }
				return n;
			}
			bool user = !all && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly;
			if (!(all && t.Assembly == engineAsm) && !user) return all ? v : Skip;
			var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, t, map, depth + 1);
			return c;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The menu name is discarded. In Unity it only places the script in the editor's Add Component
	/// menu, so it has no runtime effect there either.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Only two required types can be given. Unity's attribute also has a three-type
		/// constructor and an m_Type2 field.
		/// </summary>
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
	}
}
