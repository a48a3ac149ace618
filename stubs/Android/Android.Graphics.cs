// Stand-in for Mono.Android's Android.Graphics, Android.Graphics.Drawables, Android.Media.ExifInterface and Android.Renderscripts; pixel work is handed on to SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    [Flags]
    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16 }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public struct Color : IEquatable<Color>
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }

        public static Color Argb(int alpha, int red, int green, int blue) =>
            new Color((alpha & 255) << 24 | (red & 255) << 16 | (green & 255) << 8 | (blue & 255));

        /// <summary>
        /// The name table lacks names that Android's parseColor accepts, such as "navy", "teal" or
        /// "silver"; here those throw "Unknown color".
        /// </summary>
        static readonly Dictionary<string, uint> names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            ["black"] = 0xFF000000, ["darkgray"] = 0xFF444444, ["gray"] = 0xFF888888, ["grey"] = 0xFF888888, ["lightgray"] = 0xFFCCCCCC,
            ["white"] = 0xFFFFFFFF, ["red"] = 0xFFFF0000, ["green"] = 0xFF00FF00, ["blue"] = 0xFF0000FF, ["yellow"] = 0xFFFFFF00,
            ["cyan"] = 0xFF00FFFF, ["magenta"] = 0xFFFF00FF, ["transparent"] = 0
        };

        // #RRGGBB, #AARRGGBB or a colour name, as android.graphics.Color.parseColor.
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out uint v))
                return new Color(unchecked((int)(colorString.Length == 7 ? v | 0xFF000000 : v)));
            if (colorString != null && names.TryGetValue(colorString, out uint n)) return new Color(unchecked((int)n));
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static implicit operator int(Color c) => c.argb;
        public bool Equals(Color other) => argb == other.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public override string ToString() => "#" + unchecked((uint)argb).ToString("X8");
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap Sk;
        internal Bitmap(SKBitmap sk) { Sk = sk ?? throw new ArgumentNullException(nameof(sk)); }

        public int Width => Sk.Width;
        public int Height => Sk.Height;

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(Sk);
            using var data = image.Encode(format.Sk, quality);
            if (data == null) return false;
            data.SaveTo(stream);
            return true;
        }

        /// <summary>
        /// The isMutable argument is ignored. Android hands back an immutable bitmap when it is
        /// false, but this copy can always be drawn on.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable) => new Bitmap(Draw(Sk, Sk.Width, Sk.Height, config.Info, SKMatrix.Identity, SKRect.Create(Sk.Width, Sk.Height), true));

        public static Bitmap CreateBitmap(Bitmap src) => new Bitmap(src.Sk.Copy());

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var b = new SKBitmap(config.Info(width, height));
            b.Erase(SKColors.Transparent);
            return new Bitmap(b);
        }

        // The (x, y, width, height) part of source, transformed by m (a rotation here) and moved back to the origin.
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var matrix = m?.Sk ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(SKRect.Create(width, height));
            var place = SKMatrix.CreateTranslation(-bounds.Left, -bounds.Top).PreConcat(matrix).PreConcat(SKMatrix.CreateTranslation(-x, -y));
            int w = (int)System.Math.Round(bounds.Width), h = (int)System.Math.Round(bounds.Height);
            return new Bitmap(Draw(source.Sk, w, h, (cw, ch) => new SKImageInfo(cw, ch, source.Sk.ColorType, source.Sk.AlphaType), place, SKRect.Create(x, y, width, height), filter));
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var scale = SKMatrix.CreateScale(dstWidth / (float)src.Width, dstHeight / (float)src.Height);
            return new Bitmap(Draw(src.Sk, dstWidth, dstHeight, (w, h) => new SKImageInfo(w, h, src.Sk.ColorType, src.Sk.AlphaType), scale, SKRect.Create(src.Width, src.Height), filter));
        }

        static SKBitmap Draw(SKBitmap src, int width, int height, Func<int, int, SKImageInfo> info, SKMatrix matrix, SKRect part, bool filter)
        {
            var dst = new SKBitmap(info(System.Math.Max(1, width), System.Math.Max(1, height)));
            using var canvas = new SKCanvas(dst);
            canvas.Clear(SKColors.Transparent);
            canvas.SetMatrix(matrix);
            canvas.ClipRect(part);
            using var image = SKImage.FromBitmap(src);
            canvas.DrawImage(image, 0, 0, new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest), null);
            return dst;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal readonly SKEncodedImageFormat Sk;
            CompressFormat(SKEncodedImageFormat sk) { Sk = sk; }
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
        }

        public sealed class Config : Java.Lang.Object
        {
            readonly SKColorType type;
            readonly SKAlphaType alpha;
            Config(SKColorType type, SKAlphaType alpha) { this.type = type; this.alpha = alpha; }
            internal SKImageInfo Info(int width, int height) => new SKImageInfo(width, height, type, alpha);
            public static Config Argb8888 { get; } = new Config(SKColorType.Rgba8888, SKAlphaType.Premul);
            public static Config Rgb565 { get; } = new Config(SKColorType.Rgb565, SKAlphaType.Opaque);
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(data.AsSpan(offset, length).ToArray(), null);
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName), null) : null;
        public static Bitmap DecodeStream(Stream @is) => DecodeStream(@is, null, null);

        public static Bitmap DecodeStream(Stream @is, Rect outPadding, Options opts)
        {
            if (@is == null) return null;
            using var copy = new MemoryStream();
            @is.CopyTo(copy);
            return Decode(copy.ToArray(), opts);
        }

        // A drawable of the app (Resources/drawable*/<name>.png when present; else a blank 48x48 stand-in).
        public static Bitmap DecodeResource(Resources res, int id)
        {
            string file = ResourceTable.FindFile("drawable", id) ?? ResourceTable.FindFile("mipmap", id);
            var bitmap = file != null && !file.EndsWith(".xml") ? DecodeFile(file) : null;
            if (bitmap != null || ResourceTable.Lookup(id) == null) return bitmap;
            return Bitmap.CreateBitmap(48, 48, Bitmap.Config.Argb8888);
        }

        static Bitmap Decode(byte[] bytes, Options o)
        {
            using var data = SKData.CreateCopy(bytes);
            using var codec = SKCodec.Create(data);
            if (codec == null)
            {
                if (o != null) { o.OutWidth = -1; o.OutHeight = -1; }
                return null;
            }
            int sample = 1;
            while (o != null && sample * 2 <= o.InSampleSize) sample *= 2;
            int w = System.Math.Max(1, codec.Info.Width / sample), h = System.Math.Max(1, codec.Info.Height / sample);
            if (o != null) { o.OutWidth = w; o.OutHeight = h; }
            if (o != null && o.InJustDecodeBounds) return null;
            var full = SKBitmap.Decode(codec);
            if (full == null) return null;
            if (sample == 1) return new Bitmap(full);
            using (full) return Bitmap.CreateScaledBitmap(new Bitmap(full), w, h, true);
        }

        public class Options : Java.Lang.Object
        {
            public Options() { }
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }
    }

    public class Canvas : Java.Lang.Object
    {
        internal readonly SKCanvas Sk;
        public Canvas(Bitmap bitmap) { Sk = new SKCanvas(bitmap.Sk); }

        public bool ClipPath(Path path)
        {
            Sk.ClipPath(path.Sk, SKClipOperation.Intersect, true);
            return !Sk.LocalClipBounds.IsEmpty;
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
            using var image = SKImage.FromBitmap(bitmap.Sk);
            Sk.DrawImage(image, src?.Sk ?? SKRect.Create(bitmap.Width, bitmap.Height), dst.Sk, new SKSamplingOptions(SKFilterMode.Linear), paint?.Sk);
            Sk.Flush();
        }
    }

    public class Paint : Java.Lang.Object
    {
        internal readonly SKPaint Sk = new SKPaint();
        public Paint() { }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Sk = SKMatrix.Identity;
        public Matrix() { }
        public bool PostRotate(float degrees) { Sk = Sk.PostConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new SKPath();
        public Path() { }

        public void AddCircle(float x, float y, float radius, Direction dir) =>
            Sk.AddCircle(x, y, radius, dir == Direction.Ccw ? SKPathDirection.CounterClockwise : SKPathDirection.Clockwise);

        public sealed class Direction : Java.Lang.Object
        {
            Direction() { }
            public static Direction Ccw { get; } = new Direction();
        }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        internal SKRect Sk => new SKRect(Left, Top, Right, Bottom);
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface() { }

        /// <summary>
        /// Every Typeface here is the same empty object with no font data, so no text metrics or
        /// glyphs come from it, unlike Android's typefaces.
        /// </summary>
        public static Typeface SansSerif { get; } = new Typeface();

        // As on Android, a font that is not in the assets fails.
        public static Typeface CreateFromAsset(AssetManager mgr, string path) =>
            AssetManager.Find(path) != null ? new Typeface() : throw new Java.Lang.RuntimeException("Font asset not found " + path);
    }
}

