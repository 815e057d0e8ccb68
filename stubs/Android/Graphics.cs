// Stand-in for Android.Graphics and Android.Graphics.Drawables: colours, rectangles and bitmaps
// that know their size (read from a PNG's header), decoded with a sample size as Android does.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        public int Argb;

        public Color(int argb)
        {
            Argb = argb;
        }

        public static readonly Color Transparent = new Color(0);
        public static readonly Color Black = new Color(unchecked((int)0xFF000000));
        public static readonly Color Gray = new Color(unchecked((int)0xFF888888));
        public static readonly Color White = new Color(-1);

        /// <summary>
        /// Only hex is read here, with or without '#'; Android's parseColor needs '#' before hex
        /// and also accepts colour names such as red.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            var value = int.Parse(hex, NumberStyles.HexNumber);
            return new Color(hex.Length == 6 ? unchecked((int)0xFF000000) | value : value);
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom)
        {
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return DecodeByteArray(data, offset, length, null);
        }

        /// <summary>
        /// Reads the size from a PNG header; null when the bytes are not a PNG, as Android
        /// returns null for data it cannot decode.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            // Only PNG data is recognised; Android also decodes JPEG, GIF and WebP. The sample
            // size divides exactly here, where Android rounds it down to a power of two.
            if (data == null || length < 24 || data[offset + 1] != 'P' || data[offset + 2] != 'N' || data[offset + 3] != 'G') return null;
            int width = ReadInt(data, offset + 16), height = ReadInt(data, offset + 20);
            int sample = opts == null || opts.InSampleSize < 1 ? 1 : opts.InSampleSize;
            if (opts != null)
            {
                opts.OutWidth = width / sample;
                opts.OutHeight = height / sample;
                if (opts.InJustDecodeBounds) return null;
            }
            return new Bitmap { Width = width / sample, Height = height / sample };
        }

        static int ReadInt(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds = new Rect(left, top, right, bottom);
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
        }
    }
}
