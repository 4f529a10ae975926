// The project's easing curves (BR.Easing), in Robert Penner's forms. Each is called as
// (t, totaltime, max, min[, s]): at t = 0 it gives min (the start value), at t = totaltime max
// (the end value).
using System;

namespace BR.Easing {
	public static class Easing {

		public static float InQuad(float t, float totaltime, float max, float min) {
			max -= min;
			t /= totaltime;
			return max * t * t + min;
		}

		public static float OutQuad(float t, float totaltime, float max, float min) {
			max -= min;
			t /= totaltime;
			return -max * t * (t - 2f) + min;
		}

		public static float OutQuart(float t, float totaltime, float max, float min) {
			max -= min;
			t = t / totaltime - 1f;
			return -max * (t * t * t * t - 1f) + min;
		}

		public static float InCirc(float t, float totaltime, float max, float min) {
			max -= min;
			// Capped at the end, where the square root would turn negative.
			t = Math.Min(t / totaltime, 1f);
			return -max * ((float)Math.Sqrt(1f - t * t) - 1f) + min;
		}

		/// <summary>
		/// s is how far the curve first pulls back below min.
		/// </summary>
		public static float InBack(float t, float totaltime, float max, float min, float s = 1.70158f) {
			max -= min;
			t /= totaltime;
			return max * t * t * ((s + 1f) * t - s) + min;
		}

		public static float OutBounce(float t, float totaltime, float max, float min) {
			max -= min;
			t /= totaltime;

			if (t < 1f / 2.75f) {
				return max * (7.5625f * t * t) + min;
			} else if (t < 2f / 2.75f) {
				t -= 1.5f / 2.75f;
				return max * (7.5625f * t * t + 0.75f) + min;
			} else if (t < 2.5f / 2.75f) {
				t -= 2.25f / 2.75f;
				return max * (7.5625f * t * t + 0.9375f) + min;
			} else {
				t -= 2.625f / 2.75f;
				return max * (7.5625f * t * t + 0.984375f) + min;
			}
		}
	}
}
