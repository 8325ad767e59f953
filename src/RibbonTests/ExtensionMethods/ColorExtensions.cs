/*
 * Static extension methods that convert colours between WPF Media colours, System.Drawing colours,
 * solid brushes, pens, HTML colour strings and integer arrays, and that measure, invert and format
 * colours. Conversions build on one another: a hex string goes through
 * System.Drawing.ColorTranslator to a Drawing colour, then to a Media colour, a SolidColorBrush
 * and finally a Pen; integer arrays are read by channel count. Several of these methods catch
 * every exception and return a transparent colour, brush or pen instead. The class holds no state,
 * and each method works only on its arguments.
 */
using System.Linq;
using System.Windows.Media;
// ReSharper disable InvertIf
// ReSharper disable IntroduceOptionalParameters.Global
// ReSharper disable MemberCanBePrivate.Global
// ReSharper disable UnusedMember.Global

namespace RibbonTests.ExtensionMethods
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Returns HSL lightness in the range 0 to 1: the mean of the largest and smallest channel
        /// after scaling each to 0–1, ignoring alpha. For example (255, 0, 0) gives (1 + 0) / 2 =
        /// 0.5, and (255, 255, 255) gives 1.
        /// </summary>
        public static float GetBrightness(this Color color)
        {
            var defR = (float)color.R / 255;
            var defG = (float)color.G / 255;
            var defB = (float)color.B / 255;

            var max = defR;
            var min = defR;

            if (defG > max)
                max = defG;

            if (defB > max)
                max = defB;

            if (defG < min)
                min = defG;

            if (defB < min)
                min = defB;

            return (max + min) / 2;
        }

        /// <summary>
        /// If reading the colour throws, for instance when b is null, the result is
        /// Colors.Transparent.
        /// </summary>
        public static Color ToMediaColor(this SolidColorBrush b)
        {
            try
            {
                return b.Color;
            }
            catch
            {
                return Colors.Transparent;
            }
        }

        public static System.Drawing.Color ToDrawingColor(this SolidColorBrush b)
        {
            try
            {
                return b.Color.ToSystemDrawingColor();
            }
            catch
            {
                return System.Drawing.Color.Transparent;
            }
        }

        /// <summary>
        /// Same lightness formula as the Media overload; (0, 128, 0) gives about (0.502 + 0) / 2 ≈
        /// 0.251.
        /// </summary>
        public static float GetBrightness(this System.Drawing.Color color)
        {
            var defR = (float)color.R / 255;
            var defG = (float)color.G / 255;
            var defB = (float)color.B / 255;

            var max = defR;
            var min = defR;

            if (defG > max)
                max = defG;

            if (defB > max)
                max = defB;

            if (defG < min)
                min = defG;

            if (defB < min)
                min = defB;

            return (max + min) / 2;
        }

        /// <summary>
        /// Copies all four channels, alpha included, into the other colour type.
        /// </summary>
        public static Color FromSystemDrawingColor(this System.Drawing.Color col)
            => Color.FromArgb(col.A, col.R, col.G, col.B);

        public static System.Drawing.Color ToSystemDrawingColor(this Color col)
            => System.Drawing.Color.FromArgb(col.A, col.R, col.G, col.B);

        /// <summary>
        /// Each colour channel becomes 255 minus itself and alpha is forced to 255, so (A 0, 10,
        /// 200, 255) becomes opaque (245, 55, 0).
        /// </summary>
        public static Color Invert(this Color col)
        {
            var r = (byte)(255 - col.R);
            var g = (byte)(255 - col.G);
            var b = (byte)(255 - col.B);

            return Color.FromArgb(255, r, g, b);
        }
        /// <summary>
        /// Converts to a SolidColorBrush first, so the SolidColorBrush overload builds the pen.
        /// </summary>
        public static Pen ToPen(this System.Drawing.Color col, PenLineCap dashCap = PenLineCap.Flat, DashStyle dashStyle = null, PenLineCap endLineCap = PenLineCap.Flat, PenLineJoin lineJoin = PenLineJoin.Miter, double? miterLimit = null, PenLineCap startLineCap = PenLineCap.Flat, double thickness = 1)
            => col.ToSolidColorBrush().ToPen(dashCap, dashStyle, endLineCap, lineJoin, miterLimit, startLineCap, thickness);

        public static Pen ToPen(this Color col, PenLineCap dashCap = PenLineCap.Flat, DashStyle dashStyle = null, PenLineCap endLineCap = PenLineCap.Flat, PenLineJoin lineJoin = PenLineJoin.Miter, double? miterLimit = null, PenLineCap startLineCap = PenLineCap.Flat, double thickness = 1)
            => col.ToBrush().ToPen(dashCap, dashStyle, endLineCap, lineJoin, miterLimit, startLineCap, thickness);

        /// <summary>
        /// Each pen setting is assigned only when it differs from this method's parameter default;
        /// otherwise the Pen keeps whatever value it starts with. A null miterLimit likewise leaves
        /// MiterLimit untouched.
        /// </summary>
        public static Pen ToPen(this Brush col, PenLineCap dashCap = PenLineCap.Flat, DashStyle dashStyle = null, PenLineCap endLineCap = PenLineCap.Flat, PenLineJoin lineJoin = PenLineJoin.Miter, double? miterLimit = null, PenLineCap startLineCap = PenLineCap.Flat, double thickness = 1)
        {
            var pen = new Pen { Brush = col };

            if (dashCap != PenLineCap.Flat)
                pen.DashCap = dashCap;
            if (dashStyle != null)
                pen.DashStyle = dashStyle;
            if (endLineCap != PenLineCap.Flat)
                pen.EndLineCap = endLineCap;
            if (lineJoin != PenLineJoin.Miter)
                pen.LineJoin = lineJoin;
            if (miterLimit.HasValue)
                pen.MiterLimit = miterLimit.Value;
            if (startLineCap != PenLineCap.Flat)
                pen.StartLineCap = startLineCap;
            if (thickness != 1)
                pen.Thickness = thickness;

            return pen;
        }

        /// <summary>
        /// Chained conversions such as ToBrush return SolidColorBrush, so overload resolution lands
        /// here rather than on the Brush overload.
        /// </summary>
        public static Pen ToPen(this SolidColorBrush col, PenLineCap dashCap = PenLineCap.Flat, DashStyle dashStyle = null, PenLineCap endLineCap = PenLineCap.Flat, PenLineJoin lineJoin = PenLineJoin.Miter, double? miterLimit = null, PenLineCap startLineCap = PenLineCap.Flat, double thickness = 1)
        {
            var pen = new Pen { Brush = col };

            if (dashCap != PenLineCap.Flat)
                pen.DashCap = dashCap;
            if (dashStyle != null)
                pen.DashStyle = dashStyle;
            if (endLineCap != PenLineCap.Flat)
                pen.EndLineCap = endLineCap;
            if (lineJoin != PenLineJoin.Miter)
                pen.LineJoin = lineJoin;
            if (miterLimit.HasValue)
                pen.MiterLimit = miterLimit.Value;
            if (startLineCap != PenLineCap.Flat)
                pen.StartLineCap = startLineCap;
            if (thickness != 1)
                pen.Thickness = thickness;

            return pen;
        }

        /// <summary>
        /// Same rule as the Media overload: channels become 255 minus themselves and the result is
        /// always opaque.
        /// </summary>
        public static System.Drawing.Color Invert(this System.Drawing.Color col)
        {
            var r = (byte)(255 - col.R);
            var g = (byte)(255 - col.G);
            var b = (byte)(255 - col.B);

            return System.Drawing.Color.FromArgb(255, r, g, b);
        }

        public static string ToHex(this Color col) 
            => col.ToSystemDrawingColor().ToHex();

        /// <summary>
        /// ColorTranslator.ToHtml carries no alpha in its result, so colours that differ only in
        /// alpha give the same string.
        /// </summary>
        public static string ToHex(this System.Drawing.Color col) 
            => System.Drawing.ColorTranslator.ToHtml(col);

        public static string ToHex(this SolidColorBrush col) 
            => col.ToMediaColor().ToHex();

        /// <summary>
        /// Any parse failure from ColorTranslator.FromHtml is swallowed and Colors.Transparent is
        /// returned.
        /// </summary>
        public static Color FromHexToMediaColor(this string col)
        {
            try
            {
                return System.Drawing.ColorTranslator.FromHtml(col).FromSystemDrawingColor();
            }
            catch
            {
                return Colors.Transparent;
            }
        }

        /// <summary>
        /// FromHexToMediaColor already turns an unparsable string into transparent, so such input
        /// still gets a pen with the requested opacity and settings; the catch falls back to a
        /// transparent pen with default settings.
        /// </summary>
        public static Pen ToPen(this string col, double opacity = 1, PenLineCap dashCap = PenLineCap.Flat, DashStyle dashStyle = null, PenLineCap endLineCap = PenLineCap.Flat, PenLineJoin lineJoin = PenLineJoin.Miter, double? miterLimit = null, PenLineCap startLineCap = PenLineCap.Flat, double thickness = 1)
        {
            try
            {
                return col.FromHexToMediaColor().ToBrush(opacity)
                    .ToPen(dashCap, dashStyle, endLineCap, lineJoin, miterLimit, startLineCap, thickness);
            }
            catch
            {
                return Brushes.Transparent.ToPen();
            }
        }

        /// <summary>
        /// The opacity goes on the brush, not into the colour's alpha.
        /// </summary>
        public static SolidColorBrush FromHexToBrush(this string col, double opacity = 1)
        {
            try
            {
                return col.FromHexToMediaColor().ToBrush(opacity);
            }
            catch
            {
                return Brushes.Transparent;
            }
        }

        /// <summary>
        /// Unlike FromHexToMediaColor, this stays in System.Drawing and returns
        /// System.Drawing.Color.Transparent on failure.
        /// </summary>
        public static System.Drawing.Color FromHexToDrawingColor(this string col)
        {
            try
            {
                return System.Drawing.ColorTranslator.FromHtml(col);
            }
            catch
            {
                return System.Drawing.Color.Transparent;
            }
        }

        /// <summary>
        /// The number of items selects the meaning: one item is a packed 0xAARRGGBB value, two are
        /// an alpha plus a packed base colour, three are R, G, B with full alpha, and four are A,
        /// R, G, B. For example {255, 0, 0} gives opaque red. Empty or longer arrays throw
        /// InvalidCastException, and System.Drawing.Color.FromArgb throws when a separate channel
        /// value falls outside 0 to 255.
        /// </summary>
        public static SolidColorBrush ArrayToBrush(this int[] ColorValues, double opacity = 1)
        {
            SolidColorBrush b;
            switch (ColorValues.Count())
            {
                case 0:
                    throw new System.InvalidCastException("You need at least 1 item in the collection of integers.");
                case 1:
                    b = ToSolidColorBrush(System.Drawing.Color.FromArgb(ColorValues.First()), opacity);
                    break;
                case 2:
                    // The first item replaces the alpha of the colour built from the second; {128,
                    // 0x00FF0000} gives red at alpha 128.
                    b = ToSolidColorBrush(System.Drawing.Color.FromArgb(ColorValues.First(), System.Drawing.Color.FromArgb(ColorValues.Last())), opacity);
                    break;
                case 3:
                    b = ToSolidColorBrush(System.Drawing.Color.FromArgb(ColorValues.First(), ColorValues.Skip(1).First(), ColorValues.Last()), opacity);
                    break;
                case 4:
                    b = ToSolidColorBrush(System.Drawing.Color.FromArgb(ColorValues.First(), ColorValues.Skip(1).First(), ColorValues.Skip(2).First(), ColorValues.Last()), opacity);
                    break;
                default:
                    throw new System.InvalidCastException("You cannot use more than 4 items in the collection of integers.");
            }

            return b;
        }

        /// <summary>
        /// Delegates to the enumerable version, which applies the same one-to-four item rules.
        /// </summary>
        public static System.Drawing.Color ArrayToDrawingColor(this int[] ColorValues)
            => ColorValues.AsEnumerable().EnumToDrawingColor();

        public static Color ArrayToMediaColor(this int[] ColorValues)
            => ColorValues.AsEnumerable().EnumToMediaColor();

        public static System.Drawing.Color EnumToDrawingColor(this System.Collections.Generic.IEnumerable<int> ColorValues)
        {
            System.Drawing.Color color;
            switch (ColorValues.Count())
            {
                case 0:
                    throw new System.InvalidCastException("You need at least 1 item in the collection of integers.");
                case 1:
                    color = System.Drawing.Color.FromArgb(ColorValues.First());
                    break;
                case 2:
                    color = System.Drawing.Color.FromArgb(ColorValues.First(), System.Drawing.Color.FromArgb(ColorValues.Last()));
                    break;
                case 3:
                    color = System.Drawing.Color.FromArgb(ColorValues.First(), ColorValues.Skip(1).First(), ColorValues.Last());
                    break;
                case 4:
                    color = System.Drawing.Color.FromArgb(ColorValues.First(), ColorValues.Skip(1).First(), ColorValues.Skip(2).First(), ColorValues.Last());
                    break;
                default:
                    throw new System.InvalidCastException("You cannot use more than 4 items in the collection of integers.");
            }

            return color;
        }

        /// <summary>
        /// Same item rules as ArrayToBrush, but the three- and four-item cases build the Media
        /// colour directly from byte casts, so the range check of System.Drawing.Color.FromArgb
        /// does not apply there.
        /// </summary>
        public static Color EnumToMediaColor(this System.Collections.Generic.IEnumerable<int> ColorValues)
        {
            Color color;
            switch (ColorValues.Count())
            {
                case 0:
                    throw new System.InvalidCastException("You need at least 1 item in the collection of integers.");
                case 1:
                    color = System.Drawing.Color.FromArgb(ColorValues.First()).FromSystemDrawingColor();
                    break;
                case 2:
                    color = System.Drawing.Color.FromArgb(ColorValues.First(), System.Drawing.Color.FromArgb(ColorValues.Last())).FromSystemDrawingColor();
                    break;
                case 3:
                    color = Color.FromRgb((byte)ColorValues.First(), (byte)ColorValues.Skip(1).First(), (byte)ColorValues.Last());
                    break;
                case 4:
                    color = Color.FromArgb((byte)ColorValues.First(), (byte)ColorValues.Skip(1).First(), (byte)ColorValues.Skip(2).First(), (byte)ColorValues.Last());
                    break;
                default:
                    throw new System.InvalidCastException("You cannot use more than 4 items in the collection of integers.");
            }

            return color;
        }

        /// <summary>
        /// Opacity sets the brush's Opacity and leaves the colour's alpha unchanged.
        /// </summary>
        public static SolidColorBrush ToSolidColorBrush(this System.Drawing.Color c, double opacity = 1)
            => new SolidColorBrush(c.FromSystemDrawingColor()) { Opacity = opacity };

        public static SolidColorBrush ToBrush(this Color c, double opacity = 1)
            => new SolidColorBrush(c) { Opacity = opacity };

        /// <summary>
        /// Dropping alpha and passing three channels makes ArrayToBrush build an opaque colour, so
        /// (A 0, 10, 20, 30) becomes (A 255, 10, 20, 30); the brush opacity still applies.
        /// </summary>
        public static SolidColorBrush ToNonTransparentBrush(this System.Drawing.Color c, double opacity = 1)
            => new int[] { c.R, c.G, c.B }.ArrayToBrush(opacity);

        public static SolidColorBrush ToNonTransparentBrush(this Color c, double opacity = 1)
            => new int[] { c.R, c.G, c.B }.ArrayToBrush(opacity);

        /// <summary>
        /// The same three-channel route yields full alpha in the returned colour.
        /// </summary>
        public static System.Drawing.Color ToNonTransparentDrawingColor(this Color c)
            => new int[] { c.R, c.G, c.B }.ArrayToDrawingColor();
    
        public static System.Drawing.Color ToNonTransparentDrawingColor(this System.Drawing.Color c)
            => new int[] { c.R, c.G, c.B }.ArrayToDrawingColor();

        public static Color ToNonTransparentColor(this Color c)
            => new int[] { c.R, c.G, c.B }.ArrayToMediaColor();

        public static Color ToNonTransparentColor(this System.Drawing.Color c)
            => new int[] { c.R, c.G, c.B }.ArrayToMediaColor();

        /// <summary>
        /// Weighted perceived brightness in the range 0 to 255; the weights sum to 1, so white
        /// gives sqrt(65025) = 255, pure red gives sqrt(0.241 × 65025) ≈ 125.2, truncated to 125,
        /// and alpha is ignored.
        /// </summary>
        public static int Brightness(this System.Drawing.Color c)
            => (int)System.Math.Sqrt(c.R * c.R * .241 + c.G * c.G * .691 + c.B * c.B * .068);

        public static int Brightness(this Color c)
            => (int)System.Math.Sqrt(c.R * c.R * .241 + c.G * c.G * .691 + c.B * c.B * .068);

        /// <summary>
        /// Formats channels as "R, G, B", or "A, R, G, B" when includeAlpha is true; opaque (10,
        /// 20, 30) with alpha gives "255, 10, 20, 30".
        /// </summary>
        public static string Stringify(this Color c, bool includeAlpha = false)
            => $"{(includeAlpha ? $@"{c.A}, " : "")}{c.R}, {c.G}, {c.B}";

        public static string Stringify(this System.Drawing.Color c, bool includeAlpha = false)
            => $"{(includeAlpha ? $@"{c.A}, " : "")}{c.R}, {c.G}, {c.B}";
    }
}
