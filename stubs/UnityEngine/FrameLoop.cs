// Stand-in for the Unity engine: the player loop. host/ and tests call FrameLoop.Step(delta) once a frame;
// it advances Time, runs Start, Update, Invoke, coroutines and LateUpdate in Unity's order, then removes what
// Destroy marked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class FrameLoop
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<(float at, Action action)> s_scheduled = new List<(float, Action)>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static readonly List<Object> s_destroyed = new List<Object>();

		/// <summary>Exceptions that Unity would log and go on from (thrown in a message, coroutine or Invoke).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }

		internal class Invocation
		{
			internal MonoBehaviour m_target;
			internal string m_method;
			internal float m_at, m_repeat;
		}
		static readonly List<Invocation> s_invokes = new List<Invocation>();

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void Unregister(GameObject go) { s_objects.Remove(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return s_objects.ToArray(); }
		internal static void Track(Behaviour b) { s_behaviours.Add(b); }
		internal static void Untrack(Behaviour b) { s_behaviours.Remove(b); }
		internal static void Schedule(float at, Action action) { s_scheduled.Add((at, action)); }
		// Destroy marks the object; it stays in the scene until the frame's updates are done, as in Unity.
		internal static void DestroyLater(Object obj) { if (!s_destroyed.Contains(obj)) s_destroyed.Add(obj); }

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			var inv = new Invocation { m_target = target, m_method = method, m_at = Time.time + delay, m_repeat = repeat };
			target.m_invokes.Add(inv);
			s_invokes.Add(inv);
		}

		/// <summary>The root objects of the scene, in creation order.</summary>
		public static GameObject[] Roots() { return s_objects.Where(g => g.transform.parent == null).ToArray(); }

		/// <summary>Runs one frame that lasted <paramref name="deltaTime"/> seconds.</summary>
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Behaviour[] running = s_behaviours.ToArray();
			foreach (Behaviour b in running)
				if (!b.m_started && b.Running)
				{
					b.m_started = true;
					Messages.Send(b, "Start", null);
				}
			foreach (Behaviour b in running)
				if (b.m_started && b.Running) Messages.Send(b, "Update", null);

			foreach (var s in s_scheduled.Where(s => s.at <= Time.time).ToArray())
			{
				s_scheduled.Remove(s);
				Guard(s.action);
			}
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (!inv.m_target.m_invokes.Contains(inv) || inv.m_target.m_destroyed) { s_invokes.Remove(inv); continue; }
				if (inv.m_at > Time.time || !inv.m_target.gameObject.activeInHierarchy) continue;
				if (inv.m_repeat > 0f) inv.m_at += inv.m_repeat;
				else { s_invokes.Remove(inv); inv.m_target.m_invokes.Remove(inv); }
				Messages.Send(inv.m_target, inv.m_method, null);
			}
			foreach (Behaviour b in running)
				if (b is MonoBehaviour mb && !mb.m_destroyed)
					foreach (Coroutine co in mb.m_coroutines.ToArray()) co.Resume(false);

			foreach (Behaviour b in running)
				if (b.m_started && b.Running) Messages.Send(b, "LateUpdate", null);
			while (s_destroyed.Count > 0)
			{
				Object obj = s_destroyed[0];
				s_destroyed.RemoveAt(0);
				Object.DestroyImmediate(obj);
			}
			foreach (Behaviour b in running)
				if (b is MonoBehaviour mb && !mb.m_destroyed)
					foreach (Coroutine co in mb.m_coroutines.ToArray()) co.Resume(true);
		}

		/// <summary>Runs frames of <paramref name="frameTime"/> seconds until <paramref name="seconds"/> have passed.</summary>
		public static void Run(float seconds, float frameTime = 1f / 30f)
		{
			for (float t = 0f; t < seconds && !QuitRequested; t += frameTime) Step(frameTime);
		}

		/// <summary>Clears the scene and the clock, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Roots()) Object.DestroyImmediate(go);
			s_objects.Clear();
			s_behaviours.Clear();
			s_scheduled.Clear();
			s_invokes.Clear();
			s_destroyed.Clear();
			Exceptions.Clear();
			QuitRequested = false;
			Time.Reset();
		}

		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static Type FindType(string name)
		{
			lock (s_types)
			{
				if (s_types.TryGetValue(name, out Type found)) return found;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					found = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
					if (found != null) break;
				}
				s_types[name] = found;
				return found;
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		internal bool m_done;
		object m_wait;
		float m_resumeAt;
		int m_frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_routine = routine;
			m_methodName = methodName;
		}

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			if (m_done) return;
			bool more;
			try { more = m_routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || m_owner.m_destroyed) { Stop(); return; }
			m_wait = m_routine.Current;
			m_frame = Time.frameCount;
			if (m_wait is WaitForSeconds w) m_resumeAt = Time.time + w.m_seconds;
			else if (m_wait is IEnumerator nested)
				m_wait = m_owner.StartCoroutine(nested);
		}

		internal void Resume(bool endOfFrame)
		{
			// A coroutine whose object is inactive only waits here and goes on once the object is
			// active again, unlike Unity, which stops every coroutine of a GameObject when that
			// object is deactivated.
			if (m_done || !m_owner.gameObject.activeInHierarchy) return;
			bool ready;
			if (m_wait is WaitForEndOfFrame) ready = endOfFrame;
			else if (endOfFrame) ready = false;
			else if (m_wait is WaitForSeconds) ready = Time.time >= m_resumeAt;
			else if (m_wait is Coroutine inner) ready = inner.m_done;
			else if (m_wait is WWW www) ready = www.isDone;
			else ready = true;
			if (ready && (endOfFrame || Time.frameCount > m_frame)) Step();
		}
	}

}
