// Stand-in of DOTween (DG.Tweening.DOTween, the tween settings/control extensions, the eases): a plain replacement that lets the
// project's code run; not the real library. As DOTween does, a hidden DontDestroyOnLoad object ("[DOTween]") ticks all tweens
// in its Update (LateUpdate for UpdateType.Late); it is made on first use and again after EngineHost.Reset. Tweens reach their
// exact end values and honour delays, loops, sequences, callbacks, Kill and Complete; a tween whose target was destroyed is killed.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
	}

	public static class DOTween
	{
		public static readonly string Version = "1.2.000 (stand-in)";
		public static bool useSafeMode = true;
		public static bool showUnityEditorReport;
		public static float timeScale = 1f;
		public static bool useSmoothDeltaTime;
		public static float maxSmoothUnscaledTime = 0.15f;
		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
		public static bool drawGizmos = true;
		public static UpdateType defaultUpdateType = UpdateType.Normal;
		public static bool defaultTimeScaleIndependent;
		public static AutoPlay defaultAutoPlay = AutoPlay.All;
		public static bool defaultAutoKill = true;
		public static LoopType defaultLoopType = LoopType.Restart;
		public static bool defaultRecyclable;
		public static Ease defaultEaseType = Ease.OutQuad;
		public static float defaultEaseOvershootOrAmplitude = 1.70158f;
		public static float defaultEasePeriod;

		static readonly List<Tween> s_Tweens = new List<Tween>();
		static DOTweenComponent s_Component;
		static bool s_Initialized;

		/// <summary>
		/// SetCapacity is ignored in this stub and returns the same object, unlike DOTween, which
		/// sets the capacities of its tweener and sequence pools.
		/// </summary>
		class Init_ : IDOTweenInit { public IDOTweenInit SetCapacity(int t, int s) { return this; } }

		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			// recycleAllByDefault only stores defaultRecyclable here; this stub never pools or
			// reuses tweens, unlike DOTween, where recyclable tweens go back to a pool when
			// killed.
			if (recycleAllByDefault.HasValue) defaultRecyclable = recycleAllByDefault.Value;
			if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
			if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
			EnsureComponent();
			s_Initialized = true;
			return new Init_();
		}

		/// <summary>
		/// Does nothing in this stub; DOTween raises its tweener and sequence capacities to these
		/// numbers.
		/// </summary>
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

		/// <summary>The ticking object: made when missing (first use, or after a reset destroyed it).</summary>
		internal static DOTweenComponent EnsureComponent()
		{
			if (s_Component != null) return s_Component;
			// never an asset, even when the first tween is made while a prefab is being built
			int assetBuilding = EngineHost.s_AssetBuilding;
			EngineHost.s_AssetBuilding = 0;
			try
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Component = go.AddComponent<DOTweenComponent>();
			}
			finally { EngineHost.s_AssetBuilding = assetBuilding; }
			return s_Component;
		}

		internal static void Register(Tween t)
		{
			EnsureComponent();
			t.autoKill = defaultAutoKill;
			t.loopType = defaultLoopType;
			t.isIndependentUpdate = defaultTimeScaleIndependent;
			t.updateType = defaultUpdateType;
			if (t is Tweener)
			{
				t.easeType = defaultEaseType;
				t.overshoot = defaultEaseOvershootOrAmplitude;
				t.period = defaultEasePeriod;
			}
			t.isPlaying = defaultAutoPlay == AutoPlay.All || (defaultAutoPlay == AutoPlay.AutoPlaySequences && t is Sequence)
				|| (defaultAutoPlay == AutoPlay.AutoPlayTweeners && t is Tweener);
			t.delayComplete = true;
			s_Tweens.Add(t);
		}

		/// <summary>One step of every running tween of this update type (called by the hidden object).</summary>
		internal static void Tick(UpdateType type, float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.active || t.isSequenced || t.updateType != type) continue;
				if (useSafeMode && t.TargetDestroyed) { t.DoKill(); continue; }
				if (!t.isPlaying) continue;
				float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * t.timeScale * timeScale;
				t.Advance(dt);
			}
			s_Tweens.RemoveAll(t => !t.active || t.isSequenced);
		}

		static bool Matches(Tween t, object targetOrId)
		{
			if (targetOrId == null) return false;
			return Equals(t.target, targetOrId) || Equals(t.id, targetOrId) || (targetOrId is string s && t.stringId == s)
				|| (targetOrId is int i && t.intId == i);
		}

		static List<Tween> Live(object targetOrId)
		{
			List<Tween> list = new List<Tween>();
			foreach (Tween t in s_Tweens) if (t.active && !t.isSequenced && (targetOrId == null || Matches(t, targetOrId))) list.Add(t);
			return list;
		}

		static int Each(object targetOrId, bool all, Func<Tween, bool> action)
		{
			if (!all && targetOrId == null) return 0;
			int n = 0;
			foreach (Tween t in Live(all ? null : targetOrId)) if (action(t)) n++;
			return n;
		}

		// ---- creation ----
		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			Register(s);
			return s;
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{ return Plug.Float(getter, setter, endValue, duration); }
		public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
		{ return Plug.Make<double, double, NoOptions>(getter, setter, endValue, duration, v => v, (a, b, e) => e == 1f ? b : a + (b - a) * e, (a, b) => a + b, (a, b) => a - b); }
		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{ return Plug.Make<int, int, NoOptions>(getter, setter, endValue, duration, v => v, (a, b, e) => e == 1f ? b : (int)Math.Round(a + (b - a) * e), (a, b) => a + b, (a, b) => a - b); }
		public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
		{ return Plug.Make<long, long, NoOptions>(getter, setter, endValue, duration, v => v, (a, b, e) => e == 1f ? b : (long)Math.Round(a + (b - a) * (double)e), (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
		{ return Plug.Text(getter, setter, endValue, duration); }
		public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{ return Plug.V2(getter, setter, endValue, duration); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{ return Plug.V3(getter, setter, endValue, duration); }
		public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{ return Plug.Col(getter, setter, endValue, duration); }
		public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{ return Plug.Alpha(getter, setter, endValue, duration); }
		/// <summary>A virtual tween: calls setter with a float going from startValue to endValue.</summary>
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			float v = startValue;
			return Plug.Float(() => v, x => { v = x; setter(x); }, endValue, duration);
		}

		// ---- control ----
		public static int Kill(object targetOrId, bool complete = false)
		{
			return Each(targetOrId, false, t => { if (complete) t.DoComplete(true); t.DoKill(); return true; });
		}
		public static int KillAll(bool complete = false)
		{
			return Each(null, true, t => { if (complete) t.DoComplete(true); t.DoKill(); return true; });
		}
		public static int KillAll(bool complete, params object[] idsOrTargetsToExclude)
		{
			return Each(null, true, t =>
			{
				foreach (object o in idsOrTargetsToExclude) if (Matches(t, o)) return false;
				if (complete) t.DoComplete(true);
				t.DoKill();
				return true;
			});
		}

		/// <summary>Kills every tween (OnKill raised, unless destroy) and resets the settings; destroy also removes the hidden object.</summary>
		public static void Clear(bool destroy = false)
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.active) continue;
				if (destroy) { t.active = false; t.isPlaying = false; t.OnKilled(); }
				else t.DoKill();
			}
			s_Tweens.Clear();
			if (destroy)
			{
				if (s_Component != null) UnityEngine.Object.DestroyImmediate(s_Component.gameObject);
				s_Component = null;
				s_Initialized = false;
				timeScale = 1f; useSafeMode = true; defaultAutoPlay = AutoPlay.All; defaultAutoKill = true; defaultEaseType = Ease.OutQuad;
				defaultEaseOvershootOrAmplitude = 1.70158f; defaultEasePeriod = 0; defaultLoopType = LoopType.Restart;
				defaultUpdateType = UpdateType.Normal; defaultTimeScaleIndependent = false; defaultRecyclable = false;
			}
		}
		/// <summary>
		/// Empty in this stub, which keeps no pooled tweens; DOTween clears its tween pools here.
		/// </summary>
		public static void ClearCachedTweens() { }
		/// <summary>
		/// Always 0 in this stub; DOTween checks the active tweens, removes invalid ones (such as
		/// those whose target became null) and returns how many it removed.
		/// </summary>
		public static int Validate() { return 0; }
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) { Tick(UpdateType.Manual, deltaTime, unscaledDeltaTime); }

		public static int Complete(object targetOrId, bool withCallbacks = false)
		{
			return Each(targetOrId, false, t => { if (t.isComplete) return false; t.DoComplete(withCallbacks); return true; });
		}
		public static int CompleteAll(bool withCallbacks = false)
		{
			return Each(null, true, t => { if (t.isComplete) return false; t.DoComplete(withCallbacks); return true; });
		}
		public static int Pause(object targetOrId) { return Each(targetOrId, false, t => t.Pause() != null); }
		public static int PauseAll() { return Each(null, true, t => t.Pause() != null); }
		public static int Play(object targetOrId) { return Each(targetOrId, false, t => t.Play() != null); }
		public static int PlayAll() { return Each(null, true, t => t.Play() != null); }
		public static int PlayForward(object targetOrId) { return Each(targetOrId, false, t => { t.PlayForward(); return true; }); }
		public static int PlayBackwards(object targetOrId) { return Each(targetOrId, false, t => { t.PlayBackwards(); return true; }); }
		public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1) { return Each(targetOrId, false, t => { t.Restart(includeDelay, changeDelayTo); return true; }); }
		public static int RestartAll(bool includeDelay = true) { return Each(null, true, t => { t.Restart(includeDelay); return true; }); }
		public static int Rewind(object targetOrId, bool includeDelay = true) { return Each(targetOrId, false, t => { t.Rewind(includeDelay); return true; }); }
		public static int RewindAll(bool includeDelay = true) { return Each(null, true, t => { t.Rewind(includeDelay); return true; }); }
		public static int TogglePause(object targetOrId) { return Each(targetOrId, false, t => { t.TogglePause(); return true; }); }
		public static int Goto(object targetOrId, float to, bool andPlay = false) { return Each(targetOrId, false, t => { t.Goto(to, andPlay); return true; }); }

		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
		{
			foreach (Tween t in Live(targetOrId)) if (!alsoCheckIfIsPlaying || t.isPlaying) return true;
			return false;
		}
		public static int TotalPlayingTweens() { int n = 0; foreach (Tween t in Live(null)) if (t.isPlaying) n++; return n; }
		public static int TotalActiveTweens() { return Live(null).Count; }
		public static List<Tween> PlayingTweens() { List<Tween> l = Live(null); l.RemoveAll(t => !t.isPlaying); return l.Count > 0 ? l : null; }
		public static List<Tween> PausedTweens() { List<Tween> l = Live(null); l.RemoveAll(t => t.isPlaying); return l.Count > 0 ? l : null; }
		public static List<Tween> TweensById(object id, bool playingOnly = false)
		{
			List<Tween> l = Live(null); l.RemoveAll(t => !(Equals(t.id, id) || (id is string s && t.stringId == s)) || (playingOnly && !t.isPlaying));
			return l.Count > 0 ? l : null;
		}
		public static List<Tween> TweensByTarget(object target, bool playingOnly = false)
		{
			List<Tween> l = Live(null); l.RemoveAll(t => !Equals(t.target, target) || (playingOnly && !t.isPlaying));
			return l.Count > 0 ? l : null;
		}
	}

	/// <summary>The hidden object's component: ticks the tweens.</summary>
	[AddComponentMenu("")]
	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			// Time.deltaTime is passed whatever useSmoothDeltaTime says; DOTween uses
			// Time.smoothDeltaTime when that flag is set.
			DOTween.Tick(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
			// Fixed tweens are ticked here, once per frame with the frame's delta time; DOTween
			// ticks them in FixedUpdate with the fixed time step.
			DOTween.Tick(UpdateType.Fixed, Time.deltaTime, Time.unscaledDeltaTime);
		}
		void LateUpdate() { DOTween.Tick(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime); }

		internal IEnumerator WaitFor(Tween t, Func<Tween, bool> done)
		{
			while (t.active && !done(t)) yield return null;
		}
	}

	/// <summary>Ease curves (Robert Penner's), exact at 0 and 1.</summary>
	public static class EaseManager
	{
		const float PiOver2 = (float)(Math.PI / 2), Pi = (float)Math.PI, TwoPi = (float)(Math.PI * 2);

		public static float Evaluate(Ease ease, float t, float overshoot, float period = 0)
		{
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			if (ease == Ease.Unset) ease = DOTween.defaultEaseType;
			switch (ease)
			{
				case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
				case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Pi * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: { float f = t - 1f; return f * f * f + 1f; }
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: { float f = t - 1f; return 1f - f * f * f * f; }
				case Ease.InOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float f = t - 1f; return 1f - 8f * f * f * f * f; }
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: { float f = t - 1f; return 1f + f * f * f * f * f; }
				case Ease.InOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float f = t - 1f; return 1f + 16f * f * f * f * f * f; }
				case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
				case Ease.OutCirc: { float f = t - 1f; return (float)Math.Sqrt(1 - f * f); }
				case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
				case Ease.InElastic: { float p = period > 0 ? period : 0.3f; return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - p / 4) * TwoPi / p)); }
				case Ease.OutElastic: { float p = period > 0 ? period : 0.3f; return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * TwoPi / p)) + 1f; }
				case Ease.InOutElastic:
					{
						float p = period > 0 ? period : 0.45f; float f = 2 * t - 1;
						if (f < 0) return -0.5f * (float)(Math.Pow(2, 10 * f) * Math.Sin((f - p / 4) * TwoPi / p));
						return 0.5f * (float)(Math.Pow(2, -10 * f) * Math.Sin((f - p / 4) * TwoPi / p)) + 1f;
					}
				case Ease.InBack: return t * t * ((overshoot + 1f) * t - overshoot);
				case Ease.OutBack: { float f = t - 1f; return f * f * ((overshoot + 1f) * f + overshoot) + 1f; }
				case Ease.InOutBack:
					{
						float s = overshoot * 1.525f;
						if (t < 0.5f) { float f = 2 * t; return 0.5f * (f * f * ((s + 1) * f - s)); }
						float g = 2 * t - 2; return 0.5f * (g * g * ((s + 1) * g + s) + 2);
					}
				case Ease.InBounce: return 1f - Bounce(1f - t);
				case Ease.OutBounce: return Bounce(t);
				case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - Bounce(1f - 2 * t)) : 0.5f * Bounce(2 * t - 1) + 0.5f;
				case Ease.INTERNAL_Zero: return 1f;
				default: return t;
			}
		}

		static float Bounce(float t)
		{
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}

		internal static float Custom(EaseFunction f, float t, float duration, float overshoot, float period)
		{
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			return duration > 0 ? f(t * duration, duration, overshoot, period) : 1f;
		}
	}

	/// <summary>Settings of a tween (chainable, as DOTween's TweenSettingsExtensions).</summary>
	public static class TweenSettingsExtensions
	{
		public static T SetAutoKill<T>(this T t) where T : Tween { return SetAutoKill(t, true); }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t != null && t.active) t.autoKill = autoKillOnCompletion; return t; }
		public static T SetId<T>(this T t, object objectId) where T : Tween { if (t != null && t.active) t.id = objectId; return t; }
		public static T SetId<T>(this T t, string stringId) where T : Tween { if (t != null && t.active) t.stringId = stringId; return t; }
		public static T SetId<T>(this T t, int intId) where T : Tween { if (t != null && t.active) t.intId = intId; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null && t.active) t.target = target; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { return SetLoops(t, loops, t != null ? t.loopType : LoopType.Restart); }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t == null || !t.active || t.playedOnce) return t;
			t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
			t.loopType = loopType;
			return t;
		}
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null && t.active) { t.easeType = ease; t.customEase = null; } return t; }
		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (t != null && t.active) { t.easeType = ease; t.overshoot = overshoot; t.customEase = null; } return t; }
		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { if (t != null && t.active) { t.easeType = ease; t.overshoot = amplitude; t.period = period; t.customEase = null; } return t; }
		public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween { if (t != null && t.active) { t.easeType = Ease.INTERNAL_Custom; t.customEase = customEase; } return t; }
		/// <summary>
		/// Both SetRecyclable overloads return the tween unchanged in this stub; DOTween marks the
		/// tween to be pooled and reused after it is killed.
		/// </summary>
		public static T SetRecyclable<T>(this T t) where T : Tween { return t; }
		public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate; return t; }
		public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { if (t != null && t.active) t.updateType = updateType; return t; }
		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
		{
			if (t != null && t.active) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; }
			return t;
		}
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t == null || !t.active || t.playedOnce) return t;
			t.delay = delay;
			t.delayComplete = delay <= 0;
			t.elapsedDelay = 0;
			return t;
		}
		public static T SetRelative<T>(this T t) where T : Tween { return SetRelative(t, true); }
		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (t != null && t.active && !t.isFrom && !t.startupDone) t.isRelative = isRelative; return t; }

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
		public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPlay = action; return t; }
		public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPause = action; return t; }
		public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onRewind = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onUpdate = action; return t; }
		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStepComplete = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onKill = action; return t; }
		public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { if (t != null && t.active) t.onWaypointChange = action; return t; }

		public static T From<T>(this T t) where T : Tweener { if (t != null && t.active) t.DoFrom(false); return t; }
		public static T From<T>(this T t, bool isRelative) where T : Tweener { if (t != null && t.active) t.DoFrom(isRelative); return t; }

		// ---- sequences ----
		static bool Open(Sequence s) { return s != null && s.active && !s.playedOnce; }

		public static Sequence Append(this Sequence s, Tween t) { if (Open(s)) s.InsertTween(s.duration, t); return s; }
		public static Sequence Join(this Sequence s, Tween t) { if (Open(s)) s.InsertTween(s.lastTweenInsertTime, t); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { if (Open(s)) s.InsertTween(atPosition, t); return s; }
		public static Sequence Prepend(this Sequence s, Tween t)
		{
			if (!Open(s) || t == null || !t.active || t.isSequenced) return s;
			s.Shift(t.SequencedDuration);
			s.InsertTween(0, t);
			return s;
		}
		public static Sequence AppendInterval(this Sequence s, float interval) { if (Open(s)) s.duration += interval; return s; }
		public static Sequence PrependInterval(this Sequence s, float interval) { if (Open(s)) s.Shift(interval); return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			if (Open(s) && callback != null) s.AddItem(new Sequence.Item { start = s.duration, callback = callback });
			return s;
		}
		public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
		{
			if (Open(s) && callback != null) s.AddItem(new Sequence.Item { start = 0, callback = callback });
			return s;
		}
		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
		{
			if (Open(s) && callback != null) s.AddItem(new Sequence.Item { start = atPosition, callback = callback });
			return s;
		}
	}

	/// <summary>Control and state of a tween (as DOTween's TweenExtensions).</summary>
	public static class TweenExtensions
	{
		static bool Ok(Tween t) { return t != null && t.active && !t.isSequenced; }

		public static void Complete(this Tween t) { Complete(t, false); }
		public static void Complete(this Tween t, bool withCallbacks) { if (Ok(t)) t.DoComplete(withCallbacks); }
		public static void Kill(this Tween t, bool complete = false)
		{
			if (!Ok(t)) return;
			if (complete) t.DoComplete(true);
			t.DoKill();
		}
		public static void Flip(this Tween t) { if (Ok(t)) t.isBackwards = !t.isBackwards; }
		public static void ForceInit(this Tween t) { if (Ok(t) && !t.startupDone) { t.startupDone = true; t.Startup(); } }
		public static void Goto(this Tween t, float to, bool andPlay = false)
		{
			if (!Ok(t)) return;
			t.delayComplete = true;
			t.FirstPlay();
			t.Goto(to);
			if (!t.active) return;
			if (t.isComplete) { t.isPlaying = false; if (t.autoKill) t.DoKill(); }
			else if (andPlay) t.Play(); else t.Pause();
		}
		public static T Pause<T>(this T t) where T : Tween
		{
			if (Ok(t) && t.isPlaying) { t.isPlaying = false; Tween.Fire(t.onPause); }
			return t;
		}
		public static T Play<T>(this T t) where T : Tween
		{
			if (Ok(t) && !t.isPlaying && !(t.isComplete && !t.isBackwards))
			{
				t.isPlaying = true;
				if (t.playedOnce) Tween.Fire(t.onPlay);
			}
			return t;
		}
		public static void PlayBackwards(this Tween t) { if (Ok(t)) { t.isBackwards = true; if (t.fullPosition > 0) { t.isComplete = false; t.Play(); } } }
		public static void PlayForward(this Tween t) { if (Ok(t)) { t.isBackwards = false; t.Play(); } }
		public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
		{
			if (!Ok(t)) return;
			if (changeDelayTo >= 0) t.delay = changeDelayTo;
			t.isBackwards = false;
			t.DoRewind(includeDelay);
			t.isPlaying = true;
		}
		public static void Rewind(this Tween t, bool includeDelay = true)
		{
			if (!Ok(t)) return;
			t.DoRewind(includeDelay);
			t.isPlaying = false;
			Tween.Fire(t.onRewind);
		}
		public static void SmoothRewind(this Tween t) { PlayBackwards(t); }
		public static void TogglePause(this Tween t) { if (!Ok(t)) return; if (t.isPlaying) t.Pause(); else t.Play(); }

		public static YieldInstruction WaitForCompletion(this Tween t) { return Wait(t, x => x.isComplete); }
		public static YieldInstruction WaitForKill(this Tween t) { return Wait(t, x => false); }
		public static YieldInstruction WaitForRewind(this Tween t) { return Wait(t, x => x.playedOnce && x.fullPosition <= 0 && !x.isPlaying); }
		public static YieldInstruction WaitForStart(this Tween t) { return Wait(t, x => x.playedOnce); }
		static YieldInstruction Wait(Tween t, Func<Tween, bool> done)
		{
			if (t == null || !t.active) return null;
			return DOTween.EnsureComponent().StartCoroutine(DOTween.EnsureComponent().WaitFor(t, done));
		}

		public static int CompletedLoops(this Tween t) { return t != null && t.active ? t.completedLoops : 0; }
		public static float Delay(this Tween t) { return t != null && t.active ? t.delay : 0; }
		public static float ElapsedDelay(this Tween t) { return t != null && t.active ? t.elapsedDelay : 0; }
		public static float Duration(this Tween t, bool includeLoops = true)
		{
			if (t == null || !t.active) return 0;
			return includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops) : t.duration;
		}
		public static float Elapsed(this Tween t, bool includeLoops = true)
		{
			if (t == null || !t.active) return 0;
			if (includeLoops) return t.fullPosition;
			return t.duration > 0 ? t.fullPosition - t.duration * Math.Min(t.completedLoops, Math.Max(0, (t.loops < 0 ? int.MaxValue : t.loops) - 1)) : 0;
		}
		public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
		{
			float d = Duration(t, includeLoops);
			return d > 0 && !float.IsInfinity(d) ? Elapsed(t, includeLoops) / d : 0;
		}
		public static float ElapsedDirectionalPercentage(this Tween t) { float p = ElapsedPercentage(t, false); return t != null && t.isBackwards ? 1 - p : p; }
		public static bool IsActive(this Tween t) { return t != null && t.active; }
		public static bool IsBackwards(this Tween t) { return t != null && t.active && t.isBackwards; }
		public static bool IsComplete(this Tween t) { return t != null && t.active && t.isComplete; }
		public static bool IsInitialized(this Tween t) { return t != null && t.active && t.startupDone; }
		public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }
		public static int Loops(this Tween t) { return t != null && t.active ? t.loops : 0; }
	}
}
