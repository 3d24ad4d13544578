// Stand-in for DOTween (Demigiant, namespace DG.Tweening): tweens and sequences that play from their creation, advance each frame on
// the game clock (EngineLoop.Frame, Time.deltaTime) through their ease, delay and loops, land on their end values and call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, OutSine, InOutSine, InCubic, InOutCubic, InExpo }
	public enum LoopType { Restart, Yoyo }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			EngineLoop.Frame += Update;
			EngineLoop.Resetting += tweens.Clear;
		}

		/// Recycling, safe mode and logging are settings of the real library's pools and logs: nothing to set up here.
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

		public static Sequence Sequence() { return new Sequence(); }

		static void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				try { t.Advance(Time.deltaTime); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}

	public abstract class Tween
	{
		internal float duration, delay, elapsed;  // elapsed counts from creation, delay included
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true, started, done, active = true;
		internal TweenCallback onComplete;

		protected Tween() { DOTween.tweens.Add(this); }

		/// True when the tween's target was destroyed.
		internal abstract bool Gone { get; }
		/// Takes the start values (when the delay is over, as DOTween does).
		internal abstract void Startup();
		/// Shows the tween at this position (0..duration) of one loop.
		internal abstract void Goto(float position);

		internal void Advance(float dt)
		{
			if (!active || done) return;
			if (Gone) { Kill(); return; }
			elapsed += dt;
			if (elapsed < delay) return;
			Start();
			float t = elapsed - delay;
			if (loops >= 0 && t >= duration * loops) { Complete(); return; }
			int loop = duration > 0f ? (int)(t / duration) : 0;
			float p = t - loop * duration;
			Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - p : p);
		}

		internal void Start()
		{
			if (!started) { started = true; Startup(); }
		}

		/// The eased fraction (0..1) at this position.
		internal float Eased(float position)
		{
			float f = duration > 0f ? Mathf.Clamp(position / duration, 0f, 1f) : 1f;
			switch (ease)
			{
				case Ease.Linear: return f;
				case Ease.OutSine: return (float)Math.Sin(f * Math.PI / 2);
				case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * f) - 1));
				case Ease.InCubic: return f * f * f;
				case Ease.InOutCubic: return f < 0.5f ? 4f * f * f * f : 1f - (float)Math.Pow(2 - 2 * f, 3) / 2f;
				case Ease.InExpo: return f <= 0f ? 0f : (float)Math.Pow(2, 10 * (f - 1));
				default: return f * (2f - f); // OutQuad, DOTween's default ease
			}
		}

		/// Jumps to the end and calls OnComplete (tweens looping for ever cannot be completed).
		public void Complete()
		{
			if (!active || done || loops < 0) return;
			Start();
			Goto(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : duration);
			done = true;
			if (onComplete != null) onComplete();
			if (autoKill) Kill();
		}

		public void Kill(bool complete = false)
		{
			if (complete) Complete();
			active = false;
			DOTween.tweens.Remove(this);
		}
	}

	/// A tween of one value of one target.
	public sealed class Tweener : Tween
	{
		readonly UnityEngine.Object target;
		readonly Func<Action<float>> setup;
		Action<float> apply;

		/// setup takes the start values and gives what sets the target at an eased fraction.
		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
		}

		internal override bool Gone { get { return target == null; } }
		internal override void Startup() { apply = setup(); }
		internal override void Goto(float position) { apply(Eased(position)); }
	}

	/// Tweens played one after the other.
	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		float last;

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t)
		{
			DOTween.tweens.Remove(t);
			items.Add(new KeyValuePair<float, Tween>(duration + t.delay, t));
			duration += t.delay + t.duration;
			return this;
		}

		internal override bool Gone { get { return items.Exists(i => i.Value.Gone); } }
		internal override void Startup() { }

		/// Shows each tween whose span the move from the last position to this one crosses, in order (in reverse order going back).
		internal override void Goto(float position)
		{
			float p = Eased(position) * duration, from = Math.Min(p, last), to = Math.Max(p, last);
			bool forward = p >= last;
			last = p;
			for (int n = 0; n < items.Count; n++)
			{
				KeyValuePair<float, Tween> i = items[forward ? n : items.Count - 1 - n];
				if (i.Key > to || i.Key + i.Value.duration < from) continue;
				i.Value.Start();
				i.Value.Goto(Mathf.Clamp(p - i.Key, 0f, i.Value.duration));
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		/// Tweens play from their creation (DOTween's autoPlay), so Play keeps them playing.
		public static T Play<T>(this T t) where T : Tween { return t; }
	}
}
