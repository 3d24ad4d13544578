// Stand-in for DOTween's shortcuts (Demigiant, namespace DG.Tweening): DOLocalMove, DOScale, DOScaleX, DOLocalRotate and DOPath on
// Transforms, DOColor and DOScale on 2D Toolkit sprites (DOTween's tk2d module); each tween takes its start value when it starts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum RotateMode { LocalAxisAdd }
	public enum PathType { CatmullRom }
	public enum PathMode { Sidescroller2D }

	public static class ShortcutExtensions
	{
		static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> setup) { return new Tweener(target, duration, setup); }

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return To(t, duration, () =>
			{
				Vector3 a = t.localPosition;
				return f =>
				{
					Vector3 v = a + (endValue - a) * f;
					t.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
				};
			});
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, duration, () => { Vector3 a = t.localScale; return f => t.localScale = a + (endValue - a) * f; });
		}

		public static Tweener DOScaleX(this Transform t, float endValue, float duration)
		{
			return To(t, duration, () =>
			{
				float a = t.localScale.x;
				return f => t.localScale = new Vector3(a + (endValue - a) * f, t.localScale.y, t.localScale.z);
			});
		}

		/// LocalAxisAdd: turns by endValue (Euler degrees, may pass 360) around the local axes from where it was.
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
		{
			return To(t, duration, () => { Quaternion a = t.localRotation; return f => t.localRotation = a * Quaternion.Euler(endValue * f); });
		}

		/// Moves (world position) at constant speed along a Catmull-Rom curve from where it is through the waypoints;
		/// each curve segment is measured in `resolution` pieces. Sidescroller2D only sets how a look-ahead would turn it (none here).
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
		{
			return To(t, duration, () =>
			{
				var p = new List<Vector3> { t.position };
				p.AddRange(path);
				var pts = new List<Vector3>();
				for (int i = 0; i + 1 < p.Count; i++)
					for (int k = 0; k < resolution; k++)
						pts.Add(CatmullRom(p[Math.Max(i - 1, 0)], p[i], p[i + 1], p[Math.Min(i + 2, p.Count - 1)], (float)k / resolution));
				pts.Add(p[p.Count - 1]);
				var len = new float[pts.Count];
				for (int i = 1; i < pts.Count; i++) len[i] = len[i - 1] + (pts[i] - pts[i - 1]).magnitude;
				return f =>
				{
					float d = f * len[len.Length - 1];
					int i = 1;
					while (i < pts.Count - 1 && len[i] < d) i++;
					float seg = len[i] - len[i - 1];
					t.position = seg > 0f ? pts[i - 1] + (pts[i] - pts[i - 1]) * ((d - len[i - 1]) / seg) : pts[i];
				};
			});
		}

		static Vector3 CatmullRom(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float s)
		{
			return 0.5f * (2f * b + (c - a) * s + (2f * a - 5f * b + 4f * c - d) * (s * s) + (3f * b - a - 3f * c + d) * (s * s * s));
		}

		public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
		{
			return To(target, duration, () =>
			{
				Color a = target.color;
				return f => target.color = new Color(a.r + (endValue.r - a.r) * f, a.g + (endValue.g - a.g) * f, a.b + (endValue.b - a.b) * f, a.a + (endValue.a - a.a) * f);
			});
		}

		public static Tweener DOScale(this tk2dBaseSprite target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => { Vector3 a = target.scale; return f => target.scale = a + (endValue - a) * f; });
		}
	}
}
