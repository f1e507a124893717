// Stands in for Android.Graphics (Color, Bitmap with real pixels and PNG encoding, Canvas, RectF,
// Typeface, drawables), Android.Util, Android.Text.* and the platform's Android.Resource ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Android.Runtime;

namespace Android
{
    /// <summary>The platform's own resources (android.R).</summary>
    public sealed class Resource
    {
        public sealed class Layout { public const int SimpleListItem1 = 17367043, SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049, SimpleListItemChecked = 17367045, SelectDialogItem = 17367057; }
        public sealed class Attribute { public const int ActionBarSize = 16843499, SelectableItemBackground = 16843534; }
        public sealed class Color { public const int HoloBlueLight = 17170450, HoloGreenLight = 17170452, HoloOrangeLight = 17170456, HoloRedLight = 17170454, White = 17170443, Black = 17170444, Transparent = 17170445; }
        public sealed class Id { public const int Text1 = 16908308, Content = 16908290, Home = 16908332; }
        public sealed class Dimension { public const int StatusBarHeight = 17104896; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { ToArgb = argb; }
        public Color(byte r, byte g, byte b, byte a = 255) { ToArgb = a << 24 | r << 16 | g << 8 | b; }
        public int ToArgb { get; }
        public byte R => (byte)(ToArgb >> 16); public byte G => (byte)(ToArgb >> 8); public byte B => (byte)ToArgb;
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Transparent => new Color(0);
        public static Color Rgb(int r, int g, int b) => new Color((byte)r, (byte)g, (byte)b);
        /// <summary>"#RRGGBB", "#AARRGGBB" or a colour name, as Android parses it.</summary>
        public static Color ParseColor(string s)
        {
            if (string.IsNullOrEmpty(s)) throw new ArgumentException("Unknown color");
            if (s[0] == '#')
            {
                // A malformed hex part throws FormatException or OverflowException from Convert
                // rather than ArgumentException, and only a few colour names are known. Android
                // throws IllegalArgumentException for any bad string and also knows names such as
                // cyan, magenta and navy.
                var v = Convert.ToUInt32(s.Substring(1), 16);
                if (s.Length == 7) v |= 0xFF000000; else if (s.Length != 9) throw new ArgumentException("Unknown color");
                return new Color(unchecked((int)v));
            }
            return s.ToLowerInvariant() switch
            {
                "black" => Black, "white" => White, "red" => Red, "green" => Green, "blue" => Blue, "gray" or "grey" => Gray,
                "darkgray" => DarkGray, "lightgray" => LightGray, "yellow" => Yellow, "transparent" => Transparent,
                _ => throw new ArgumentException("Unknown color"),
            };
        }
        public static implicit operator int(Color c) => c.ToArgb;
        public override string ToString() => "#" + ToArgb.ToString("X8");
        /// <summary>Platform colour resources (android.R.color).</summary>
        internal static readonly Dictionary<int, Color> Colors = new Dictionary<int, Color>
        {
            [Android.Resource.Color.HoloBlueLight] = new Color(unchecked((int)0xFF33B5E5)), [Android.Resource.Color.HoloGreenLight] = new Color(unchecked((int)0xFF99CC00)),
            [Android.Resource.Color.HoloOrangeLight] = new Color(unchecked((int)0xFFFFBB33)), [Android.Resource.Color.HoloRedLight] = new Color(unchecked((int)0xFFFF4444)),
            [Android.Resource.Color.White] = White, [Android.Resource.Color.Black] = Black,
        };
    }

