// Stand-in for the DOTween plug-in (DG.Tweening): value tweens, sequences, easing, loops and callbacks,
// advanced each frame by one hidden runner object that is kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// DOTween's own Ease enum also has Expo, Elastic, Bounce, Flash and other eases that this
	/// stub's enum lacks, so code that names them will not compile against it.
	/// </summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack }
	public enum LoopType { Restart, Yoyo, Incremental }
	/// <summary>
	/// DOTween's RotateMode also has FastBeyond360 and WorldAxisAdd, which this stub lacks.
	/// </summary>
	public enum RotateMode { Fast, LocalAxisAdd }

	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public abstract class Tween
	{
		internal object m_target;
		internal int m_loops = 1;                // -1: forever
		internal LoopType m_loopType = LoopType.Restart;
		internal Ease m_ease = Ease.OutQuad;
		internal bool m_autoKill = true;
		internal Sequence m_parent;
		internal bool m_active = true, m_started, m_complete;
		internal float m_elapsed;                // time since the tween was started
		internal TweenCallback m_onComplete, m_onUpdate;

		internal abstract float Duration { get; }
		internal abstract void Startup();
		/// Shows the tween at a time inside one loop.
		internal abstract void Apply(float pos, int loop);

		/// One loop counted once even when the tween loops forever (as inside a sequence).
		internal float Span { get { return Duration * Math.Max(m_loops, 1); } }

		public bool IsPlaying() { return m_active && !m_complete; }

		/// Stops the tween; with complete it jumps to its end first (firing OnComplete).
		public void Kill(bool complete = false)
		{
			if (!m_active) return;
			if (complete && !m_complete) Goto(Span);
			m_active = false;
		}

		internal void Tick(float dt)
		{
			UnityEngine.Object target = m_target as UnityEngine.Object;
			if (m_target is UnityEngine.Object && target == null) { m_active = false; return; }
			if (m_complete) return;
			m_elapsed += dt;
			Goto(m_elapsed);
			if (m_complete && m_autoKill) m_active = false;
		}

		/// Shows the tween t seconds after its start, loops included, and fires its callbacks.
		internal void Goto(float t)
		{
			if (!m_started) { m_started = true; Startup(); }
			float d = Duration;
			bool done;
			int loop;
			float pos;
			if (d <= 0f) { done = true; loop = Math.Max(m_loops, 1) - 1; pos = 0f; }
			else if (m_loops >= 0 && t >= d * m_loops) { done = true; loop = Math.Max(m_loops, 1) - 1; pos = d; }
			else { done = false; loop = (int)(t / d); pos = t - loop * d; }
			bool forward = m_loopType != LoopType.Yoyo || loop % 2 == 0;
			Apply(forward ? pos : d - pos, loop);
			if (m_onUpdate != null) m_onUpdate();
			if (!done) { m_complete = false; return; }
			if (m_complete) return;
			m_complete = true;
			if (m_onComplete != null) m_onComplete();
		}
	}

	public abstract class Tweener : Tween
	{
		internal float m_duration;
		internal override float Duration { get { return m_duration; } }
	}

	/// Tweens a value between the one it has when the tween starts and an end value.
	internal sealed class ValueTweener<T> : Tweener
	{
		readonly DOGetter<T> m_getter;
		readonly DOSetter<T> m_setter;
		readonly Func<T, T, float, T> m_lerp;
		internal T m_start, m_end;
		internal Action m_onStartup;

		internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			m_getter = getter; m_setter = setter; m_end = end; m_duration = duration; m_lerp = lerp;
		}

		internal override void Startup()
		{
			if (m_onStartup != null) m_onStartup();
			m_start = m_getter();
		}

		internal override void Apply(float pos, int loop)
		{
			float e = EaseMath.Evaluate(m_ease, m_duration > 0f ? pos / m_duration : 1f);
			if (m_loopType == LoopType.Incremental) e += loop;
			m_setter(m_lerp(m_start, m_end, e));
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item { public Tween tween; public float start; public float last = -1f; }

		readonly List<Item> m_items = new List<Item>();
		float m_end, m_lastStart, m_lastPos;
		int m_lastLoop = -1;

		internal Sequence() { m_ease = Ease.Linear; }

		internal override float Duration
		{
			get
			{
				float d = m_end;
				foreach (Item it in m_items) d = Math.Max(d, it.start + it.tween.Span);
				return d;
			}
		}

		internal override void Startup() { }

		Sequence Put(Tween t, float at)
		{
			if (t == null) return this;
			DOTween.Detach(t);
			t.m_parent = this;
			int index = m_items.FindIndex(it => it.start > at);   // kept in start order, ties in insertion order
			m_items.Insert(index < 0 ? m_items.Count : index, new Item { tween = t, start = at });
			m_lastStart = at;
			m_end = Math.Max(m_end, at + t.Span);
			return this;
		}

		public Sequence Append(Tween t) { return Put(t, Duration); }
		public Sequence Join(Tween t) { return Put(t, m_lastStart); }
		public Sequence Insert(float atPosition, Tween t) { return Put(t, atPosition); }
		public Sequence AppendInterval(float interval) { m_end = Duration + interval; return this; }

		/// <summary>
		/// In DOTween, SetEase on a sequence eases its whole timeline. This stub passes the
		/// position to the items unchanged, so a sequence's ease has no effect.
		/// </summary>
		internal override void Apply(float pos, int loop)
		{
			if (m_lastLoop >= 0 && loop != m_lastLoop && m_loopType != LoopType.Yoyo)
			{
				// a new loop starts over: show every started item at its beginning, last one first
				for (int i = m_items.Count - 1; i >= 0; i--) Show(m_items[i], 0f);
				m_lastPos = 0f;
			}
			m_lastLoop = loop;
			bool forward = pos >= m_lastPos;
			for (int k = 0; k < m_items.Count; k++)
			{
				Item it = m_items[forward ? k : m_items.Count - 1 - k];
				Show(it, pos - it.start);
			}
			m_lastPos = pos;
		}

		static void Show(Item it, float local)
		{
			if (!it.tween.m_active) return;
			if (local < 0f && !it.tween.m_started) return;
			float q = Mathf.Clamp(local, 0f, it.tween.Span);
			if (it.tween.m_started && q == it.last) return;
			it.last = q;
			it.tween.Goto(q);
		}
	}

	/// Settings that SetAs copies onto tweens.
	public class TweenParams
	{
		internal bool? m_autoKill;

		/// <summary>
		/// DOTween's TweenParams also holds ease, loops, delay, callbacks and more for SetAs to
		/// copy. This stub keeps only auto-kill, so SetAs copies nothing else.
		/// </summary>
		public TweenParams SetAutoKill(bool autoKillOnCompletion = true) { m_autoKill = autoKillOnCompletion; return this; }
		/// Forgets every setting.
		public TweenParams Clear() { m_autoKill = null; return this; }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_loops = loops < 0 ? -1 : Math.Max(loops, 1); return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.SetLoops(loops); t.m_loopType = loopType; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.m_autoKill = autoKillOnCompletion; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_onComplete = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.m_onUpdate = action; return t; }
		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
		{
			if (tweenParams != null && tweenParams.m_autoKill.HasValue) t.m_autoKill = tweenParams.m_autoKill.Value;
			return t;
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> s_tweens = new List<Tween>();
		static Runner s_runner;

		/// The hidden object whose Update advances every tween.
		sealed class Runner : MonoBehaviour
		{
			void Update() { DOTween.Update(Time.deltaTime); }
		}

		internal static T Add<T>(T t, object target) where T : Tween
		{
			t.m_target = target;
			if (s_runner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideAndDontSave;
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_runner = go.AddComponent<Runner>();
			}
			s_tweens.Add(t);
			return t;
		}

		internal static void Detach(Tween t) { s_tweens.Remove(t); }

		static void Update(float dt)
		{
			foreach (Tween t in s_tweens.ToArray())
			{
				if (!t.m_active) continue;
				try { t.Tick(dt); }
				catch (Exception e) { t.m_active = false; Debug.LogException(e); }
			}
			s_tweens.RemoveAll(t => !t.m_active);
		}

		public static Sequence Sequence() { return Add(new Sequence(), null); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new ValueTweener<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped), null);
		}
		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Add(new ValueTweener<Color>(getter, setter, endValue, duration, Color.LerpUnclamped), null);
		}

		/// Tweens only the alpha of a color.
		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
		}

		/// Kills the running tweens of a target (a tween given as the target is killed itself).
		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in s_tweens.ToArray())
				if (t.m_active && (ReferenceEquals(t, targetOrId) || t.m_target != null && t.m_target.Equals(targetOrId))) { t.Kill(complete); n++; }
			Tween tween = targetOrId as Tween;
			if (n == 0 && tween != null && tween.m_parent == null && tween.m_active) { tween.Kill(complete); n++; }
			return n;
		}

		/// Puts the started tweens of a target back at their start.
		public static int Rewind(object targetOrId)
		{
			// DOTween's Rewind also pauses each tween. Nothing pauses here, so a rewound tween
			// plays again from its start on the next Update.
			int n = 0;
			foreach (Tween t in s_tweens.ToArray())
				if (t.m_active && t.m_started && Equals(t.m_target, targetOrId)) { t.m_elapsed = 0f; t.Goto(0f); n++; }
			return n;
		}

		public static int KillAll(bool complete = false)
		{
			int n = 0;
			foreach (Tween t in s_tweens.ToArray()) if (t.m_active) { t.Kill(complete); n++; }
			s_tweens.RemoveAll(t => !t.m_active);
			return n;
		}
	}

	/// The tween shortcuts on engine components; each tween's target is the component.
	public static class ShortcutExtensions
	{
		static Tweener Float(object target, DOGetter<float> g, DOSetter<float> s, float end, float duration)
		{
			return DOTween.Add(new ValueTweener<float>(g, s, end, duration, Mathf.LerpUnclamped), target);
		}
		static Tweener Vector(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float duration)
		{
			return DOTween.Add(new ValueTweener<Vector3>(g, s, end, duration, Vector3.LerpUnclamped), target);
		}
		static Tweener Tint(object target, DOGetter<Color> g, DOSetter<Color> s, Color end, float duration)
		{
			return DOTween.Add(new ValueTweener<Color>(g, s, end, duration, Color.LerpUnclamped), target);
		}
		static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }
		static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v; }

		/// Tweens toward the end color by adding its change to the current color, so it mixes with other blendable tweens.
		static Tweener Blend(object target, DOGetter<Color> g, DOSetter<Color> s, Color end, float duration)
		{
			Color applied = new Color(0f, 0f, 0f, 0f);
			ValueTweener<Color> t = null;
			t = new ValueTweener<Color>(() => applied, v => { s(g() + (v - applied)); applied = v; }, end, duration, Color.LerpUnclamped);
			t.m_onStartup = () => t.m_end = end - g();
			return DOTween.Add(t, target);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
		}
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
		}
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = Snap(x, snapping); target.localPosition = p; }, endValue, duration);
		}
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = Snap(y, snapping); target.localPosition = p; }, endValue, duration);
		}
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		/// Fast: to the given Euler angles the short way round; LocalAxisAdd: turns by them from the start rotation.
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			if (mode == RotateMode.LocalAxisAdd)
			{
				Quaternion from = Quaternion.identity;
				ValueTweener<Vector3> add = new ValueTweener<Vector3>(() => Vector3.zero, v => target.localRotation = from * Quaternion.Euler(v), endValue, duration, Vector3.LerpUnclamped);
				add.m_onStartup = () => from = target.localRotation;
				return DOTween.Add(add, target);
			}
			ValueTweener<Vector3> t = null;
			t = new ValueTweener<Vector3>(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, Vector3.LerpUnclamped);
			t.m_onStartup = () =>
			{
				Vector3 s = target.eulerAngles;
				t.m_end = new Vector3(s.x + Mathf.DeltaAngle(s.x, endValue.x), s.y + Mathf.DeltaAngle(s.y, endValue.y), s.z + Mathf.DeltaAngle(s.z, endValue.z));
			};
			return DOTween.Add(t, target);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
		}
		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return Tint(target, () => target.color, c => target.color = c, endValue, duration);
		}
		public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return Blend(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
		}
		public static Tweener DOBlendableColor(this Graphic target, Color endValue, float duration)
		{
			return Blend(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}

	internal static class EaseMath
	{
		const float Back = 1.70158f;

		/// Eased progress for a linear progress t in 0..1.
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
				case Ease.InQuad: return Power(t, 2);
				case Ease.InCubic: return Power(t, 3);
				case Ease.InQuart: return Power(t, 4);
				case Ease.OutCubic: return 1f - Power(1f - t, 3);
				case Ease.OutQuart: return 1f - Power(1f - t, 4);
				case Ease.InOutQuad: return InOut(t, 2);
				case Ease.InOutCubic: return InOut(t, 3);
				case Ease.InOutQuart: return InOut(t, 4);
				case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
				case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
				case Ease.InOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Power(2f - 2f * t, 2)) + 1f) / 2f;
				case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
				case Ease.OutBack: return 1f + (Back + 1f) * Power(t - 1f, 3) + Back * Power(t - 1f, 2);
				// DOTween's InOutBack multiplies the overshoot by 1.525 for this ease. This stub
				// reuses the plain Back value in both halves, so it overshoots less.
				case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2f * t) / 2f : 0.5f + Evaluate(Ease.OutBack, 2f * t - 1f) / 2f;
				default: return 1f - Power(1f - t, 2); // OutQuad, the default ease
			}
		}

		static float Power(float v, int n) { float r = 1f; for (int i = 0; i < n; i++) r *= v; return r; }
		static float InOut(float t, int n) { return t < 0.5f ? Power(2f * t, n) / 2f : 1f - Power(2f - 2f * t, n) / 2f; }
	}
}
