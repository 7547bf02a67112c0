// Stand-in of DOTween (DG.Tweening: Tween, Tweener, Sequence, TweenerCore): a plain replacement that lets the project's code run;
// not the real library. Tweens run on the frame loop (see DOTween.cs); positions are in seconds after any delay.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart,
		InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic,
		InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash,
		INTERNAL_Zero, INTERNAL_Custom
	}
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum UpdateType { Normal, Late, Fixed, Manual }
	public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }
	public enum PathType { Linear, CatmullRom, CubicBezier }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }
	public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
	public enum TweenType { Tweener, Sequence, Callback }

	public abstract class Tween : ABSSequentiable
	{
		public float timeScale = 1f;
		public bool isBackwards;
		public object id;
		public string stringId;
		public int intId = -1;
		public object target;
		public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
		public TweenCallback<int> onWaypointChange;

		internal float delay, duration, overshoot = 1.70158f, period;
		internal EaseFunction customEase;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease easeType = Ease.OutQuad;
		internal bool isRelative, autoKill = true, isIndependentUpdate, isFrom;
		internal UpdateType updateType = UpdateType.Normal;
		internal bool active = true, isPlaying, isComplete, startupDone, playedOnce, delayComplete, isSequenced;
		internal float elapsedDelay, fullPosition;
		internal int completedLoops;
		internal bool suppressInnerCallbacks;

		/// <summary>Loops as seen by an enclosing sequence (an infinite tween counts once there).</summary>
		internal float SequencedDuration { get { return delay + duration * Math.Max(1, loops); } }
		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		internal static void Fire(TweenCallback cb)
		{
			if (cb == null) return;
			try { cb(); }
			catch (Exception e) { UnityEngine.Debug.LogException(e); }
		}

		/// <summary>True when the target is an engine object that was destroyed.</summary>
		internal bool TargetDestroyed
		{
			get { UnityEngine.Object o = target as UnityEngine.Object; return (object)o != null && o == null; }
		}

		internal abstract void Startup();
		/// <summary>Puts the tween at loopPos (0..duration) of loop loopIndex.</summary>
		internal abstract void ApplyLoop(int loopIndex, float loopPos, bool rewinding);

		/// <summary>First play (after the delay): start values are taken now, OnStart and OnPlay are raised.</summary>
		internal void FirstPlay()
		{
			if (playedOnce) return;
			playedOnce = true;
			if (!startupDone) { startupDone = true; Startup(); }
			Fire(onStart);
			Fire(onPlay);
		}

		/// <summary>Moves to a position over all loops (delay excluded), raising OnUpdate, OnStepComplete, OnComplete.</summary>
		internal void Goto(float pos)
		{
			if (!startupDone) { startupDone = true; Startup(); }
			bool rewinding = pos < fullPosition;
			bool wasComplete = isComplete;
			int prevLoops = completedLoops;
			if (pos < 0) pos = 0;
			bool complete = false;
			int loopIndex;
			float loopPos;
			if (loops >= 0 && (duration <= 0 || pos >= duration * loops))
			{
				complete = true;
				pos = duration * loops;
				loopIndex = Math.Max(0, loops - 1);
				loopPos = duration;
				completedLoops = loops;
			}
			else if (duration <= 0)
			{
				// an infinite loop of nothing: one loop per step
				complete = false;
				loopIndex = completedLoops + 1;
				loopPos = 0;
				completedLoops = loopIndex;
			}
			else
			{
				loopIndex = (int)(pos / duration);
				if (loops >= 0 && loopIndex > loops - 1) loopIndex = loops - 1;
				loopPos = pos - loopIndex * duration;
				if (loopPos > duration) loopPos = duration;
				completedLoops = loopIndex;
			}
			fullPosition = pos;
			isComplete = complete;
			ApplyLoop(loopIndex, loopPos, rewinding);
			if (!active) return;
			Fire(onUpdate);
			for (int i = prevLoops; i < completedLoops && active; i++) Fire(onStepComplete);
			if (complete && !wasComplete && active) Fire(onComplete);
		}

		/// <summary>One frame of a top-level tween.</summary>
		internal void Advance(float dt)
		{
			if (!delayComplete)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
				elapsedDelay = delay;
				delayComplete = true;
			}
			FirstPlay();
			if (!active) return;
			if (isBackwards)
			{
				Goto(fullPosition - dt);
				if (active && fullPosition <= 0) { isPlaying = false; Fire(onRewind); }
				return;
			}
			Goto(fullPosition + dt);
			if (active && isComplete)
			{
				isPlaying = false;
				if (autoKill) DoKill();
			}
		}

		internal void DoKill()
		{
			if (!active) return;
			active = false;
			isPlaying = false;
			Fire(onKill);
			OnKilled();
		}

		internal virtual void OnKilled() { }

		/// <summary>Goes to the end (the last loop's end); OnComplete is raised if it was not complete.</summary>
		internal void DoComplete(bool withCallbacks)
		{
			if (!active || isComplete) return;
			if (loops < 0) loops = completedLoops + 1;
			delayComplete = true;
			elapsedDelay = delay;
			FirstPlay();
			suppressInnerCallbacks = !withCallbacks;
			try { Goto(FullDuration); }
			finally { suppressInnerCallbacks = false; }
			isPlaying = false;
			if (active && autoKill && !isSequenced) DoKill();
		}

		internal void DoRewind(bool includeDelay)
		{
			if (!active) return;
			if (startupDone) Goto(0);
			completedLoops = 0;
			isComplete = false;
			if (includeDelay) { elapsedDelay = 0; delayComplete = delay <= 0; }
		}
	}

	/// <summary>A tween of one value (see TweenerCore).</summary>
	public abstract class Tweener : Tween
	{
		internal bool snapping;

		internal override void ApplyLoop(int loopIndex, float loopPos, bool rewinding)
		{
			float t = duration > 0 ? loopPos / duration : 1f;
			if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) t = 1f - t;
			float e = customEase != null ? EaseManager.Custom(customEase, t, duration, overshoot, period) : EaseManager.Evaluate(easeType, t, overshoot, period);
			if (TargetDestroyed) return;
			ApplyValue(e, loopType == LoopType.Incremental ? loopIndex : 0);
		}

		internal abstract void ApplyValue(float e, int increments);
		internal abstract void DoFrom(bool relative);
	}

	/// <summary>A group of tweens and callbacks placed on one timeline.</summary>
	public sealed class Sequence : Tween
	{
		internal class Item { public float start; public Tween tween; public TweenCallback callback; public bool done; }

		internal readonly List<Item> items = new List<Item>();
		internal float lastTweenInsertTime;
		int m_CurLoop;

		internal Sequence() { easeType = Ease.Linear; }

		internal override void Startup() { }

		internal void AddItem(Item item)
		{
			// kept ordered by start time (stable), so a frame walks the timeline in order
			int i = items.Count;
			while (i > 0 && items[i - 1].start > item.start) i--;
			items.Insert(i, item);
			float end = item.start + (item.tween != null ? item.tween.SequencedDuration : 0f);
			if (end > duration) duration = end;
		}

		internal void InsertTween(float at, Tween t)
		{
			if (t == null || t == this || !t.active || t.isSequenced) return;
			// as DOTween: the nested tween's delay moves its place, infinite loops count once, it is never killed on its own
			at += t.delay;
			t.delay = t.elapsedDelay = 0;
			t.delayComplete = true;
			if (t.loops < 0) t.loops = 1;
			t.autoKill = false;
			t.isSequenced = true;
			t.isPlaying = true;
			lastTweenInsertTime = at;
			AddItem(new Item { start = at, tween = t });
		}

		internal void Shift(float by)
		{
			foreach (Item i in items) i.start += by;
			duration += by;
		}

		internal override void ApplyLoop(int loopIndex, float loopPos, bool rewinding)
		{
			if (rewinding)
			{
				Reset();
				m_CurLoop = 0;
			}
			// finish each loop that this step passes, then start the next one from its beginning
			while (m_CurLoop < loopIndex)
			{
				RunTo(duration);
				Reset();
				m_CurLoop++;
			}
			RunTo(loopPos);
		}

		/// <summary>Puts every nested tween back at its start (latest first), and re-arms the callbacks.</summary>
		void Reset()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Item it = items[i];
				it.done = false;
				if (it.tween != null && it.tween.startupDone) { it.tween.Goto(0); it.tween.isComplete = false; it.tween.completedLoops = 0; }
			}
		}

		void RunTo(float pos)
		{
			foreach (Item it in items.ToArray())
			{
				if (!active) return;
				if (it.done || it.start > pos) continue;
				if (it.callback != null)
				{
					it.done = true;
					if (!suppressInnerCallbacks) Fire(it.callback);
					continue;
				}
				Tween t = it.tween;
				if (!t.active) { it.done = true; continue; }
				float local = pos - it.start;
				float full = t.duration * t.loops;
				if (local >= full) { local = full; it.done = true; }
				t.FirstPlay();
				t.suppressInnerCallbacks = suppressInnerCallbacks;
				t.Goto(local);
				t.suppressInnerCallbacks = false;
			}
		}

		internal override void OnKilled()
		{
			foreach (Item it in items) if (it.tween != null) { it.tween.active = false; it.tween.isPlaying = false; }
		}
	}
}