    /// <summary>A bitmap with real ARGB pixels; Compress writes PNG, BitmapFactory reads PNG.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        public Bitmap(int width, int height) { Width = width; Height = height; Pixels = new int[width * height]; }
        public int Width { get; } public int Height { get; }
        public int[] Pixels { get; private set; }
        public bool IsRecycled { get; private set; }
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // The filter flag is ignored and each pixel is taken from the nearest source pixel;
            // Android filters bilinearly when the flag is true.
            var b = new Bitmap(dstWidth, dstHeight);
            for (int y = 0; y < dstHeight; y++)
                for (int x = 0; x < dstWidth; x++)
                    b.Pixels[y * dstWidth + x] = src.Pixels[(y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth];
            return b;
        }
        public void SetPixel(int x, int y, int color) { if (x >= 0 && y >= 0 && x < Width && y < Height) Pixels[y * Width + x] = color; }
        public void EraseColor(int color) { Array.Fill(Pixels, color); }
        /// <summary>
        /// Only marks the bitmap, so its pixels stay readable; Android frees them, and later pixel
        /// access throws.
        /// </summary>
        public void Recycle() { IsRecycled = true; }
        public bool Compress(CompressFormat format, int quality, Stream stream) { Png.Write(this, stream); return true; }

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }
        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // Only PNG is read here. Failures give null, as in Android, so JPEG, GIF or WebP data,
            // which Android decodes, also gives null.
            try { return Png.Read(new MemoryStream(data, offset, length)); } catch { return null; }
        }
    }

    /// <summary>PNG (RGBA, 8 bit) writer and reader.</summary>
    static class Png
    {
        static readonly uint[] table = MakeTable();
        static uint[] MakeTable() { var t = new uint[256]; for (uint n = 0; n < 256; n++) { var c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; t[n] = c; } return t; }
        static uint Crc(byte[] b) { uint c = 0xFFFFFFFF; foreach (var x in b) c = table[(c ^ x) & 0xFF] ^ (c >> 8); return c ^ 0xFFFFFFFF; }
        static void Be(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            Be(s, (uint)data.Length);
            var all = new byte[4 + data.Length]; System.Text.Encoding.ASCII.GetBytes(type).CopyTo(all, 0); data.CopyTo(all, 4);
            s.Write(all, 0, all.Length); Be(s, Crc(all));
        }
        public static void Write(Bitmap b, Stream s)
        {
            s.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var hdr = new MemoryStream(); Be(hdr, (uint)b.Width); Be(hdr, (uint)b.Height); hdr.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(s, "IHDR", hdr.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < b.Height; y++)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < b.Width; x++) { var p = b.Pixels[y * b.Width + x]; z.WriteByte((byte)(p >> 16)); z.WriteByte((byte)(p >> 8)); z.WriteByte((byte)p); z.WriteByte((byte)(p >> 24)); }
                }
            Chunk(s, "IDAT", raw.ToArray());
            Chunk(s, "IEND", new byte[0]);
        }
        static uint ReadBe(byte[] d, int i) => (uint)(d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]);
        public static Bitmap Read(Stream s)
        {
            var ms = new MemoryStream(); s.CopyTo(ms); var d = ms.ToArray();
            if (d.Length < 8 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') throw new InvalidDataException("not a PNG");
            int pos = 8, w = 0, h = 0, colorType = 6; var idat = new MemoryStream();
            while (pos + 8 <= d.Length)
            {
                var len = (int)ReadBe(d, pos); var type = System.Text.Encoding.ASCII.GetString(d, pos + 4, 4);
                if (type == "IHDR") { w = (int)ReadBe(d, pos + 8); h = (int)ReadBe(d, pos + 12); colorType = d[pos + 17]; if (d[pos + 16] != 8) throw new InvalidDataException("bit depth"); }
                else if (type == "IDAT") idat.Write(d, pos + 8, len);
                else if (type == "IEND") break;
                pos += 12 + len;
            }
            int bpp = colorType == 6 ? 4 : colorType == 2 ? 3 : colorType == 4 ? 2 : 1;
            idat.Position = 0;
            var raw = new MemoryStream(); using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            var r = raw.ToArray(); int stride = w * bpp; var prev = new byte[stride]; var cur = new byte[stride];
            var bmp = new Bitmap(w, h);
            for (int y = 0; y < h; y++)
            {
                int f = r[y * (stride + 1)]; Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int add = f switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 };
                    cur[i] = (byte)(cur[i] + add);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * bpp;
                    bmp.Pixels[y * w + x] = bpp switch
                    {
                        4 => cur[o + 3] << 24 | cur[o] << 16 | cur[o + 1] << 8 | cur[o + 2],
                        3 => unchecked((int)0xFF000000) | cur[o] << 16 | cur[o + 1] << 8 | cur[o + 2],
                        2 => cur[o + 1] << 24 | cur[o] << 16 | cur[o] << 8 | cur[o],
                        _ => unchecked((int)0xFF000000) | cur[o] << 16 | cur[o] << 8 | cur[o],
                    };
                }
                (prev, cur) = (cur, prev);
            }
            return bmp;
        }
        static int Paeth(int a, int b, int c) { int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c); return pa <= pb && pa <= pc ? a : pb <= pc ? b : c; }
    }

    /// <summary>Draws into a bitmap: lines and filled rectangles, enough for signatures and colour blocks.</summary>
    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        /// <summary>
        /// Replaces every pixel, so a translucent colour is not blended as Android's default
        /// source-over drawing does; DrawLine likewise writes the paint colour without blending.
        /// </summary>
        public void DrawColor(Color c) => Bitmap?.EraseColor(c);
        public void DrawLine(float x0, float y0, float x1, float y1, Paint p)
        {
            int n = (int)Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0)) + 1; int r = Math.Max(0, (int)(p.StrokeWidth / 2));
            for (int i = 0; i <= n; i++)
            {
                int x = (int)(x0 + (x1 - x0) * i / n), y = (int)(y0 + (y1 - y0) * i / n);
                for (int dy = -r; dy <= r; dy++) for (int dx = -r; dx <= r; dx++) Bitmap?.SetPixel(x + dx, y + dy, p.Color);
            }
        }
    }
    public class Paint : Java.Lang.Object { public Color Color { get; set; } = Color.Black; public float StrokeWidth { get; set; } = 1; }
    public class RectF : Java.Lang.Object
    {
        public RectF() { }
        protected RectF(IntPtr h, JniHandleOwnership t) : base(h, t) { }
    }
    public enum TypefaceStyle { Normal = 0, Bold = 1, BoldItalic = 3 }
    public class Typeface : Java.Lang.Object
    {
        Typeface(string name) { Name = name; }
        public string Name { get; }
        public static Typeface Default { get; } = new Typeface("default");
        public static Typeface SansSerif { get; } = new Typeface("sans-serif");
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object { public int Alpha { get; set; } = 255; }
    public class ColorDrawable : Drawable { public ColorDrawable(Color c) { Color = c; } public Color Color { get; set; } }
    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public void SetColor(int color) { Color = new Color(color); }
        public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = color; }
    }
}

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject { }
    public enum ComplexUnitType { Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>The stand-in's screen: 1080 × 2160 pixels at density 2.75 (xxhdpi-ish).</summary>
        public static DisplayMetrics Screen { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 2160, Density = 2.75f, ScaledDensity = 2.75f, DensityDpi = 440 };
        public int WidthPixels { get; set; } public int HeightPixels { get; set; }
        public float Density { get; set; } public float ScaledDensity { get; set; } public int DensityDpi { get; set; }
        internal void CopyFrom(DisplayMetrics o) { WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels; Density = o.Density; ScaledDensity = o.ScaledDensity; DensityDpi = o.DensityDpi; }
    }
    public class TypedValue : Java.Lang.Object
    {
        /// <summary>
        /// Points, inches and millimetres use DensityDpi here, where Android uses the horizontal
        /// xdpi.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics m) => unit switch
        {
            ComplexUnitType.Dip => value * m.Density, ComplexUnitType.Sp => value * m.ScaledDensity, ComplexUnitType.Pt => value * m.DensityDpi / 72f,
            ComplexUnitType.In => value * m.DensityDpi, ComplexUnitType.Mm => value * m.DensityDpi / 25.4f, _ => value,
        };
    }
    public sealed class Log
    {
        /// <summary>
        /// Returns 0, where Android returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) { Android.StandIn.Phone.Write("D/" + tag + ": " + msg); return 0; }
    }
}

