// Stands in for DOTween (DG.Tweening): a small working tween library. Tweens and sequences advance by
// game time in a component of the library's own, linearly, and apply their end value exactly when done.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear }
	public enum UpdateType { Normal, Fixed }

	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);

	public class Tween
	{
		internal UnityEngine.Object target;
		internal float duration;
		internal float elapsed;
		internal bool begun;
		internal bool paused;
		internal int loops = 1;
		internal UpdateType updateType = UpdateType.Normal;
		internal TweenCallback onComplete;
		internal Action begin = () => { };
		internal Action<float> apply = t => { };

		internal bool TargetGone { get { return (object)target != null && !target; } }

		/// <summary>Moves the tween to a time within one loop; the start value is taken on the first move.</summary>
		internal virtual void Goto(float time)
		{
			if (!begun) {
				begun = true;
				begin();
			}
			apply(duration <= 0f ? 1f : Mathf.Clamp01(time / duration));
		}

		/// <summary>Advances by the step; true once the tween has ended.</summary>
		internal bool Advance(float step)
		{
			elapsed += step;
			if (elapsed < duration) {
				Goto(elapsed);
				return false;
			}
			Goto(duration);
			if (--loops != 0) {
				elapsed = 0f;
				begun = false;
				return false;
			}
			onComplete?.Invoke();
			return true;
		}
	}

	public class Tweener : Tween { }

	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> tweens = new List<KeyValuePair<float, Tween>>();

		public Sequence Insert(float atPosition, Tween tween)
		{
			DOTween.tweens.Remove(tween);
			tweens.Add(new KeyValuePair<float, Tween>(atPosition, tween));
			duration = Math.Max(duration, atPosition + tween.duration);
			return this;
		}

		public Sequence Append(Tween tween) { return Insert(duration, tween); }

		public Sequence PrependInterval(float interval)
		{
			for (int i = 0; i < tweens.Count; i++) {
				tweens[i] = new KeyValuePair<float, Tween>(tweens[i].Key + interval, tweens[i].Value);
			}
			duration += interval;
			return this;
		}

		internal override void Goto(float time)
		{
			foreach (KeyValuePair<float, Tween> pair in tweens.Where(p => time >= p.Key && !p.Value.TargetGone).ToList()) {
				pair.Value.Goto(Math.Min(time - pair.Key, pair.Value.duration));
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// The ease is ignored, so every tween runs linearly; DOTween applies the ease given, and
		/// OutQuad when none is set.
		/// </summary>
		public static T SetEase<T>(this T tween, Ease ease) where T : Tween { return tween; }

		public static T SetUpdate<T>(this T tween, UpdateType updateType) where T : Tween
		{
			tween.updateType = updateType;
			return tween;
		}

		public static T SetLoops<T>(this T tween, int loops) where T : Tween
		{
			tween.loops = loops;
			return tween;
		}

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.onComplete = action;
			return tween;
		}
	}

	/// <summary>The library's own component, which drives the running tweens.</summary>
	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Advance(UpdateType.Normal); }
		void FixedUpdate() { DOTween.Advance(UpdateType.Fixed); }
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();
		static DOTweenComponent driver;

		internal static T Add<T>(T tween) where T : Tween
		{
			if (!driver) {
				tweens.Clear();
				GameObject holder = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(holder);
				driver = holder.AddComponent<DOTweenComponent>();
			}
			tweens.Add(tween);
			return tween;
		}

		internal static void Advance(UpdateType updateType)
		{
			foreach (Tween tween in tweens.Where(t => t.updateType == updateType && !t.paused).ToList()) {
				if (tween.TargetGone || !tweens.Contains(tween) || tween.Advance(Time.deltaTime)) {
					tweens.Remove(tween);
				}
			}
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static Tweener Tween<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			Tweener tween = new Tweener { target = target, duration = duration };
			T start = default(T);
			tween.begin = () => start = getter();
			tween.apply = t => setter(t >= 1f ? end : lerp(start, end, t));
			return Add(tween);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Tween(null, () => getter(), c => setter(c), endValue, duration, Color.Lerp);
		}

		internal static int Kill(UnityEngine.Object target)
		{
			return tweens.RemoveAll(t => (object)t.target == target);
		}

		internal static void Pause(UnityEngine.Object target, bool paused)
		{
			tweens.Where(t => (object)t.target == target).ToList().ForEach(t => t.paused = paused);
		}
	}

	public static class ShortcutExtensions
	{
		static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		/// <summary>
		/// snapping is ignored here; in DOTween it rounds the moved values to whole numbers.
		/// </summary>
		public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Tween(transform, () => transform.position, v => transform.position = v, endValue, duration, Lerp);
		}

		public static Tweener DOScaleY(this Transform transform, float endValue, float duration)
		{
			return DOTween.Tween(transform, () => transform.localScale.y, y => transform.localScale = new Vector3(transform.localScale.x, y, transform.localScale.z), endValue, duration, Lerp);
		}

		public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration)
		{
			return DOTween.Tween(transform, () => transform.localPosition.y, y => transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z), endValue, duration, Lerp);
		}

		public static Tweener DOMoveY(this Transform transform, float endValue, float duration)
		{
			return DOTween.Tween(transform, () => transform.position.y, y => transform.position = new Vector3(transform.position.x, y, transform.position.z), endValue, duration, Lerp);
		}

		/// <summary>Turns each angle the shorter way round.</summary>
		public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration)
		{
			return DOTween.Tween(transform, () => transform.eulerAngles, v => transform.eulerAngles = v, endValue, duration,
				(a, b, t) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * t, a.y + Mathf.DeltaAngle(a.y, b.y) * t, a.z + Mathf.DeltaAngle(a.z, b.z) * t));
		}

		/// <summary>Moves a body as MovePosition does: the next physics step gives it the velocity of the move.</summary>
		static void Move(Rigidbody2D body, Vector2 position)
		{
			body.moved += position - body.position;
			body.position = position;
		}

		public static Tweener DOMove(this Rigidbody2D body, Vector2 endValue, float duration)
		{
			return DOTween.Tween(body, () => body.position, v => Move(body, v), endValue, duration, (a, b, t) => (Vector2)Lerp(a, b, t));
		}

		public static Tweener DOMoveX(this Rigidbody2D body, float endValue, float duration)
		{
			return DOTween.Tween(body, () => body.position.x, x => Move(body, new Vector2(x, body.position.y)), endValue, duration, Lerp);
		}

		public static Tweener DOMoveY(this Rigidbody2D body, float endValue, float duration)
		{
			return DOTween.Tween(body, () => body.position.y, y => Move(body, new Vector2(body.position.x, y)), endValue, duration, Lerp);
		}

		public static void DOPause(this Rigidbody2D body) { DOTween.Pause(body, true); }
		public static void DOPlay(this Rigidbody2D body) { DOTween.Pause(body, false); }

		public static Tweener DOFade(this Material material, float endValue, float duration)
		{
			return DOTween.Tween(material, () => material.color.a, a => material.color = new Color(material.color.r, material.color.g, material.color.b, a), endValue, duration, Lerp);
		}

		public static Tweener DOFade(this AudioSource source, float endValue, float duration)
		{
			return DOTween.Tween(source, () => source.volume, v => source.volume = v, endValue, duration, Lerp);
		}

		/// <summary>Kills the component's tweens; with complete false their OnComplete is not called.</summary>
		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target); }
	}
}
