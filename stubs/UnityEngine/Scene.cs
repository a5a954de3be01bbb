// Plain stand-in of the Unity engine (Unity is not rebuilt): the scene and its frame loop.
// Host is what a real host program does and Unity has no call for: it runs frames and lets a
// test or an example set input, screen, platform and the objects Resources hands out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Whether an error in a script's message stops the host; false logs it and goes on, as the engine does.</summary>
		public static bool throwErrors = true;
		/// <summary>Runs one frame of the given length in seconds (scaled by Time.timeScale).</summary>
		public static void RunFrame(float seconds = 1f / 30f) { Scene.RunFrame(seconds); }
		public static void RunFrames(int count, float seconds = 1f / 30f) { for (int i = 0; i < count; i++) Scene.RunFrame(seconds); }
		/// <summary>Runs frames until the condition holds; false when it never held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float seconds = 1f / 30f)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Scene.RunFrame(seconds); }
			return condition();
		}
		/// <summary>Empties the scene and resets time, input and settings, as a new start would.</summary>
		public static void Reset()
		{
			Scene.roots.Clear(); Scene.coroutines.Clear(); Scene.pendingDestroys.Clear();
			Resources.registered.Clear();
			Time.Reset(); Input.Reset();
			Application.Reset();
			Debug.isDebugBuild = false;
			Screen.width = 1280; Screen.height = 720;
			Physics.linecast = null;
			AndroidActivity.current.Reset();
		}
		/// <summary>Makes a GameObject that is an engine asset (a prefab): it sits in no scene.</summary>
		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }
		/// <summary>Registers what Resources.Load hands out for a path (a prefab or other engine asset).</summary>
		public static void RegisterResource(string path, Object asset)
		{
			if (asset is GameObject go && !go.isAsset) Scene.MakeAsset(go);
			Resources.registered[path] = asset;
		}
		public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
		public static void Quit() { Scene.Broadcast("OnApplicationQuit", null); PlayerPrefs.Save(); AndroidActivity.Stopped(); }
		public static void Pause(bool paused) { Scene.Broadcast("OnApplicationPause", paused); if (paused) { PlayerPrefs.Save(); AndroidActivity.Stopped(); } }
	}

	internal static class Scene
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (GameObject g in Subtree(c.gameObject)) yield return g;
		}
		internal static List<GameObject> AllObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject r in roots.ToArray()) list.AddRange(Subtree(r));
			return list;
		}
		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject g in AllObjects())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb) yield return mb;
		}
		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		internal static bool TypeIs(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true;
			return false;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
			methods[(type, name)] = m;
			return m;
		}
		internal static object Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e)
			{
				if (Host.throwErrors) ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				Debug.LogError(e.InnerException);
				return null;
			}
		}
		internal static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours().ToArray()) if (Live(mb)) Call(mb, name, arg);
		}

		internal static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable", null);
		}
		internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (var pair in before)
			{
				GameObject g = pair.Key;
				bool now = g.activeInHierarchy;
				if (now == pair.Value) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (now)
					{
						if (!mb.awoken) Awaken(mb);
						else if (mb.enabled) Call(mb, "OnEnable", null);
					}
					else if (mb.awoken)
					{
						foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
						if (mb.enabled) Call(mb, "OnDisable", null);
					}
				}
			}
		}
		internal static void MakeAsset(GameObject go)
		{
			var before = go.Snapshot();
			go.transform.parent = null;
			roots.Remove(go);
			foreach (GameObject g in Subtree(go)) g.isAsset = true;
			ApplyActivation(before);
		}

		internal static void RunFrame(float seconds)
		{
			Time.Advance(seconds);
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start", null); }
			// FixedUpdate runs exactly once per frame here, unlike Unity, which runs it on a fixed
			// timestep and so may call it zero or several times in one frame.
			foreach (MonoBehaviour mb in Behaviours().ToArray()) if (Live(mb) && mb.started) Call(mb, "FixedUpdate", null);
			foreach (MonoBehaviour mb in Behaviours().ToArray()) if (Live(mb) && mb.started) Call(mb, "Update", null);
			RunInvokes();
			ResumeCoroutines(false);
			foreach (MonoBehaviour mb in Behaviours().ToArray()) if (Live(mb) && mb.started) Call(mb, "LateUpdate", null);
			ResumeCoroutines(true);
			EndOfFrame();
			Input.EndFrame();
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Behaviours().ToArray())
			{
				if (!mb.gameObject.activeInHierarchy || mb.destroyed) continue;
				foreach (MonoBehaviour.Invocation inv in mb.invokes.ToArray())
				{
					if (inv.time > Time.time || !mb.invokes.Contains(inv)) continue;
					if (inv.rate < 0f) mb.invokes.Remove(inv); else inv.time += Mathf.Max(inv.rate, 0.0001f);
					Call(mb, inv.method, null);
				}
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				object w = co.waiting;
				bool ready;
				// A WaitForFixedUpdate falls through to the last branch and resumes after Update
				// in this stub, unlike Unity, which resumes it right after FixedUpdate.
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is AsyncOperation op) ready = op.isDone;
				else if (w is Coroutine inner) ready = inner.done;
				else ready = true;
				if (ready) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				if (co.owner.destroyed) { co.done = true; return; }
				IEnumerator e = co.stack.Peek();
				bool more;
				// An exception in a coroutine is rethrown to the caller here even when
				// Host.throwErrors is false, unlike Unity, which logs it and ends only that
				// coroutine.
				try { more = e.MoveNext(); }
				catch { co.done = true; throw; }
				if (!more) { co.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waiting = y;
				return;
			}
			co.done = true;
		}

		static void EndOfFrame()
		{
			foreach (var pair in pendingDestroys.ToArray())
			{
				if (pair.Value > Time.time) continue;
				pendingDestroys.Remove(pair);
				DestroyNow(pair.Key);
			}
			if (Application.pendingLevel != null)
			{
				string level = Application.pendingLevel;
				Application.pendingLevel = null;
				foreach (GameObject r in roots.ToArray()) if (!r.keepOnLoad) DestroyNow(r);
				Application.loadedLevelName = level;
				if (Application.pendingOperation != null) Application.pendingOperation.isDone = true;
				Application.pendingOperation = null;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				var list = Subtree(go).ToList();
				foreach (GameObject g in list)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && mb.enabled && g.activeInHierarchy) Call(mb, "OnDisable", null);
				foreach (GameObject g in list)
					foreach (Component c in g.components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
						c.destroyed = true;
					}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
				foreach (GameObject g in list) g.destroyed = true;
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
					Call(mb, "OnDestroy", null);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		// Instantiate: deep-clones a hierarchy, copying serialized fields and pointing references
		// inside the copied hierarchy at their copies, as the engine does.
		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			GameObject clone = CopyTree(src, null, map);
			clone.name = src.name + "(Clone)";
			clone.transform.localPosition = src.transform.position;
			clone.transform.localRotation = src.transform.rotation;
			clone.transform.localScale = src.transform.lossyScale;
			foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			roots.Add(clone);
			foreach (GameObject g in Subtree(clone))
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) Awaken(c);
			return original is GameObject ? clone : (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
			g.SetActive(src.activeSelf);
			map[src] = g;
			map[src.transform] = g.transform;
			if (parent != null) { parent.children.Add(g.transform); SetParentField(g.transform, parent); }
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = g;
				if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuiet(b.enabled);
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, g.transform, map);
			g.isAsset = false;
			return g;
		}
		static readonly FieldInfo parentField = typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic);
		static void SetParentField(Transform t, Transform p) { parentField.SetValue(t, p); }

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					// In this stub, any public or SerializeField field is copied whatever its
					// type, unlike Unity, which skips types it cannot serialize, such as
					// dictionaries, and resets them on the clone.
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Object).Assembly;
					if (!serialized || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			// A reference to a plain class object is kept as the same reference here, so the clone
			// shares it, unlike Unity, which copies Serializable class fields by value.
			if (value is Object o) return map.TryGetValue(o, out object m) ? m : value;
			// Serialized arrays and lists are copied, as the engine does; Object entries are remapped.
			if (value is Array arr)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object x in list) copy.Add(Remap(x, map));
				return copy;
			}
			return value;
		}
	}
}
