using System;
using UnityEngine;

namespace GarnoNo
{
    // A colour as hue, saturation, value and alpha, each 0 to 1. The hue may be moved out of
    // 0..1; it wraps when turned into a Color.
    [Serializable]
    public struct ColorHSV
    {
        public float h;
        public float s;
        public float v;
        public float a;

        public ColorHSV(float h, float s, float v, float a = 1f)
        {
            this.h = h;
            this.s = s;
            this.v = v;
            this.a = a;
        }

        public ColorHSV(Color color)
        {
            float max = Math.Max(color.r, Math.Max(color.g, color.b));
            float min = Math.Min(color.r, Math.Min(color.g, color.b));
            float delta = max - min;

            h = 0f;
            if (delta > 0f)
            {
                if (max == color.r)
                    h = (color.g - color.b) / delta;
                else if (max == color.g)
                    h = 2f + (color.b - color.r) / delta;
                else
                    h = 4f + (color.r - color.g) / delta;
                h = Wrap(h / 6f);
            }

            s = max > 0f ? delta / max : 0f;
            v = max;
            a = color.a;
        }

        public Color ToColor()
        {
            float hue = Wrap(h) * 6f;
            int sector = (int) Math.Floor(hue) % 6;
            float f = hue - (float) Math.Floor(hue);
            float p = v * (1f - s);
            float q = v * (1f - s * f);
            float t = v * (1f - s * (1f - f));

            switch (sector)
            {
                case 0: return new Color(v, t, p, a);
                case 1: return new Color(q, v, p, a);
                case 2: return new Color(p, v, t, a);
                case 3: return new Color(p, q, v, a);
                case 4: return new Color(t, p, v, a);
                default: return new Color(v, p, q, a);
            }
        }

        public static implicit operator Color(ColorHSV hsv)
        {
            return hsv.ToColor();
        }

        public static implicit operator ColorHSV(Color color)
        {
            return new ColorHSV(color);
        }

        // Interpolates each component; the hue goes the shorter way round the circle. A black or
        // grey end has no hue of its own, so the other end's hue (and, for black, saturation) is
        // used.
        public static ColorHSV Lerp(ColorHSV from, ColorHSV to, float t)
        {
            float hue;
            float saturation;
            if (from.v == 0f)
            {
                hue = to.h;
                saturation = to.s;
            }
            else if (to.v == 0f)
            {
                hue = from.h;
                saturation = from.s;
            }
            else
            {
                if (from.s == 0f)
                {
                    hue = to.h;
                }
                else if (to.s == 0f)
                {
                    hue = from.h;
                }
                else
                {
                    float difference = Wrap(to.h - from.h);
                    if (difference > 0.5f)
                        difference -= 1f;
                    hue = Wrap(from.h + difference * t);
                }

                saturation = from.s + (to.s - from.s) * t;
            }

            return new ColorHSV(hue, saturation, from.v + (to.v - from.v) * t, from.a + (to.a - from.a) * t);
        }

        private static float Wrap(float value)
        {
            return value - (float) Math.Floor(value);
        }
    }
}
