// Stand-in for Unity's Texture, Texture2D (real pixels, ReadPixels from the screen, PNG encoding) and Sprite.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public partial class Texture : Object
    {
        public virtual int width { get { return 0; } set { } }
        public virtual int height { get { return 0; } set { } }
    }

    public partial class Texture2D : Texture
    {
        static Texture2D hostScreen;

        int w;
        int h;
        Color32[] pixels;

        static Texture2D()
        {
            Engine.Resetting += () => hostScreen = null;
        }

        // As in Unity 5, a texture made without a format is ARGB32.
        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
            : this(width, height, format, mipmap, false)
        {
        }

        /// <summary>
        /// The mipmap and linear arguments are ignored: no mip chain is kept and colours are stored
        /// as given. Unity uses them to allocate mip levels and to choose the colour space.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            this.format = format;
            pixels = new Color32[w * h];
            Color32 blank = new Color32(205, 205, 205, 205);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Normalize(blank);
            }
        }

        // Host entry: what the screen shows, stretched to Screen.width x Screen.height. While a
        // WebCamTexture plays, the screen shows the camera frame instead, filling the screen's width
        // with its aspect kept and centred (as WebCamDeviceMgr scales its preview quad).
        public static Texture2D HostScreen
        {
            get
            {
                Texture2D frame = WebCamTexture.ScreenFrame;
                return frame != null ? frame : hostScreen;
            }
            set { hostScreen = value; }
        }

        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }
        public TextureFormat format { get; private set; }

        Color32 Normalize(Color32 c)
        {
            if (format == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            return c;
        }

        // Coordinates outside the texture repeat it, as the default wrap mode does.
        int Index(int x, int y)
        {
            return ((y % h) + h) % h * w + ((x % w) + w) % w;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[Index(x, y)] = Normalize(color);
        }

        public Color[] GetPixels()
        {
            Color[] result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Normalize(colors[i]);
            }
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Both overloads do nothing. Every read and EncodeToPNG use the pixel array directly, so
        /// changes show without Apply. makeNoLongerReadable leaves the texture readable, whereas in
        /// Unity later pixel reads fail.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        // Copies the screen rectangle (pixels, origin bottom left) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // The source is always the host screen image or the camera frame, and no render target
            // is taken into account. Where neither is set, or the mapped row falls outside the
            // image, pixels read as opaque black.
            Texture2D screen = HostScreen;
            bool cam = screen != null && screen == WebCamTexture.ScreenFrame;
            int sw = Screen.width;
            int sh = Screen.height;
            int x0 = Mathf.RoundToInt(source.x);
            int y0 = Mathf.RoundToInt(source.y);
            int rw = Mathf.RoundToInt(source.width);
            int rh = Mathf.RoundToInt(source.height);
            for (int y = 0; y < rh; y++)
            {
                int sy = y0 + y;
                int dy = destY + y;
                if (sy < 0 || sy >= sh || dy < 0 || dy >= h)
                {
                    continue;
                }
                for (int x = 0; x < rw; x++)
                {
                    int sx = x0 + x;
                    int dx = destX + x;
                    if (sx < 0 || sx >= sw || dx < 0 || dx >= w)
                    {
                        continue;
                    }
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (screen != null)
                    {
                        int px = (int)((long)sx * screen.w / sw);
                        int py = cam ? (int)(((long)sy * 2 - sh) * screen.w / (2L * sw)) + screen.h / 2 : (int)((long)sy * screen.h / sh);
                        c = py >= 0 && py < screen.h ? screen.pixels[py * screen.w + px] : c;
                    }
                    pixels[dy * w + dx] = Normalize(c);
                }
            }
        }

        // The pixels in this texture's format, rows from the bottom.
        public byte[] GetRawTextureData()
        {
            int bpp = format == TextureFormat.RGB24 ? 3 : 4;
            byte[] data = new byte[pixels.Length * bpp];
            for (int i = 0, o = 0; i < pixels.Length; i++, o += bpp)
            {
                Color32 c = pixels[i];
                switch (format)
                {
                    case TextureFormat.RGB24:
                        data[o] = c.r;
                        data[o + 1] = c.g;
                        data[o + 2] = c.b;
                        break;
                    case TextureFormat.ARGB32:
                        data[o] = c.a;
                        data[o + 1] = c.r;
                        data[o + 2] = c.g;
                        data[o + 3] = c.b;
                        break;
                    default:
                        data[o] = c.r;
                        data[o + 1] = c.g;
                        data[o + 2] = c.b;
                        data[o + 3] = c.a;
                        break;
                }
            }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            return ImageCodec.EncodePng(pixels, w, h, format != TextureFormat.RGB24);
        }

        internal void SetRaw(Color32[] data, int width, int height)
        {
            w = width;
            h = height;
            pixels = data;
        }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }
}