namespace Android.Graphics.Drawables
{
    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }

    public abstract class Drawable : Java.Lang.Object
    {
        // A drawable resource of the app (it is not drawn here).
        internal static Drawable FromResource(int id) => new ResourceDrawable();
        sealed class ResourceDrawable : Drawable { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        /// <summary>
        /// The Resources argument is ignored, so the bitmap gets no density scaling from the
        /// resources as it would on Android.
        /// </summary>
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }

    public class GradientDrawable : Drawable
    {
        public GradientDrawable() { }
        /// <summary>
        /// Each setter here has an empty body, so colour, corner radii, shape and stroke are
        /// dropped and the drawable never changes how it looks, unlike Android's GradientDrawable.
        /// </summary>
        public void SetColor(int argb) { }
        public void SetCornerRadii(float[] radii) { }
        public void SetShape(ShapeType shape) { }
        public void SetStroke(int width, Color color) { }
    }
}

namespace Android.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly int orientation;

        public ExifInterface(string filename)
        {
            if (!File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename + ": open failed: ENOENT (No such file or directory)");
            using var codec = SKCodec.Create(filename);
            orientation = codec == null ? 0 : (int)codec.EncodedOrigin;
        }

        /// <summary>
        /// Only the orientation tag is read (from Skia's encoded origin); any other tag gives
        /// defaultValue, whereas Android's ExifInterface reads every EXIF tag of the file.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && orientation > 0 ? orientation : defaultValue;
    }
}

