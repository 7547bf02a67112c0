// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		int m_WaitFrame;
		float m_WaitUntil;
		int m_WaitPhase;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner; m_Root = routine; m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			if (m_Done) return;
			m_Done = true;
			m_Stack.Clear();
			m_Owner.m_Coroutines.Remove(this);
			EngineHost.s_Coroutines.Remove(this);
		}

		internal bool IsReady(bool endOfFrame)
		{
			object w = m_Wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame && (Time.frameCount > m_WaitFrame || m_WaitPhase == 0);
			if (endOfFrame) return false;
			if (Time.frameCount <= m_WaitFrame) return false;
			if (w is WaitForSeconds) return Time.time >= m_WaitUntil;
			if (w is Coroutine c) return c.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		// runs the routine until its next yield
		internal void Step()
		{
			m_Wait = null;
			while (!m_Done)
			{
				if (m_Stack.Count == 0) { Stop(); return; }
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { EngineHost.Report(e); Stop(); return; }
				if (m_Done) return;
				if (!moved) { m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
				m_Wait = y;
				m_WaitFrame = Time.frameCount;
				m_WaitPhase = EngineHost.s_Phase;
				if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until = -1;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < m_Until;
				if (!wait) m_Until = -1;
				return wait;
			}
		}
		public override void Reset() { m_Until = -1; }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	// isDone is virtual-friendly: a derived operation (e.g. a web request) overrides IsDoneCore or calls Finish()
	// on the frame loop (EngineHost.Post from another thread).
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		Action<AsyncOperation> m_Completed;

		public bool isDone { get { return IsDoneCore(); } }
		protected virtual bool IsDoneCore() { return m_Done; }
		public float progress { get { return isDone ? 1f : ProgressCore(); } }
		protected virtual float ProgressCore() { return m_Progress; }
		/// <summary>
		/// priority is stored but never read in this stub, unlike Unity, which uses it to order
		/// queued asynchronous operations.
		/// </summary>
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value?.Invoke(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}

		/// <summary>Marks the operation done and raises completed (call it on the frame loop).</summary>
		protected internal void Finish()
		{
			if (m_Done) return;
			m_Done = true;
			m_Progress = 1f;
			var c = m_Completed; m_Completed = null;
			if (c != null) EngineHost.Guard(() => c(this));
		}
	}
}
