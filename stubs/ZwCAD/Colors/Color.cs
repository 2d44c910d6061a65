// Stand-in for the host's ZwSoft.ZwCAD.Colors API: a colour by layer, by block, by index (ACI) or
// by RGB, with the standard ACI palette.
using System;

namespace ZwSoft.ZwCAD.Colors
{
    /// <summary>
    /// Only five methods are defined in this stub; the host's ColorMethod also has ByPen,
    /// Foreground, LayerOff and LayerFrozen between ByAci and None.
    /// </summary>
    public enum ColorMethod
    {
        ByLayer = 0xC0,
        ByBlock = 0xC1,
        ByColor = 0xC2,
        ByAci = 0xC3,
        None = 0xC8
    }

    public sealed class Color
    {
        private static readonly int[] s_palette = BuildPalette();
        private readonly int m_rgb;

        private Color(ColorMethod method, short index, int rgb)
        {
            ColorMethod = method;
            ColorIndex = index;
            m_rgb = rgb & 0xFFFFFF;
        }

        public ColorMethod ColorMethod { get; }

        /// <summary>The ACI index: 256 by layer, 0 by block, the nearest index for an RGB colour.</summary>
        public short ColorIndex { get; }

        public System.Drawing.Color ColorValue => System.Drawing.Color.FromArgb(255, (m_rgb >> 16) & 0xFF, (m_rgb >> 8) & 0xFF, m_rgb & 0xFF);

        public byte Red => (byte)(m_rgb >> 16);
        public byte Green => (byte)(m_rgb >> 8);
        public byte Blue => (byte)m_rgb;

        public static Color FromColorIndex(ColorMethod method, short index)
        {
            if (method == ColorMethod.ByLayer || index == 256)
                return new Color(ColorMethod.ByLayer, 256, s_palette[7]);
            if (method == ColorMethod.ByBlock || index == 0)
                return new Color(ColorMethod.ByBlock, 0, s_palette[7]);
            if (index < 1 || index > 255)
                throw new ArgumentOutOfRangeException(nameof(index));
            return new Color(ColorMethod.ByAci, index, s_palette[index]);
        }

        public static Color FromRgb(byte red, byte green, byte blue)
        {
            int rgb = (red << 16) | (green << 8) | blue;
            return new Color(ColorMethod.ByColor, NearestIndex(rgb), rgb);
        }

        public static Color FromColor(System.Drawing.Color color) => FromRgb(color.R, color.G, color.B);

        public override string ToString() => ColorMethod == ColorMethod.ByColor
            ? Red + "," + Green + "," + Blue
            : ColorMethod == ColorMethod.ByAci ? ColorIndex.ToString() : ColorMethod.ToString();

        private static short NearestIndex(int rgb)
        {
            short best = 1;
            long bestDistance = long.MaxValue;
            for (short i = 1; i <= 255; i++)
            {
                long dr = ((rgb >> 16) & 0xFF) - ((s_palette[i] >> 16) & 0xFF);
                long dg = ((rgb >> 8) & 0xFF) - ((s_palette[i] >> 8) & 0xFF);
                long db = (rgb & 0xFF) - (s_palette[i] & 0xFF);
                long distance = dr * dr + dg * dg + db * db;
                if (distance < bestDistance)
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            return best;
        }

        // 1-9 the named colours; 10-249 24 hues of 15° with five shades, each full and half
        // saturated; 250-255 greys.
        private static int[] BuildPalette()
        {
            var palette = new int[256];
            int[] named = { 0, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
            Array.Copy(named, palette, named.Length);
            double[] shades = { 255, 165, 127, 76, 38 };
            for (int i = 10; i < 250; i++)
            {
                double hue = (i / 10 - 1) * 15.0, v = shades[(i % 10) / 2], low = i % 2 == 0 ? 0 : v / 2;
                double f = hue / 60 - Math.Floor(hue / 60), up = low + (v - low) * f, down = v - (v - low) * f;
                double r, g, b;
                switch ((int)(hue / 60))
                {
                    case 0: r = v; g = up; b = low; break;
                    case 1: r = down; g = v; b = low; break;
                    case 2: r = low; g = v; b = up; break;
                    case 3: r = low; g = down; b = v; break;
                    case 4: r = up; g = low; b = v; break;
                    default: r = v; g = low; b = down; break;
                }
                palette[i] = ((int)Math.Round(r) << 16) | ((int)Math.Round(g) << 8) | (int)Math.Round(b);
            }
            int[] greys = { 51, 80, 105, 130, 190, 255 };
            for (int i = 0; i < greys.Length; i++)
                palette[250 + i] = greys[i] * 0x010101;
            return palette;
        }
    }
}
