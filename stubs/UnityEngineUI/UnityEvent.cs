// Stand-in of UnityEngine.Events (UnityAction, UnityEvent): a plain replacement that lets the project's code run; not the real library.
// As in Unity, an event has persistent listeners (those an editor wires: here, the ones added while a scene or prefab builder
// runs) and runtime listeners (added by code). Instantiate copies the persistent ones, pointed at the clone's components when
// their target (or an engine object that their lambda captured) is inside the cloned tree, and not the runtime ones; RemoveListener/RemoveAllListeners touch runtime ones only.
// Invoke calls the persistent listeners, then the runtime ones, each in the order added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	/// <summary>A listener wired at build time, kept in a form that Instantiate copies: a method called on a target object (the
	/// clone's own component when the target is inside the cloned tree), or a lambda whose captured engine objects are listed
	/// so that the copy calls a lambda capturing the clone's objects instead.</summary>
	internal class PersistentCall
	{
		static readonly Dictionary<int, Delegate> s_Closures = new Dictionary<int, Delegate>();
		static int s_NextClosure;

		public Object target;
		public MethodInfo method;
		public Type delegateType;
		public int closureId;                       // a lambda or static method, kept aside
		public List<Object> captured = new List<Object>();   // its captured engine objects (remapped by Instantiate)
		[NonSerialized] Delegate m_Cached;
		[NonSerialized] object m_CachedFor;

		public PersistentCall() { }

		static IEnumerable<FieldInfo> ObjectFields(object closure)
		{
			foreach (FieldInfo f in closure.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Object).IsAssignableFrom(f.FieldType)) yield return f;
		}

		internal static PersistentCall From(Delegate d)
		{
			PersistentCall p = new PersistentCall { method = d.Method, delegateType = d.GetType() };
			if (d.Target is Object o && d.GetInvocationList().Length == 1) { p.target = o; return p; }
			lock (s_Closures) { p.closureId = ++s_NextClosure; s_Closures[p.closureId] = d; }
			if (d.Target != null && d.GetInvocationList().Length == 1)
				foreach (FieldInfo f in ObjectFields(d.Target)) p.captured.Add((Object)f.GetValue(d.Target));
			return p;
		}

		internal Delegate Get()
		{
			if (closureId == 0)
			{
				if ((object)target == null) return null;
				if (m_Cached == null || !ReferenceEquals(m_CachedFor, target)) { m_Cached = Delegate.CreateDelegate(delegateType, target, method); m_CachedFor = target; }
				return m_Cached;
			}
			Delegate d;
			lock (s_Closures) { if (!s_Closures.TryGetValue(closureId, out d)) return null; }
			if (captured.Count == 0 || d.Target == null) return d;
			if (m_Cached != null) return m_Cached;
			// a copy of a lambda: the same code over a copy of its closure that holds this copy's objects
			int i = 0;
			bool same = true;
			foreach (FieldInfo f in ObjectFields(d.Target)) if (i < captured.Count && !ReferenceEquals(f.GetValue(d.Target), captured[i++])) same = false;
			if (same) return m_Cached = d;
			object closure = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(d.Target, null);
			i = 0;
			foreach (FieldInfo f in ObjectFields(closure)) if (i < captured.Count) f.SetValue(closure, captured[i++]);
			return m_Cached = Delegate.CreateDelegate(delegateType, closure, method);
		}
	}

	public abstract class UnityEventBase
	{
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();   // copied by Instantiate
		readonly List<Delegate> m_Calls = new List<Delegate>();                // runtime: not copied

		/// <summary>While a scene or prefab builder runs, listeners are the editor's (persistent).</summary>
		static bool Building { get { return EngineHost.s_SceneBuilding > 0 || EngineHost.s_AssetBuilding > 0; } }

		protected void AddCall(Delegate call)
		{
			if (call == null) return;
			if (Building) m_PersistentCalls.Add(PersistentCall.From(call));
			else m_Calls.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			int i = m_Calls.LastIndexOf(call);
			if (i >= 0) m_Calls.RemoveAt(i);
		}

		public void RemoveAllListeners() { m_Calls.Clear(); }
		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
		public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }
		public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].method.Name; }

		internal Delegate[] Snapshot()
		{
			List<Delegate> all = new List<Delegate>();
			foreach (PersistentCall p in m_PersistentCalls) { Delegate d = p.Get(); if (d != null) all.Add(d); }
			all.AddRange(m_Calls);
			return all.ToArray();
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
	}

	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Snapshot()) a(arg0, arg1, arg2); }
	}
}
