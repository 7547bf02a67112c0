// Stand-in of DOTween's shortcuts (ShortcutExtensions for Transform/Camera/Material/..., ShortcutExtensions43 for SpriteRenderer,
// ShortcutExtensions46 for the UI): a plain replacement that lets the project's code run; not the real library.
// Each shortcut tweens a property of its target (the tween's target, for Kill/DOKill by target). Paths are followed as straight
// segments, shakes and punches as damped waves; the end values are exact.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>Builds the value tweens (interpolation of each kind of value).</summary>
	internal static class Plug
	{
		internal static float L(float a, float b, float e) { return e == 1f ? b : a + (b - a) * e; }
		internal static Vector2 L(Vector2 a, Vector2 b, float e) { return e == 1f ? b : new Vector2(L(a.x, b.x, e), L(a.y, b.y, e)); }
		internal static Vector3 L(Vector3 a, Vector3 b, float e) { return e == 1f ? b : new Vector3(L(a.x, b.x, e), L(a.y, b.y, e), L(a.z, b.z, e)); }
		internal static Color L(Color a, Color b, float e) { return e == 1f ? b : new Color(L(a.r, b.r, e), L(a.g, b.g, e), L(a.b, b.b, e), L(a.a, b.a, e)); }

		internal static TweenerCore<T1, T2, TO> Make<T1, T2, TO>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
			Func<T1, T2> toStart, Func<T2, T2, float, T1> evaluate, Func<T2, T2, T2> add, Func<T2, T2, T2> sub) where TO : struct, IPlugOptions
		{
			var t = new TweenerCore<T1, T2, TO>(getter, setter, endValue, duration, toStart, evaluate, add, sub);
			DOTween.Register(t);
			return t;
		}

		internal static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> g, DOSetter<float> s, float end, float d)
		{ return Make<float, float, FloatOptions>(g, s, end, d, v => v, L, (a, b) => a + b, (a, b) => a - b); }
		internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d)
		{ return Make<Vector2, Vector2, VectorOptions>(g, s, end, d, v => v, L, (a, b) => new Vector2(a.x + b.x, a.y + b.y), (a, b) => new Vector2(a.x - b.x, a.y - b.y)); }
		internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d)
		{ return Make<Vector3, Vector3, VectorOptions>(g, s, end, d, v => v, L, (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z), (a, b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z)); }
		internal static TweenerCore<Color, Color, ColorOptions> Col(DOGetter<Color> g, DOSetter<Color> s, Color end, float d)
		{ return Make<Color, Color, ColorOptions>(g, s, end, d, v => v, L, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a), (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a)); }
		/// <summary>Only the alpha moves; the colour channels stay as they are at each step.</summary>
		internal static TweenerCore<Color, Color, ColorOptions> Alpha(DOGetter<Color> g, DOSetter<Color> s, float endAlpha, float d)
		{
			Color end = new Color(0, 0, 0, endAlpha);
			var t = Make<Color, Color, ColorOptions>(g, null, end, d, v => v, (a, b, e) => new Color(a.r, a.g, a.b, L(a.a, b.a, e)), null, null);
			t.setter = v => { Color c = g(); c.a = v.a; s(c); };
			t.plugOptions.alphaOnly = true;
			return t;
		}
		/// <summary>Text typed in: the end text's characters replace the start text's, from the left.</summary>
		internal static TweenerCore<string, string, StringOptions> Text(DOGetter<string> g, DOSetter<string> s, string end, float d)
		{
			return Make<string, string, StringOptions>(g, s, end ?? "", d, v => v ?? "", (a, b, e) =>
			{
				if (e >= 1f) return b;
				int n = (int)Math.Round(b.Length * Math.Max(0f, e));
				return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : "");
			}, (a, b) => a + b, null);
		}

		/// <summary>A point along the polyline through the points, at fraction e of its length.</summary>
		internal static Vector3 Along(Vector3[] pts, float e)
		{
			if (pts.Length == 0) return Vector3.zero;
			if (e >= 1f) return pts[pts.Length - 1];
			if (e <= 0f || pts.Length == 1) return pts[0];
			float total = 0;
			for (int i = 1; i < pts.Length; i++) total += Vector3.Distance(pts[i - 1], pts[i]);
			float want = total * e;
			for (int i = 1; i < pts.Length; i++)
			{
				float seg = Vector3.Distance(pts[i - 1], pts[i]);
				if (want <= seg && seg > 0) return L(pts[i - 1], pts[i], want / seg);
				want -= seg;
			}
			return pts[pts.Length - 1];
		}

		internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Path(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3[] path, float d)
		{
			Vector3[] way = path ?? new Vector3[0];
			return Make<Vector3, Vector3[], Vector3ArrayOptions>(g, s, way, d, v =>
			{
				Vector3[] all = new Vector3[way.Length + 1];
				all[0] = v;
				Array.Copy(way, 0, all, 1, way.Length);
				return all;
			}, (a, b, e) => Along(a, e), null, null);
		}

		/// <summary>A damped wave around the start (shake: irregular, punch: along the direction); exactly the start at the end.</summary>
		internal static TweenerCore<Vector3, Vector3, VectorOptions> Wave(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 strength, float d,
			int vibrato, bool shake, bool fadeOut, float elasticity)
		{
			float cycles = Math.Max(1, vibrato) * Math.Max(d, 0.1f);
			var t = Make<Vector3, Vector3, VectorOptions>(g, s, Vector3.zero, d, v => v, null, null, null);
			t.evaluate = (a, b, e) =>
			{
				if (e >= 1f || e <= 0f) return a;
				float damp = shake ? (fadeOut ? 1f - e : 1f) : (1f - e) * Mathf.Clamp01(elasticity + 0.2f);
				float w = e * cycles * (float)Math.PI * 2f;
				if (!shake) { float k = (float)Math.Sin(w) * damp; return new Vector3(a.x + strength.x * k, a.y + strength.y * k, a.z + strength.z * k); }
				return new Vector3(a.x + strength.x * damp * (float)Math.Sin(w + 0.3f), a.y + strength.y * damp * (float)Math.Sin(1.3f * w + 1.1f),
					a.z + strength.z * damp * (float)Math.Sin(0.7f * w + 2.0f));
			};
			t.easeType = Ease.Linear;
			return t;
		}

		/// <summary>Euler rotation: Fast takes the shortest way on each axis; the others turn the whole way given.</summary>
		internal static TweenerCore<Vector3, Vector3, QuaternionOptions> Rotate(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, RotateMode mode)
		{
			var t = Make<Vector3, Vector3, QuaternionOptions>(g, s, end, d, v => v, L, (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z), null);
			t.plugOptions.rotateMode = mode;
			if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) t.isRelative = true;
			t.onStartup = tw =>
			{
				if (tw.plugOptions.rotateMode != RotateMode.Fast || tw.isRelative) return;
				Vector3 a = tw.startValue, b = tw.endValue;
				tw.endValue = new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
			};
			return t;
		}

		internal static T On<T>(T t, object target) where T : Tween { t.target = target; return t; }
		internal static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
		internal static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v; }
		internal static Vector2 Snap(Vector2 v, bool snapping) { return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v; }
	}

	public static class ShortcutExtensions
	{
		// ---- Transform: position ----
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.position, v => target.position = Plug.Snap(v, snapping), endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.position, v => { Vector3 p = target.position; p.x = Plug.Snap(v.x, snapping); target.position = p; }, new Vector3(endValue, 0, 0), duration), target).Axis(0); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.position, v => { Vector3 p = target.position; p.y = Plug.Snap(v.y, snapping); target.position = p; }, new Vector3(0, endValue, 0), duration), target).Axis(1); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.position, v => { Vector3 p = target.position; p.z = Plug.Snap(v.z, snapping); target.position = p; }, new Vector3(0, 0, endValue), duration), target).Axis(2); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.localPosition, v => target.localPosition = Plug.Snap(v, snapping), endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.localPosition, v => { Vector3 p = target.localPosition; p.x = Plug.Snap(v.x, snapping); target.localPosition = p; }, new Vector3(endValue, 0, 0), duration), target).Axis(0); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.localPosition, v => { Vector3 p = target.localPosition; p.y = Plug.Snap(v.y, snapping); target.localPosition = p; }, new Vector3(0, endValue, 0), duration), target).Axis(1); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.localPosition, v => { Vector3 p = target.localPosition; p.z = Plug.Snap(v.z, snapping); target.localPosition = p; }, new Vector3(0, 0, endValue), duration), target).Axis(2); }
		/// <summary>
		/// In DOTween a blendable move adds only its change each frame, so it can run alongside
		/// other blendable tweens on the same transform. Here it is a plain relative DOMove that
		/// sets the whole position. Two such tweens running together would overwrite each other
		/// instead of adding up.
		/// </summary>
		public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
		{ return DOMove(target, byValue, duration, snapping).SetRelative(); }
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
		{ return DOLocalMove(target, byValue, duration, snapping).SetRelative(); }

		/// <summary>A one-axis move: the other axes of the start are kept, only the given axis goes to the end value.</summary>
		static TweenerCore<Vector3, Vector3, VectorOptions> Axis(this TweenerCore<Vector3, Vector3, VectorOptions> t, int axis)
		{
			t.plugOptions.axisConstraint = axis == 0 ? AxisConstraint.X : axis == 1 ? AxisConstraint.Y : AxisConstraint.Z;
			Vector3 given = t.endValue;
			t.onStartup = tw =>
			{
				Vector3 e = tw.startValue;
				float g = axis == 0 ? tw.endValue.x : axis == 1 ? tw.endValue.y : tw.endValue.z;
				if (axis == 0) e.x = g; else if (axis == 1) e.y = g; else e.z = g;
				tw.endValue = e;
			};
			return t;
		}

		// ---- Transform: rotation, scale ----
		public static TweenerCore<Vector3, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{ return Plug.On(Plug.Rotate(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode), target); }
		public static TweenerCore<Vector3, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{ return Plug.On(Plug.Rotate(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode), target); }
		/// <summary>
		/// DOTween tweens the quaternion itself and returns a Quaternion tweener. This stub turns
		/// the end rotation into Euler angles and uses DORotate in Fast mode, which closes each
		/// axis on its own. The path of the turn can therefore differ from the library's.
		/// </summary>
		public static TweenerCore<Vector3, Vector3, QuaternionOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{ return DORotate(target, endValue.eulerAngles, duration); }
		public static TweenerCore<Vector3, Vector3, QuaternionOptions> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{ return DOLocalRotate(target, endValue.eulerAngles, duration); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{ return Plug.On(Plug.V3(() => target.localScale, v => target.localScale = v, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{ return DOScale(target, new Vector3(endValue, endValue, endValue), duration); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
		{ return Plug.On(Plug.V3(() => target.localScale, v => { Vector3 s = target.localScale; s.x = v.x; target.localScale = s; }, new Vector3(endValue, 0, 0), duration), target).Axis(0); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
		{ return Plug.On(Plug.V3(() => target.localScale, v => { Vector3 s = target.localScale; s.y = v.y; target.localScale = s; }, new Vector3(0, endValue, 0), duration), target).Axis(1); }
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleZ(this Transform target, float endValue, float duration)
		{ return Plug.On(Plug.V3(() => target.localScale, v => { Vector3 s = target.localScale; s.z = v.z; target.localScale = s; }, new Vector3(0, 0, endValue), duration), target).Axis(2); }

		// ---- Transform: punch, shake, jump, path ----
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
		{ return Plug.On(Plug.Wave(() => target.localPosition, v => target.localPosition = Plug.Snap(v, snapping), punch, duration, vibrato, false, true, elasticity), target); }
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{ return Plug.On(Plug.Wave(() => target.localScale, v => target.localScale = v, punch, duration, vibrato, false, true, elasticity), target); }
		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{ return Plug.On(Plug.Wave(() => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, false, true, elasticity), target); }
		/// <summary>
		/// The randomness argument is ignored by every shake shortcut in this stub. DOTween uses it
		/// to vary the direction of each shake step at random. Here the shake is a fixed set of
		/// sine waves, so the same call always gives the same motion.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{ return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut); }
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{ return Plug.On(Plug.Wave(() => target.localPosition, v => target.localPosition = Plug.Snap(v, snapping), strength, duration, vibrato, true, fadeOut, 1), target); }
		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{ return DOShakeRotation(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut); }
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{ return Plug.On(Plug.Wave(() => target.localEulerAngles, v => target.localEulerAngles = v, strength, duration, vibrato, true, fadeOut, 1), target); }
		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{ return DOShakeScale(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut); }
		public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{ return Plug.On(Plug.Wave(() => target.localScale, v => target.localScale = v, strength, duration, vibrato, true, fadeOut, 1), target); }

		/// <summary>Moves to endValue in numJumps hops of height jumpPower (a Sequence, as in DOTween).</summary>
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{ return Jump(() => target.position, v => target.position = Plug.Snap(v, snapping), target, endValue, jumpPower, numJumps, duration); }
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{ return Jump(() => target.localPosition, v => target.localPosition = Plug.Snap(v, snapping), target, endValue, jumpPower, numJumps, duration); }
		static Sequence Jump(DOGetter<Vector3> g, DOSetter<Vector3> s, Transform target, Vector3 end, float power, int jumps, float duration)
		{
			int n = Math.Max(1, jumps);
			var t = Plug.V3(g, s, end, duration);
			t.evaluate = (a, b, e) =>
			{
				if (e >= 1f) return b;
				Vector3 p = Plug.L(a, b, e);
				float f = e * n - (float)Math.Floor(e * n);
				p.y += power * 4f * f * (1f - f);
				return p;
			};
			t.easeType = Ease.Linear;
			Sequence seq = DOTween.Sequence().Append(t);
			seq.target = target;
			return seq;
		}

		/// <summary>
		/// The pathType, pathMode, resolution and gizmoColor arguments are ignored here. The target
		/// always moves along straight segments at a steady speed by length. DOTween can instead
		/// follow curved paths such as CatmullRom, can orient along the path, and draws gizmos in
		/// the editor.
		/// </summary>
		public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
			PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{ return Plug.On(Plug.Path(() => target.position, v => target.position = v, path, duration), target); }
		public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
			PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{ return Plug.On(Plug.Path(() => target.localPosition, v => target.localPosition = v, path, duration), target); }

		// ---- Camera, Material ----
		public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
		{ return Plug.On(Plug.Float(() => target.orthographicSize, v => target.orthographicSize = v, endValue, duration), target); }
		public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration)
		{ return Plug.On(Plug.Float(() => target.fieldOfView, v => target.fieldOfView = v, endValue, duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Camera target, Color endValue, float duration)
		{ return Plug.On(Plug.Col(() => target.backgroundColor, v => target.backgroundColor = v, endValue, duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
		{ return Plug.On(Plug.Col(() => target.color, v => target.color = v, endValue, duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration)
		{ return Plug.On(Plug.Alpha(() => target.color, v => target.color = v, endValue, duration), target); }
		public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
		{ return Plug.On(Plug.Float(() => target.volume, v => target.volume = Mathf.Clamp01(v), Mathf.Clamp01(endValue), duration), target); }

		// ---- by target (Component or Material) ----
		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
		public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }
		public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
		public static int DOPause(this Component target) { return DOTween.Pause(target); }
		public static int DOPlay(this Component target) { return DOTween.Play(target); }
		public static int DORestart(this Component target, bool includeDelay = true) { return DOTween.Restart(target, includeDelay); }
		public static int DORewind(this Component target, bool includeDelay = true) { return DOTween.Rewind(target, includeDelay); }
		public static int DOTogglePause(this Component target) { return DOTween.TogglePause(target); }
		public static int DOGoto(this Component target, float to, bool andPlay = false) { return DOTween.Goto(target, to, andPlay); }
	}

	public static class ShortcutExtensions43
	{
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
		{ return Plug.On(Plug.Col(() => target.color, v => target.color = v, endValue, duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
		{ return Plug.On(Plug.Alpha(() => target.color, v => target.color = v, endValue, duration), target); }
	}

	public static class ShortcutExtensions46
	{
		public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
		{ return Plug.On(Plug.Float(() => target.alpha, v => target.alpha = v, endValue, duration), target); }

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
		{ return Plug.On(Plug.Col(() => target.color, v => target.color = v, endValue, duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
		{ return Plug.On(Plug.Alpha(() => target.color, v => target.color = v, endValue, duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) { return DOColor((Graphic)target, endValue, duration); }
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) { return DOFade((Graphic)target, endValue, duration); }
		public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
		{ return Plug.On(Plug.Float(() => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration) { return DOColor((Graphic)target, endValue, duration); }
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) { return DOFade((Graphic)target, endValue, duration); }
		/// <summary>
		/// Only richTextEnabled and scrambleMode are stored in this stub, and evaluation reads
		/// neither of them. scrambleChars is dropped. The text types in plainly, with rich-text
		/// tags counted as ordinary characters. DOTween instead fills the part not yet typed with
		/// scramble characters when a scramble mode is set.
		/// </summary>
		public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
			ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			var t = Plug.On(Plug.Text(() => target.text, v => target.text = v, endValue, duration), target);
			t.plugOptions.richTextEnabled = richTextEnabled;
			t.plugOptions.scrambleMode = scrambleMode;
			t.easeType = Ease.Linear;
			return t;
		}
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Outline target, Color endValue, float duration)
		{ return Plug.On(Plug.Col(() => target.effectColor, v => target.effectColor = v, endValue, duration), target); }
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Outline target, float endValue, float duration)
		{ return Plug.On(Plug.Alpha(() => target.effectColor, v => target.effectColor = v, endValue, duration), target); }

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V2(() => target.anchoredPosition, v => target.anchoredPosition = Plug.Snap(v, snapping), endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			var t = Plug.On(Plug.V2(() => target.anchoredPosition, v => { Vector2 p = target.anchoredPosition; p.x = Plug.Snap(v.x, snapping); target.anchoredPosition = p; }, new Vector2(endValue, 0), duration), target);
			t.onStartup = tw => tw.endValue = new Vector2(endValue, tw.startValue.y);
			return t;
		}
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			var t = Plug.On(Plug.V2(() => target.anchoredPosition, v => { Vector2 p = target.anchoredPosition; p.y = Plug.Snap(v.y, snapping); target.anchoredPosition = p; }, new Vector2(0, endValue), duration), target);
			t.onStartup = tw => tw.endValue = new Vector2(tw.startValue.x, endValue);
			return t;
		}
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V3(() => target.anchoredPosition3D, v => target.anchoredPosition3D = Plug.Snap(v, snapping), endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V2(() => target.sizeDelta, v => target.sizeDelta = Plug.Snap(v, snapping), endValue, duration), target); }
		public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
		{
			return Plug.On(Plug.Wave(() => target.anchoredPosition, v => target.anchoredPosition = Plug.Snap((Vector2)v, snapping), punch, duration, vibrato, false, true, elasticity), target);
		}
		/// <summary>
		/// As with the transform shakes, randomness is ignored here. The shake runs on x and y
		/// only, as fixed waves.
		/// </summary>
		public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			return Plug.On(Plug.Wave(() => target.anchoredPosition, v => target.anchoredPosition = Plug.Snap((Vector2)v, snapping), new Vector3(strength, strength, 0), duration, vibrato, true, fadeOut, 1), target);
		}

		/// <summary>
		/// The snapping argument is ignored by DONormalizedPos and both single-axis variants below.
		/// In DOTween it is passed on and rounds the tweened values.
		/// </summary>
		public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.V2(() => target.normalizedPosition, v => target.normalizedPosition = v, endValue, duration), target); }
		public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.Float(() => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration), target); }
		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.Float(() => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration), target); }
		public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
		{ return Plug.On(Plug.Float(() => target.value, v => target.value = Plug.Snap(v, snapping), endValue, duration), target); }
	}
}
