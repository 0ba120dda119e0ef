// Stand-in for the Unity engine's player loop (not Unity's API; internal): object registry,
// activation and message order (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy),
// coroutines, Invoke, end-of-frame Destroy and Instantiate's copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> s_invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static bool buildingAsset;
		internal static bool suspendWake;
		internal static int frame;
		static float s_fixedTime;

		class InvokeCall { public MonoBehaviour mb; public string method; public float time; public float repeat; }

		/// <summary>Destroys every object (their OnDestroy runs) and forgets all queued work.</summary>
		internal static void Reset()
		{
			foreach (GameObject g in LiveObjects())
				if (g.transform.m_parent == null) DestroyNow(g);
			s_objects.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear();
			buildingAsset = suspendWake = false; frame = 0; s_fixedTime = 0;
		}

		internal static void Register(GameObject go) { if (!go.m_isAsset) s_objects.Add(go); }
		internal static List<GameObject> LiveObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }

		internal static void MakeRect(GameObject go)
		{
			Transform old = go.m_transform;
			if (old is RectTransform) return;
			var rt = new RectTransform { m_gameObject = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			rt.m_parent = old.m_parent;
			if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			foreach (Transform c in old.m_children) { c.m_parent = rt; rt.m_children.Add(c); }
			go.m_transform = rt;
			go.m_components[0] = rt;
		}

		#region messages
		internal static MethodInfo Find(Type type, string name, int args = 0)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return s_methods[key] = m;
		}

		/// <summary>Calls a message on a behaviour; an exception is logged, as Unity does, and the run goes on.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = arg == null ? Find(mb.GetType(), name) ?? Find(mb.GetType(), name, 1) : Find(mb.GetType(), name, 1);
			if (m == null) return false;
			object result = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			return true;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.m_awoken || mb.m_destroyed) return;
			mb.m_awoken = true;
			Call(mb, "Awake");
			if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void OnComponentAdded(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null && !suspendWake && !c.gameObject.m_isAsset && c.gameObject.activeInHierarchy) Awake(mb);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || !mb.gameObject.activeInHierarchy || mb.gameObject.m_isAsset || suspendWake) return;
			if (!mb.m_awoken) { Awake(mb); return; }
			Call(mb, mb.m_enabled ? "OnEnable" : "OnDisable");
		}

		internal static void OnActiveChanged(GameObject go, bool nowActive)
		{
			if (go.m_isAsset || suspendWake) return;
			foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
			{
				if (nowActive) { if (!mb.m_awoken) Awake(mb); else if (mb.m_enabled) Call(mb, "OnEnable"); }
				else
				{
					if (mb.m_awoken && mb.m_enabled) Call(mb, "OnDisable");
					StopCoroutines(mb, c => true);
				}
			}
			foreach (Transform c in go.transform.m_children.ToArray())
				if (c.gameObject.m_activeSelf) OnActiveChanged(c.gameObject, nowActive);
		}

		/// <summary>Wakes every active object of a finished scene build or copy, parents first.</summary>
		internal static void WakeTree(GameObject go)
		{
			if (!go.activeInHierarchy || go.m_destroyed) return;
			foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray()) Awake(mb);
			foreach (Transform c in go.transform.m_children.ToArray()) WakeTree(c.gameObject);
		}
		#endregion

		#region frame
		internal static void Frame()
		{
			frame++;
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour mb in all)
			{
				if (mb.m_started || !mb.m_awoken || !mb.isActiveAndEnabled || mb.m_destroyed) continue;
				mb.m_started = true;
				Call(mb, "Start");
			}
			// FixedUpdate: one call per fixed step of game time passed, deltaTime the fixed step inside.
			float frameDelta = Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && s_fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				s_fixedTime += Time.fixedDeltaTime;
				// Time.time stays at the frame's time during these calls, whereas in Unity
				// Time.time inside FixedUpdate gives the fixed-step time.
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Call(mb, "FixedUpdate");
			}
			Time.deltaTime = frameDelta;
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Call(mb, "Update");
			StepCoroutines(false);
			foreach (InvokeCall ic in s_invokes.ToArray())
			{
				if (ic.time > Time.time || !s_invokes.Contains(ic)) continue;
				if (ic.repeat < 0) s_invokes.Remove(ic); else ic.time += ic.repeat;
				if (!ic.mb.m_destroyed) Call(ic.mb, ic.method);
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Call(mb, "LateUpdate");
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Call(mb, "OnGUI");
			StepCoroutines(true);
			foreach (var d in s_destroyQueue.ToArray())
			{
				if (d.Value > Time.time) continue;
				s_destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			return s_objects.Where(g => !g.m_destroyed).SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToList();
		}
		#endregion

		#region destroy
		internal static void QueueDestroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				DestroyTree(go);
				return;
			}
			var c = obj as Component;
			if (c != null && !(c is Transform))
			{
				DestroyComponent(c);
				c.gameObject.m_components.Remove(c);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform c in go.transform.m_children.ToArray()) DestroyTree(c.gameObject);
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
			go.m_destroyed = true;
			s_objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken && !mb.m_destroyed)
			{
				if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
			}
			c.m_destroyed = true;
			if (mb != null) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
		}

		/// <summary>Destroys every root object of the scene, keeping those marked DontDestroyOnLoad.</summary>
		internal static void ClearScene()
		{
			foreach (GameObject g in LiveObjects())
				if (g.transform.m_parent == null && !g.m_dontDestroy && !g.m_destroyed) DestroyNow(g);
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			var c = new Coroutine { m_owner = mb, m_root = routine };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_coroutines.Where(x => x.m_owner == mb && which(x)).ToArray()) Finish(c);
		}

		static void Finish(Coroutine c) { c.m_done = true; s_coroutines.Remove(c); }

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				// A coroutine that has already run this frame waits for the next one. So one
				// started or resumed during Update that yields WaitForEndOfFrame resumes a frame
				// later than in Unity, where it resumes at the end of the same frame.
				if (c.m_done || c.m_lastFrame == frame) continue;
				if (c.m_owner.m_destroyed) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= c.m_resumeAt - 1e-4f;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void Advance(Coroutine c)
		{
			c.m_lastFrame = frame;
			while (c.m_stack.Count > 0)
			{
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (!more) { c.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.m_stack.Push((IEnumerator)y); continue; }
				c.m_wait = y;
				if (y is WaitForSeconds) c.m_resumeAt = Time.time + ((WaitForSeconds)y).m_seconds;
				if (Ready(c, false) && (y is Coroutine || y is CustomYieldInstruction) && !(y is WaitForEndOfFrame)) continue;
				return;
			}
			Finish(c);
		}
		#endregion

		#region invoke
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_invokes.Add(new InvokeCall { mb = mb, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
		}
		#endregion

		#region instantiate
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).gameObject;
				if (src.m_isAsset) Host.Trace("prefab instantiated: " + src.name);
				var map = new Dictionary<Object, Object>();
				bool wasSuspended = suspendWake, wasAsset = buildingAsset;
				suspendWake = true; buildingAsset = false;
				GameObject copy;
				try
				{
					copy = CloneTree(src, map);
					foreach (var pair in map.ToArray())
						if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
					copy.name = src.name + "(Clone)";
					if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
				}
				finally { suspendWake = wasSuspended; buildingAsset = wasAsset; }
				if (!suspendWake) WakeTree(copy);
				return map[original];
			}
			var asset = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, asset, new Dictionary<Object, Object>());
			asset.name = original.name + "(Clone)";
			return asset;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = go;
				go.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.m_parent = go.transform;
				go.transform.m_children.Add(cc.transform);
			}
			return go;
		}

		static readonly HashSet<string> s_skip = new HashSet<string> { "m_gameObject", "m_parent", "m_children", "m_awoken", "m_started", "m_destroyed", "m_components" };

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Object).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (s_skip.Contains(f.Name) || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					bool serialized = t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
					if (!serialized) continue;
					object v = f.GetValue(from);
					if (v is Events.UnityEventBase) v = ((Events.UnityEventBase)v).ClonePersistent(o => Remap(o, map));
					else v = Remap(v, map);
					f.SetValue(to, v);
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			var o = v as Object;
			if (!ReferenceEquals(o, null)) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			var arr = v as Array;
			if (arr != null)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) list.Add(Remap(e, map));
				return list;
			}
			// Objects of other classes, such as nested serializable classes, are shared with the
			// original here. Unity's Instantiate gives the copy its own deep copy of them.
			return v;
		}
		#endregion
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_resumeAt;
		internal int m_lastFrame = -1;
		internal bool m_done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return !m_predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// Progress is only 0 or 1 here, while Unity reports values in between as an operation
		/// runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