namespace DG.Tweening.Core
{
	using DG.Tweening;

	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public abstract class ABSSequentiable
	{
		internal TweenCallback onStart;
	}

	/// <summary>Tweens a value read by getter and written by setter from its start to endValue.</summary>
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
	{
		public T2 startValue, endValue, changeValue;
		public TPlugOptions plugOptions;
		public DOGetter<T1> getter;
		public DOSetter<T1> setter;

		internal Func<T1, T2> toStart;                  // the start from the current value
		internal Func<T2, T2, float, T1> evaluate;      // value at eased time e (exact ends at 0 and 1)
		internal Func<T2, T2, T2> add;                  // for relative tweens
		internal Action<TweenerCore<T1, T2, TPlugOptions>> onStartup;   // extra startup (shakes, paths, rotations)
		bool m_StartSet;

		internal Func<T2, T2, T2> sub;                  // for incremental loops

		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
			Func<T1, T2> toStart, Func<T2, T2, float, T1> evaluate, Func<T2, T2, T2> add, Func<T2, T2, T2> sub)
		{
			this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
			this.toStart = toStart; this.evaluate = evaluate; this.add = add; this.sub = sub;
		}

		internal override void Startup()
		{
			if (!m_StartSet)
			{
				if (TargetDestroyed) return;
				startValue = toStart(getter());
				if (isRelative && add != null) endValue = add(startValue, endValue);
				m_StartSet = true;
			}
			if (onStartup != null) onStartup(this);
		}

