// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with Unity's messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject m_gameObject;
		internal void Attach(GameObject go) { m_gameObject = go; }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public Animation animation { get { return m_gameObject.animation; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }

		internal virtual void DestroyComponent()
		{
			// Throws here, whereas Unity only logs an error and leaves the Transform in place.
			if (this is Transform) throw new InvalidOperationException("Can't destroy Transform component.");
			if (this is Behaviour b) b.OnDestroyed(gameObject.activeInHierarchy);
			gameObject.RemoveComponent(this);
			m_destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		bool m_awoken, m_onEnabled;
		internal bool m_started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (gameObject == null || gameObject.m_isAsset || !gameObject.activeInHierarchy || !m_awoken) return;
				if (value) OnBecameActive(); else OnBecameInactive();
			}
		}
		internal bool Running { get { return m_enabled && m_awoken && !m_destroyed && gameObject.activeInHierarchy; } }

		internal void OnBecameActive()
		{
			if (m_destroyed) return;
			if (!m_awoken)
			{
				m_awoken = true;
				FrameLoop.Track(this);
				Messages.Send(this, "Awake", null);
				if (m_destroyed || !gameObject.activeInHierarchy) return;
			}
			if (m_enabled && !m_onEnabled)
			{
				m_onEnabled = true;
				Messages.Send(this, "OnEnable", null);
			}
		}

		internal void OnBecameInactive()
		{
			if (!m_onEnabled) return;
			m_onEnabled = false;
			if (this is MonoBehaviour mb) mb.StopCoroutinesOnDisable();
			Messages.Send(this, "OnDisable", null);
		}

		internal void OnDestroyed(bool wasActive)
		{
			if (m_destroyed) return;
			if (wasActive) OnBecameInactive();
			if (m_awoken) Messages.Send(this, "OnDestroy", null);
			if (this is MonoBehaviour mb) mb.StopAllCoroutines();
			FrameLoop.Untrack(this);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		internal readonly List<FrameLoop.Invocation> m_invokes = new List<FrameLoop.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine, null);
			m_coroutines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
			var co = new Coroutine(this, routine, methodName);
			m_coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_coroutines.ToArray())
				if (co.m_methodName == methodName) co.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_coroutines.ToArray())
				if (co.m_routine == routine) co.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines.ToArray()) co.Stop();
		}
		internal void StopCoroutinesOnDisable()
		{
			// Unity stops a behaviour's coroutines when its GameObject is deactivated, not when the behaviour is disabled.
			if (!gameObject.activeInHierarchy) StopAllCoroutines();
		}

		public void Invoke(string methodName, float time) { FrameLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { FrameLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { m_invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.m_method == methodName); }
	}

	// Finds and calls a message method by name, as Unity does, whatever its visibility.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (s_cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
			if (found == null && argCount == 1) found = Find(type, name, 0);
			s_cache[key] = found;
			return found;
		}

		internal static bool Send(Component target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, 1);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			object result;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			// Any message whose method returns an IEnumerator is run as a coroutine here, Awake
			// and OnEnable included, though Unity does not run those two as coroutines.
			if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_destroyed)
			{
				var co = new Coroutine(mb, routine, null);
				mb.m_coroutines.Add(co);
				co.Step();
			}
			return true;
		}
	}
}
