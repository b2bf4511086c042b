// Stand-in for Unity: the frame loop that the host drives, destruction, coroutines and Instantiate's copier.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's handle on the stand-in: runs frames, registers scenes and assets.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		internal static bool building, inFrame;

		/// <summary>Raised each frame before Update; networking pumps its messages here.</summary>
		public static event Action BeforeUpdate;

		/// <summary>Exceptions thrown by scripts, logged and counted as Unity does, so a frame goes on.</summary>
		public static int exceptions;

		internal static void Register(GameObject g) { objects.Add(g); }

		/// <summary>The scene's root objects, prefabs left out.</summary>
		public static GameObject[] Roots() { return objects.Where(o => o.transform.parent == null && !o.destroyed && !o.isAsset).ToArray(); }

		internal static void Report(Exception e)
		{
			exceptions++;
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>Live components of type T on objects active in the hierarchy (Behaviours enabled), in creation order.</summary>
		public static IEnumerable<T> Active<T>() where T : Component
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (T c in g.Live.OfType<T>().ToArray())
					if (!(c is Behaviour b) || b.enabled) yield return c;
			}
		}

		/// <summary>Runs one frame of dt seconds, in Unity's order.</summary>
		public static void Frame(float dt)
		{
			inFrame = true;
			try
			{
				Time.Advance(dt);
				BeforeUpdate?.Invoke();
				// Objects made by a Start start too, before any Update, as Unity does.
				for (bool any = true; any; )
				{
					any = false;
					foreach (MonoBehaviour mb in Running().ToArray())
						if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
						{
							mb.started = any = true;
							Lifecycle.Call(mb, "Start");
						}
				}
				// FixedUpdate runs exactly once per frame here, whatever fixedDeltaTime is, unlike
				// Unity, which runs it zero or more times a frame in steps of fixedDeltaTime.
				Each("FixedUpdate");
				// Physics likewise takes one step of the frame's whole deltaTime, where Unity
				// steps it by fixedDeltaTime alongside each FixedUpdate.
				Physics.Simulate(Time.deltaTime);
				Each("Update");
				Coroutines.Step();
				Each("LateUpdate");
				FlushDestroy();
				Input.EndFrame();
			}
			finally { inFrame = false; }
			SceneManagement.SceneManager.LoadPending();
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.Where(b => b.isActiveAndEnabled && b.awoken);
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Running().Where(b => b.started).ToArray())
				if (mb.isActiveAndEnabled && !mb.destroyed) Lifecycle.Call(mb, message);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0 || obj is ScriptableObject) pendingDestroy.Add((obj, -1));
			else pendingDestroy.Add((obj, Time.time + t));
			if (!inFrame && t <= 0) FlushDestroy();
		}

		static void FlushDestroy()
		{
			var due = pendingDestroy.Where(p => p.at <= Time.time).ToList();
			pendingDestroy.RemoveAll(p => p.at <= Time.time);
			foreach (var p in due) DestroyNow(p.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = g.activeInHierarchy;
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				objects.Remove(g);
				g.destroyed = true;
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (active && mb.enabled && mb.awoken) Lifecycle.Call(mb, "OnDisable");
				if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
				Coroutines.StopAll(mb);
			}
			c.destroyed = true;
		}

		/// <summary>Builds a scene: objects made inside get their fields set before Awake and OnEnable run, as Unity loads them.</summary>
		internal static void Build(Action builder)
		{
			int first = objects.Count;
			building = true;
			try { builder(); }
			finally { building = false; }
			// Object by object in hierarchy order, Awake then OnEnable, as Unity loads a scene; an object that an
			// earlier script hid is not woken.
			foreach (GameObject root in objects.Skip(first).Where(g => g.transform.parent == null && !g.isAsset).ToArray())
				foreach (GameObject g in Lifecycle.Subtree(root).ToArray())
					if (g.activeInHierarchy)
						foreach (Component c in g.Live.ToArray()) Lifecycle.Wake(c);
		}

		/// <summary>A prefab asset: never in the scene, never updated, copied by Instantiate.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			var g = new GameObject(name, components);
			g.isAsset = true;
			g.keepOnLoad = true;
			return g;
		}

		internal static void UnloadScene()
		{
			foreach (GameObject g in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray()) DestroyNow(g);
			pendingDestroy.RemoveAll(p => p.obj.destroyed);
		}

		/// <summary>Clears every object, scene and setting: a fresh start (the host's tests use it).</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(g);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			Coroutines.all.Clear();
			BeforeUpdate = null;
			exceptions = 0;
			Time.Reset();
			Input.Reset();
			Resources.assets.Clear();
			AssetBundle.bundles.Clear();
			SceneManagement.SceneManager.Reset();
			Application.quitRequested = false;
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeAt = float.MinValue;
		internal int yieldFrame = -1;
		internal bool done;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			all.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in all.Where(c => c.owner == (object)owner)) co.done = true;
		}

		internal static void Step()
		{
			foreach (Coroutine co in all.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (Time.time < co.resumeAt || co.yieldFrame == Time.frameCount) continue;
				Advance(co);
			}
			all.RemoveAll(c => c.done);
		}

		// Runs the routine to its next yield and notes what it waits for.
		static void Advance(Coroutine co)
		{
			co.waitFor = null;
			co.resumeAt = float.MinValue;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				// What yields in a frame resumes in a later one.
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				else if (y is Coroutine other) co.waitFor = other;
				return;
			}
			co.done = true;
		}
	}

	/// <summary>Instantiate: copies an object's hierarchy; references into the original point into the copy.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldStays, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)CopyFields(so, (ScriptableObject)Activator.CreateInstance(so.GetType(), true), null);
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool wasBuilding = Engine.building;
			Engine.building = true;
			GameObject root;
			try
			{
				root = CopyHierarchy(source, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
				root.name = source.name + "(Clone)";
				if (parent != null) root.transform.SetParent(parent, worldStays);
				if (placed)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			}
			finally { Engine.building = wasBuilding; }
			Object result = original is GameObject ? root : (Object)map[original];
			Wake(result);
			return result;
		}

		static void Wake(Object copy)
		{
			if (Engine.building) return;
			GameObject root = copy as GameObject ?? ((Component)copy).gameObject;
			if (!root.activeInHierarchy) return;
			var all = Lifecycle.Subtree(root).ToList();
			foreach (GameObject g in all)
				foreach (Component c in g.Live.ToArray()) Lifecycle.EnsureAwake(c);
			foreach (GameObject g in all)
				foreach (Behaviour b in g.Live.OfType<Behaviour>().ToArray())
					if (b.enabled && !b.destroyed && g.activeInHierarchy) Lifecycle.Call(b, "OnEnable");
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, (Transform)Activator.CreateInstance(source.transform.GetType(), true));
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.Live)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				if (cc is MonoBehaviour mb) Engine.behaviours.Add(mb);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
				if (!child.gameObject.destroyed)
				{
					GameObject cc = CopyHierarchy(child.gameObject, map);
					cc.transform.SetParent(copy.transform, false);
				}
			return copy;
		}

		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		// Unity copies what it serializes: public and [SerializeField] fields of scripts, all state of its own components.
		static object CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Transform) && f.Name == "children") continue;
					if (f.FieldType == typeof(Transform) && f.DeclaringType == typeof(Transform)) continue;
					bool engineOwned = t.Assembly == engineAssembly;
					if (!engineOwned && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engineOwned && (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			return to;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || map == null) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : value;
			if (value is Array arr)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			// The stand-in's own serialized classes (such as a button's event) are copied with their references mapped.
			if (type.IsClass && type.Assembly == engineAssembly && !(value is Delegate))
				return CopyFields(value, Activator.CreateInstance(type, true), map);
			// Any other value, such as a Dictionary or an instance of a script's own plain class,
			// is shared by reference between original and copy. Unity instead gives a
			// [Serializable] class a separate copy, and leaves a field type it does not serialize,
			// such as a Dictionary, at the copy's own initial value.
			return value;
		}
	}
}