		internal override void ApplyValue(float e, int increments)
		{
			if (!m_StartSet) return;
			T2 s = startValue, en = endValue;
			if (increments > 0 && add != null && sub != null)
			{
				T2 change = sub(en, s);
				for (int i = 0; i < increments; i++) { s = add(s, change); en = add(en, change); }
			}
			T1 v = evaluate(s, en, e);
			setter(v);
		}

		/// <summary>From(): the tween goes from endValue (relative: current + endValue) to the current value; the start is set at once.</summary>
		internal override void DoFrom(bool relative)
		{
			if (m_StartSet || TargetDestroyed) return;
			T2 current = toStart(getter());
			startValue = relative && add != null ? add(current, endValue) : endValue;
			endValue = current;
			isFrom = true;
			m_StartSet = true;
			setter(evaluate(startValue, endValue, 0f));
		}

		public TweenerCore<T1, T2, TPlugOptions> ChangeEndValue(T2 newEndValue, bool snapStartValue = false)
		{
			endValue = newEndValue;
			if (snapStartValue && getter != null) { startValue = toStart(getter()); m_StartSet = true; }
			return this;
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	using DG.Tweening;

	public interface IPlugOptions { void Reset(); }
	public struct NoOptions : IPlugOptions { public void Reset() { } }
	public struct FloatOptions : IPlugOptions { public bool snapping; public void Reset() { snapping = false; } }
	public struct VectorOptions : IPlugOptions { public AxisConstraint axisConstraint; public bool snapping; public void Reset() { axisConstraint = AxisConstraint.None; snapping = false; } }
	public struct ColorOptions : IPlugOptions { public bool alphaOnly; public void Reset() { alphaOnly = false; } }
	public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; public AxisConstraint axisConstraint; public void Reset() { rotateMode = RotateMode.Fast; axisConstraint = AxisConstraint.None; } }
	public struct StringOptions : IPlugOptions { public bool richTextEnabled; public ScrambleMode scrambleMode; public char[] scrambledChars; public void Reset() { richTextEnabled = false; scrambleMode = ScrambleMode.None; scrambledChars = null; } }
	public struct PathOptions : IPlugOptions { public PathMode mode; public bool isClosedPath; public void Reset() { mode = PathMode.Ignore; isClosedPath = false; } }
	public struct Vector3ArrayOptions : IPlugOptions { public AxisConstraint axisConstraint; public bool snapping; public float[] durations; public void Reset() { axisConstraint = AxisConstraint.None; snapping = false; durations = null; } }
	public struct RectOptions : IPlugOptions { public bool snapping; public void Reset() { snapping = false; } }
}

namespace DG.Tweening.Plugins.Core
{
	using DG.Tweening.Plugins.Options;

	public interface ITweenPlugin { }
	/// <summary>Base of DOTween's value plugins; the stand-in computes values in its shortcuts instead.</summary>
	public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> : ITweenPlugin where TPlugOptions : struct, IPlugOptions { }
}
