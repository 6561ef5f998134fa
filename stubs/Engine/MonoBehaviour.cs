// Stand-in for the game engine's UnityEngine API (see stubs/README.md): scripts, coroutines and the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine at once up to its first yield; later steps run each frame after Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy || destroyed) { Debug.LogError("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!"); return null; }
			var co = new Coroutine { owner = this, root = routine };
			co.stack.Push(routine);
			Engine.routines.Add(co);
			co.Step();
			return co;
		}
		public void StopAllCoroutines() { foreach (var c in Engine.routines) if (c.owner == this) c.done = true; }

		internal override void Awoken() => Call(this, "Awake");
		internal override void Enabled() => Call(this, "OnEnable");
		internal override void Disabled() { Call(this, "OnDisable"); if (!go.activeInHierarchy) StopAllCoroutines(); }
		internal override void Destroyed(bool wasActive)
		{
			if (!awoken) return;
			if (wasActive && enabledF) Call(this, "OnDisable");
			Call(this, "OnDestroy");
			StopAllCoroutines();
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMessage(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			return methods[(type, name)] = m;
		}
		/// <summary>Calls a message method found by reflection; exceptions are logged like the engine does.</summary>
		internal static object Call(MonoBehaviour b, string name, object arg = null)
		{
			var m = FindMessage(b.GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return null;
			try { return m.Invoke(b, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	/// <summary>A running routine: a stack of nested enumerators. Anything yielded other than WaitForSeconds,
	/// a Coroutine or an IEnumerator waits one frame.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double until;
		internal Coroutine waitOn;
		internal bool done;
		internal int frame;

		internal bool Ready => Time.frameCount != frame && Time.timeD + 1e-6 >= until && (waitOn == null || waitOn.done);

		internal void Step()
		{
			frame = Time.frameCount;
			waitOn = null;
			while (stack.Count > 0 && !done)
			{
				var e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				switch (e.Current)
				{
					case WaitForSeconds w: until = Time.timeD + w.seconds; return;
					case Coroutine c: if (c.done) continue; waitOn = c; return;
					case IEnumerator n: stack.Push(n); continue;
					default: return;
				}
			}
			done = true;
			foreach (var w in Engine.routines.ToArray()) if (w.waitOn == this && !w.done && !w.owner.destroyed && w.owner.go.activeInHierarchy) w.Step();
		}
	}

	/// <summary>The host's heartbeat: each Tick is one frame of the engine (simulated time).</summary>
	public static class Engine
	{
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
		public static event Action Frame;

		public static void Tick(float dt = 1f / 30f)
		{
			Time.Advance(dt);
			var live = new List<GameObject>();
			foreach (var g in GameObject.all.ToArray()) if (g.activeInHierarchy) live.Add(g);
			var bs = new List<MonoBehaviour>();
			foreach (var g in live) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb) bs.Add(mb);
			foreach (var b in bs) if (b.isActiveAndEnabled && !b.started) { b.started = true; if (MonoBehaviour.Call(b, "Start") is IEnumerator e) b.StartCoroutine(e); }
			// FixedUpdate runs exactly once per Tick here, with the same dt as Update. Unity runs
			// it on a fixed timestep instead, so a frame can have zero, one or several FixedUpdate
			// calls.
			Send(bs, "FixedUpdate");
			foreach (var g in live) foreach (var c in g.comps.ToArray()) if (c is Rigidbody rb && !rb.destroyed && g.activeInHierarchy) rb.Step(dt);
			Send(bs, "Update");
			foreach (var co in routines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
				else if (co.Ready) co.Step();
			}
			routines.RemoveAll(c => c.done);
			Frame?.Invoke();
			Send(bs, "LateUpdate");
			foreach (var g in live) if (g.activeInHierarchy && g.GetComponent<Camera>() is Camera cam && cam.enabled)
				foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) MonoBehaviour.Call(mb, "OnPreRender");
			foreach (var p in pendingDestroy.ToArray())
				if (p.at <= Time.timeD + 1e-6) { pendingDestroy.Remove(p); p.obj.DestroyNow(); }
			Input.EndFrame();
		}
		static void Send(List<MonoBehaviour> bs, string msg) { foreach (var b in bs) if (b.started && b.isActiveAndEnabled) MonoBehaviour.Call(b, msg); }

		public static void RunFrames(int n, float dt = 1f / 30f) { for (int i = 0; i < n; i++) Tick(dt); }

		/// <summary>Ticks with a real sleep of dt between frames (so network work progresses) until done() or the timeout.</summary>
		public static bool RunUntil(Func<bool> done, float realSecondsTimeout, float dt = 1f / 30f)
		{
			var end = DateTime.UtcNow.AddSeconds(realSecondsTimeout);
			while (!done())
			{
				if (DateTime.UtcNow > end) return false;
				Tick(dt);
				Thread.Sleep((int)(dt * 1000));
			}
			return true;
		}

		/// <summary>Calls a message (e.g. "OnApplicationPause", true) on every script of every live object.</summary>
		public static void SendToAll(string method, object arg)
		{
			foreach (var g in GameObject.all.ToArray())
				if (!g.destroyed && g.InScene) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) MonoBehaviour.Call(mb, method, arg);
		}

		/// <summary>Destroys every object (OnDestroy), forgets registered assets and resets time and input; for tests.</summary>
		public static void Reset()
		{
			foreach (var g in GameObject.all.ToArray()) if (!g.destroyed && g.transform.parent == null) g.DestroyNow();
			GameObject.all.Clear();
			routines.Clear();
			pendingDestroy.Clear();
			Resources.Clear();
			Time.Reset();
			Input.BeginFrame();
			Input.EndFrame();
			Application.quitRequested = false;
		}
	}
}
