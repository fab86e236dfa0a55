/*
 * Each float method scales (to - from) by a curve of t and adds from; the Vector3 overloads take
 * that factor from the float sine curves on the 0..1 range.
 */
using System;
using UnityEngine;

namespace GarnoNo
{
    // Robert Penner's easing equations as (from, to, t), t from 0 to 1 (not clamped).
    public static class Ease
    {
        /// <summary>
        /// The back curves use this to dip below from (EaseInBack) or overshoot to (EaseOutBack); a
        /// larger value means a bigger swing.
        /// </summary>
        private const float BackOvershoot = 1.70158f;

        public static float Linear(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        public static float EaseInSine(float from, float to, float t)
        {
            return from + (to - from) * (1f - (float) Math.Cos(t * Math.PI / 2));
        }

        public static float EaseOutSine(float from, float to, float t)
        {
            return from + (to - from) * (float) Math.Sin(t * Math.PI / 2);
        }

        public static float EaseInOutSine(float from, float to, float t)
        {
            return from + (to - from) * (float) (-(Math.Cos(Math.PI * t) - 1) / 2);
        }

        public static float EaseInExpo(float from, float to, float t)
        {
            // Without the t == 0 case, 2^(10 * (0 - 1)) = 2^-10, about 0.001, would leave the
            // start slightly off from.
            return t == 0 ? from : from + (to - from) * (float) Math.Pow(2, 10 * (t - 1));
        }

        public static float EaseInBack(float from, float to, float t)
        {
            return from + (to - from) * t * t * ((BackOvershoot + 1) * t - BackOvershoot);
        }

        public static float EaseOutBack(float from, float to, float t)
        {
            // The shift gives a factor of 0 at t = 0, since 1 * (2.70158 * -1 + 1.70158) + 1 = -1
            // + 1 = 0, and a factor of 1 at t = 1.
            t -= 1;
            return from + (to - from) * (t * t * ((BackOvershoot + 1) * t + BackOvershoot) + 1);
        }

        public static Vector3 EaseInSine(Vector3 from, Vector3 to, float t)
        {
            return from + (to - from) * EaseInSine(0f, 1f, t);
        }

        public static Vector3 EaseOutSine(Vector3 from, Vector3 to, float t)
        {
            return from + (to - from) * EaseOutSine(0f, 1f, t);
        }
    }
}
