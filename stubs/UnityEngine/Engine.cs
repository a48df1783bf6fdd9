// Stand-in for the Unity engine (UnityEngine): the world, the frame loop, script messages, Invoke, coroutines, Destroy, Instantiate and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Timer { internal MonoBehaviour owner; internal string method; internal float at; }

		// Scene objects and their components in creation order; registered assets are in neither list.
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Timer> timers = new List<Timer>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string pendingLevel;
		// While above zero (a level builder or an Instantiate runs), Awake/OnEnable/OnDisable wait.
		internal static int defer;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Calls a script's method by name, private ones too; an exception is logged and play goes on, as in Unity.
		internal static object Call(Component c, string name, params object[] args)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length == args.Length) { m = mi; break; }
				methods[(type, name)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogError(type.Name + "." + name + ": " + e.InnerException); return null; }
		}

		// Brings one script's messages in line with its state: Awake once its object is active,
		// OnEnable when it becomes enabled and active, OnDisable when it stops being so.
		internal static void Sync(Component c)
		{
			if (defer > 0 || !(c is MonoBehaviour b) || b.destroyed || !b.go.scene) return;
			if (!b.awoken && b.go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
			bool active = b.go.activeInHierarchy, on = active && b.enabled && !b.destroyed;
			if (on && !b.live) { b.live = true; Call(b, "OnEnable"); }
			else if (!on && b.live)
			{
				b.live = false;
				if (!active) routines.RemoveAll(r => ReferenceEquals(r.owner, b));
				Call(b, "OnDisable");
			}
		}

		internal static void SyncTree(GameObject g)
		{
			if (defer > 0) return;
			foreach (Component c in g.comps.ToArray()) Sync(c);
			foreach (Transform t in g.tr.children.ToArray()) SyncTree(t.go);
		}

		internal static void Defer(Action build)
		{
			defer++;
			try { build(); }
			finally { defer--; }
			if (defer == 0) for (int i = 0; i < comps.Count; i++) Sync(comps[i]);
		}

		internal static Object Instantiate(Object original)
		{
			Object copy = original is GameObject ? null : original.Clone();
			if (original is GameObject g)
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				Defer(() =>
				{
					copy = CloneTree(g, null, map);
					foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) Remap(c, map);
				});
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject n = (GameObject)g.Clone();
			n.comps = new List<Component>();
			n.scene = true;
			n.keep = false;
			objects.Add(n);
			map[g] = n;
			foreach (Component c in g.comps)
			{
				Component k = (Component)c.Clone();
				if (k is MonoBehaviour b) b.awoken = b.live = b.started = false;
				map[c] = k;
				n.Attach(k);
			}
			n.tr = (Transform)map[g.tr];
			n.tr.par = parent;
			n.tr.children = new List<Transform>();
			if (parent is not null) parent.children.Add(n.tr);
			foreach (Transform t in g.tr.children) CloneTree(t.go, n.tr, map);
			return n;
		}

		// References into the cloned tree are pointed at the clones.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
					else if (v is Object[] a)
					{
						a = (Object[])a.Clone();
						for (int i = 0; i < a.Length; i++) if (a[i] is not null && map.TryGetValue(a[i], out n)) a[i] = n;
						f.SetValue(c, a);
					}
				}
		}

		internal static void Destroy(Object o)
		{
			if (o is not null && !o.destroyed && !doomed.Contains(o)) doomed.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				Disable(g);
				Kill(g);
				if (g.tr.par is not null) g.tr.par.children.Remove(g.tr);
				objects.RemoveAll(x => x.destroyed);
				comps.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
				c.destroyed = true;
				c.go.comps.Remove(c);
				comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Disable(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
			foreach (Transform t in g.tr.children.ToArray()) Disable(t.go);
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
			foreach (Transform t in g.tr.children) Kill(t.go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Coroutine r = new Coroutine { owner = owner, body = body };
			routines.Add(r);
			Resume(r);
			return r;
		}

		static void Resume(Coroutine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Debug.LogError(r.owner.GetType().Name + " coroutine: " + e); more = false; }
			if (!more) { r.done = true; routines.Remove(r); return; }
			r.wait = r.body.Current;
			r.frame = Time.frameCount;
			if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
		}

		// Every wait lasts at least until the next frame: seconds of scaled time, another coroutine's end, or one frame.
		static bool Ready(Coroutine r)
		{
			if (r.frame >= Time.frameCount) return false;
			if (r.wait is WaitForSeconds) return Time.time >= r.until;
			if (r.wait is Coroutine c) return c.done;
			return !(r.wait is WaitForEndOfFrame);
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine r in routines.ToArray())
			{
				if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { routines.Remove(r); continue; }
				if (routines.Contains(r) && (endOfFrame ? r.wait is WaitForEndOfFrame : Ready(r))) Resume(r);
			}
		}

		static void Send(string message)
		{
			foreach (Component c in comps.ToArray()) if (c is MonoBehaviour b && b.live && b.started) Call(b, message);
		}

		internal static void Frame(float dt)
		{
			EndOfFrame();
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Time.frameCount++;
			Input.down = Input.pressed;
			Input.pressed = new HashSet<KeyCode>();
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour b && b.live && !b.started)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
				}
			Send("Update");
			foreach (Timer t in timers.ToArray())
				if (t.at <= Time.time && timers.Remove(t) && !t.owner.destroyed) Call(t.owner, t.method);
			RunRoutines(false);
			Send("LateUpdate");
			GUI.labels.Clear();
			Send("OnGUI");
			RunRoutines(true);
			EndOfFrame();
			Input.down.Clear();
		}

		// Pending destroys, then a pending level load. Also run before a frame, for what a host call
		// (a tap between frames) asked for: in Unity that call would have come inside the last frame.
		static void EndOfFrame()
		{
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				LoadLevel(name, true);
			}
		}

		// Every root not kept by DontDestroyOnLoad goes, the builder runs, then OnLevelWasLoaded(index).
		internal static void LoadLevel(string name, bool notify)
		{
			int index = levels.FindIndex(l => l.Key == name);
			if (index < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.tr.par is null && !g.keep) DestroyNow(g);
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			Defer(levels[index].Value);
			if (notify) SendAwake("OnLevelWasLoaded", index);
		}

		// To every script that has woken and is on an active object, enabled or not.
		internal static void SendAwake(string message, params object[] args)
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour b && b.awoken && !b.destroyed && b.go.activeInHierarchy) Call(b, message, args);
		}
	}
}
