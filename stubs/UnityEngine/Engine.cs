// Stand-in for the engine's run-time (UnityEngine): the frame loop, the messages it sends, coroutines,
// invokes, scene loading and destruction. Engine.Step() advances one frame; the start program and the
// tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingFor;
		internal double resumeAt;
		internal int resumeFrame;
		internal bool done;
	}

	public static class Engine
	{
		/// <summary>
		/// Every Step advances by this fixed amount, so Time.deltaTime is always this value times
		/// Time.timeScale. Unity instead measures how long each real frame took.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<Behaviour> behaviours = new List<Behaviour>();
		static List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
		static List<Action> later = new List<Action>();
		internal static double time;
		internal static int frame;

		/// <summary>Every error and exception logged while running, for the tests to read.</summary>
		public static List<string> Errors = new List<string>();
		/// <summary>Every plain message logged while running.</summary>
		public static List<string> Logs = new List<string>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
			internal Invocation(MonoBehaviour owner, string method, float delay, float rate)
			{
				this.owner = owner; this.method = method; this.rate = rate; due = time + delay;
			}
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			return roots.ToList().Where(r => !r.destroyed).SelectMany(r => r.transform.Subtree()).Select(t => t.gameObject);
		}

		/// <summary>Destroys everything and clears what the engine keeps, as on a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject g in AllObjects().ToList())
				foreach (Transform t in g.transform.Subtree()) { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; }
			roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); behaviours.Clear(); loads.Clear(); later.Clear();
			Errors.Clear(); Logs.Clear();
			time = 0; frame = 0; QuitRequested = false;
			Time.deltaTime = 0; Time.unscaledDeltaTime = 0; Time.timeScale = 1;
			Input.Clear();
			Resources.Clear();
			Physics2D.Clear();
			Social.Active = null;
			Application.loadedLevelName = string.Empty;
		}

		/// <summary>Runs an action at the start of the next frame.</summary>
		internal static void Later(Action a) { later.Add(a); }

		// ---------------------------------------------------------------- activation

		internal static void ActivationChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			if (now) { Wake(go); return; }
			foreach (Transform t in go.transform.Subtree().ToList())
			{
				foreach (Component c in t.gameObject.components.ToList()) Deactivate(c);
				StopCoroutines(co => co.owner.gameObject == t.gameObject);
			}
		}

		/// <summary>Wakes a component whose object is active: Awake once, then OnEnable.</summary>
		internal static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!behaviours.Contains(b)) behaviours.Add(b);
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake");
			}
			if (b.enabled && !b.onEnableCalled && c.gameObject.activeInHierarchy && !c.destroyed)
			{
				b.onEnableCalled = true;
				Messages.Call(b, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Messages.Call(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.enabled) Activate(b);
			else Deactivate(b);
		}

		/// <summary>Wakes every active part of a tree: a new one once it is complete, or one that has
		/// just become active.</summary>
		internal static void Wake(GameObject root)
		{
			foreach (Transform t in root.transform.Subtree().ToList())
				foreach (Component c in t.gameObject.components.ToList())
					Activate(c);
		}

		// ---------------------------------------------------------------- frames

		/// <summary>Advances one frame: loads, Start, FixedUpdate, physics, Update, coroutines and
		/// invokes, end of frame, destroys.</summary>
		public static void Step()
		{
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			time += Time.deltaTime;
			frame++;
			Input.BeginFrame();
			foreach (Action a in Take(later)) Safe(a);
			// Every queued load is built and marked done at the start of the next Step. Unity may
			// spread an asynchronous load over several frames.
			foreach (var load in Take(loads)) { Application.BuildScene(load.Key); load.Value.isDone = true; }
			for (int pass = 0; pass < 10; pass++)
			{
				List<Behaviour> pending = behaviours.Where(b => !b.started && !b.destroyed && b.isActiveAndEnabled).ToList();
				if (pending.Count == 0) break;
				foreach (Behaviour b in pending)
				{
					if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
					b.started = true;
					object r = Messages.Call(b, "Start");
					if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, null);
				}
			}
			// FixedUpdate runs exactly once per Step here, with the same delta as Update. Unity
			// runs it zero or more times per frame on its own fixed timestep.
			Broadcast("FixedUpdate");
			Physics2D.Simulate(Time.deltaTime);
			Broadcast("Update");
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && Due(c)) Advance(c);
			foreach (Invocation i in invokes.ToList())
			{
				if (i.due > time + 1e-6 || !invokes.Contains(i)) continue;
				if (i.rate < 0) invokes.Remove(i);
				else i.due += i.rate;
				if (!i.owner.destroyed) Safe(() => Messages.Find(i.owner.GetType(), i.method).Invoke(i.owner, null));
			}
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && c.waitingFor is WaitForEndOfFrame) Advance(c);
			coroutines.RemoveAll(c => c.done);
			foreach (Object o in Take(destroyQueue)) DestroyNow(o);
			Input.EndFrame();
		}

		/// <summary>Advances whole frames for the given seconds of game time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		static List<T> Take<T>(List<T> list) { List<T> r = list.ToList(); list.Clear(); return r; }

		static void Broadcast(string message)
		{
			foreach (Behaviour b in behaviours.ToList())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Call(b, message);
		}

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && which(c)) c.done = true;
		}

		static bool Due(Coroutine c)
		{
			object w = c.waitingFor;
			if (w is WaitForSeconds) return time + 1e-6 >= c.resumeAt;
			if (w is WaitForEndOfFrame) return false;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return frame >= c.resumeFrame;
		}

		static void Advance(Coroutine c)
		{
			bool more = false;
			Safe(() => more = c.routine.MoveNext());
			if (!more || c.done) { c.done = true; return; }
			object w = c.routine.Current;
			if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w, null) ?? (object)new object();
			c.waitingFor = w;
			if (w is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)w).seconds;
			c.resumeFrame = frame + 1;
		}

		// ---------------------------------------------------------------- scenes and destruction

		internal static void QueueLoad(string scene, AsyncOperation op) { loads.Add(new KeyValuePair<string, AsyncOperation>(scene, op)); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = o as Component;
				if (c == null) { o.destroyed = true; return; }
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Deactivate(c);
				if (c is Behaviour && ((Behaviour)c).awoken) Messages.Call((Behaviour)c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				Forget(c);
				return;
			}
			List<Transform> tree = go.transform.Subtree().ToList();
			bool was = go.activeInHierarchy;
			foreach (Transform t in tree)
				foreach (Component c in t.gameObject.components.ToList())
				{
					if (was) Deactivate(c);
					if (c is Behaviour && ((Behaviour)c).awoken) Messages.Call((Behaviour)c, "OnDestroy");
				}
			foreach (Transform t in tree)
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components) { c.destroyed = true; Forget(c); }
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			roots.Remove(go);
		}

		static void Forget(Component c)
		{
			if (c is Behaviour) behaviours.Remove((Behaviour)c);
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
		}

		/// <summary>Destroys every root that DontDestroyOnLoad did not keep.</summary>
		internal static void UnloadScene()
		{
			foreach (GameObject g in roots.ToList())
				if (!g.keep) DestroyNow(g);
		}
	}

	/// <summary>Finds and calls the engine's messages by name on a class or its base classes, whatever
	/// their access; the most derived one wins.</summary>
	internal static class Messages
	{
		static Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (cache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(Flags).Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			cache[key] = m;
			return m;
		}

		internal static object Call(Behaviour b, string name, params object[] args)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return null;
			object result = null;
			Engine.Safe(() => result = m.Invoke(b, Arguments(m, args)));
			return result;
		}

		/// <summary>Fills the parameters a method takes from the given arguments, converting numbers and
		/// leaving optional ones at their defaults.</summary>
		static object[] Arguments(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] r = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i < args.Length && args[i] != null)
					r[i] = ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
				else r[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
			}
			return r;
		}

		/// <summary>Calls the method on every script of the object; false when none has it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			// Scripts get the message whether or not their object is active. Unity does not send
			// messages to inactive objects.
			bool found = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Find(b.GetType(), name);
				if (m == null) continue;
				found = true;
				Engine.Safe(() => m.Invoke(b, Arguments(m, value == null ? new object[0] : new[] { value })));
			}
			return found;
		}
	}
}