namespace Java.Lang { }

namespace Android.Text
{
    [Flags] public enum InputTypes { ClassText = 1, ClassPhone = 3, TextVariationPassword = 128, TextVariationEmailAddress = 32 }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; } public int Start { get; } public int BeforeCount { get; } public int AfterCount { get; }
    }
    public class AfterTextChangedEventArgs : EventArgs { public AfterTextChangedEventArgs(string text) { Editable = text; } public string Editable { get; } }
}
namespace Android.Text.Format
{
    /// <summary>
    /// Always true, where Android follows the user's 12/24-hour setting.
    /// </summary>
    public class DateFormat : Java.Lang.Object { public static bool Is24HourFormat(Android.Content.Context context) => true; }
}
namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance { get; } = new LinkMovementMethod(); }
}
namespace Android.Text.Util
{
    [Flags] public enum MatchOptions { All = 15 }
    /// <summary>Finds phone numbers, mail and web addresses in a text view's text; tapping the view opens the first.</summary>
    public class Linkify : Java.Lang.Object
    {
        /// <summary>
        /// The mask is ignored, so mail, web and phone matches are always made, and the matches are
        /// stored as plain strings rather than as clickable spans on the text.
        /// </summary>
        public static bool AddLinks(Android.Widget.TextView text, MatchOptions mask)
        {
            var t = text.Text ?? "";
            text.Links.Clear();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(t, @"[\w.+-]+@[\w-]+\.[\w.]+|https?://\S+|www\.\S+|\+?[\d][\d /-]{5,}\d"))
                text.Links.Add(m.Value);
            return text.Links.Count > 0;
        }
    }
}
namespace Android.Appwidget { internal sealed class Namespace { } }
namespace Android.Icu.Text { internal sealed class Namespace { } }
namespace Android.Media { internal sealed class Namespace { } }
namespace Android.Speech { internal sealed class Namespace { } }
namespace Android.Views.Accessibility { internal sealed class Namespace { } }
namespace Android.Views.Animations { internal sealed class Namespace { } }
namespace Android.Views.InputMethods { internal sealed class Namespace { } }
