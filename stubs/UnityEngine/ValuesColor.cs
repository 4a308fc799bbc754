// Stand-in for Unity's Color and ColorUtility (engine not rebuilt): RGBA floats and HTML colour parsing.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
        public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
        public static Color operator *(Color a, float d) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
        public static Color operator *(float d, Color a) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
        public static Color operator /(Color a, float d) { return new Color(a.r / d, a.g / d, a.b / d, a.a / d); }

        public static bool operator ==(Color a, Color b)
        {
            return (Vector4)a == (Vector4)b;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public static implicit operator Vector4(Color c)
        {
            return new Vector4(c.r, c.g, c.b, c.a);
        }

        public static implicit operator Color(Vector4 v)
        {
            return new Color(v.x, v.y, v.z, v.w);
        }

        public override bool Equals(object other)
        {
            if (!(other is Color))
            {
                return false;
            }
            Color c = (Color)other;
            return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        }

        public override int GetHashCode()
        {
            return ((Vector4)this).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class ColorUtility
    {
        // Accepts #RGB, #RGBA, #RRGGBB, #RRGGBBAA and a few colour names, as Unity does.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1f, 1f, 1f, 1f);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            string s = htmlString.Trim();
            if (s[0] != '#')
            {
                return TryNamed(s.ToLowerInvariant(), out color);
            }
            s = s.Substring(1);
            for (int i = 0; i < s.Length; i++)
            {
                if (!Uri.IsHexDigit(s[i]))
                {
                    return false;
                }
            }
            if (s.Length == 3 || s.Length == 4)
            {
                string longForm = "";
                for (int i = 0; i < s.Length; i++)
                {
                    longForm += new string(s[i], 2);
                }
                s = longForm;
            }
            if (s.Length != 6 && s.Length != 8)
            {
                return false;
            }
            float r = Channel(s, 0);
            float g = Channel(s, 2);
            float b = Channel(s, 4);
            float a = s.Length == 8 ? Channel(s, 6) : 1f;
            color = new Color(r, g, b, a);
            return true;
        }

        static string Hex(float v)
        {
            int n = Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
            return n.ToString("X2", CultureInfo.InvariantCulture);
        }

        static float Channel(string s, int start)
        {
            return int.Parse(s.Substring(start, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) / 255f;
        }

        static bool TryNamed(string name, out Color color)
        {
            string hex;
            switch (name)
            {
                case "red": hex = "#FF0000"; break;
                case "green": hex = "#008000"; break;
                case "lime": hex = "#00FF00"; break;
                case "blue": hex = "#0000FF"; break;
                case "white": hex = "#FFFFFF"; break;
                case "black": hex = "#000000"; break;
                case "yellow": hex = "#FFFF00"; break;
                case "cyan":
                case "aqua": hex = "#00FFFF"; break;
                case "magenta":
                case "fuchsia": hex = "#FF00FF"; break;
                case "grey":
                case "gray": hex = "#808080"; break;
                case "orange": hex = "#FFA500"; break;
                case "purple": hex = "#800080"; break;
                // Only the names listed above are known here; Unity also accepts more names, such
                // as navy, teal, olive, maroon and silver.
                default:
                    color = new Color(1f, 1f, 1f, 1f);
                    return false;
            }
            return TryParseHtmlString(hex, out color);
        }
    }
}