namespace Android.Renderscripts
{
    public class BaseObj : Java.Lang.Object
    {
        internal BaseObj() { }
    }

    public class RenderScript : Java.Lang.Object
    {
        RenderScript() { }
        /// <summary>
        /// The context is ignored and no RenderScript runtime is started; the pixel work is done
        /// later with SkiaSharp.
        /// </summary>
        public static RenderScript Create(Context ctx) => new RenderScript();
    }

    public class Element : BaseObj
    {
        Element() { }
        public static Element U8_4(RenderScript rs) => new Element();
    }

    public class Allocation : BaseObj
    {
        internal readonly SKBitmap Sk;
        Allocation(SKBitmap sk) { Sk = sk; }
        public static Allocation CreateFromBitmap(RenderScript rs, Android.Graphics.Bitmap b) => new Allocation(b.Sk.Copy());

        public void CopyTo(Android.Graphics.Bitmap b)
        {
            using var canvas = new SKCanvas(b.Sk);
            canvas.Clear(SKColors.Transparent);
            canvas.DrawBitmap(Sk, 0, 0);
        }
    }

    public class Script : BaseObj
    {
        internal Script() { }
    }

    public class ScriptIntrinsic : Script
    {
        internal ScriptIntrinsic() { }
    }

    public class ScriptIntrinsicBlur : ScriptIntrinsic
    {
        float radius = 5f;
        Allocation input;
        ScriptIntrinsicBlur() { }

        public static ScriptIntrinsicBlur Create(RenderScript rs, Element e) => new ScriptIntrinsicBlur();
        /// <summary>
        /// Android throws for a radius outside 0 (exclusive) to 25; this stub stores any value
        /// unchecked.
        /// </summary>
        public void SetRadius(float radius) => this.radius = radius;
        public void SetInput(Allocation ain) => input = ain;

        public void ForEach(Allocation aout)
        {
            using var canvas = new SKCanvas(aout.Sk);
            // The blur is a Skia Gaussian with sigma of radius/2, so its output need not match
            // RenderScript's pixels for the same radius.
            using var paint = new SKPaint { ImageFilter = SKImageFilter.CreateBlur(radius / 2f, radius / 2f) };
            canvas.Clear(SKColors.Transparent);
            canvas.DrawBitmap(input.Sk, 0, 0, paint);
        }
    }
}
