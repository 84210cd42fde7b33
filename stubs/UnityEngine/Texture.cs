// Stand-in for Unity's Texture, Texture2D (pixels kept; PNG load/encode), RenderTexture, Sprite and Graphics.Blit.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public class Texture : Object
    {
        public virtual int width { get => 0; set => throw new NotSupportedException("Texture width can't be set."); }
        public virtual int height { get => 0; set => throw new NotSupportedException("Texture height can't be set."); }
        internal virtual Color[] PixelData => null;
    }

    public sealed class Texture2D : Texture
    {
        int w, h;
        internal Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// Pixels are kept as full-precision Color whatever the format, so values set on an RGB24
        /// or Alpha8 texture come back unchanged, whereas Unity rounds them to the format's
        /// channels and bits (an RGB24 read gives alpha 1).
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = width; h = height; format = textureFormat; pixels = new Color[w * h]; }

        public TextureFormat format { get; private set; }
        public override int width { get => w; set => throw new NotSupportedException("Texture width can't be set."); }
        public override int height { get => h; set => throw new NotSupportedException("Texture height can't be set."); }
        internal override Color[] PixelData => pixels;

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }
        /// <summary>
        /// Does nothing here, since reads and writes already share the one pixel array; Unity
        /// uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public bool Resize(int width, int height) { w = width; h = height; pixels = new Color[w * h]; return true; }

        // Reads from RenderTexture.active, or from the screen, which is blank (black).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int dx = destX + x, dy = destY + y, sx = (int)source.x + x, sy = (int)source.y + y;
                    if (dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
                    pixels[dy * w + dx] = rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height ? rt.pixels[sy * rt.width + sx] : Color.black;
                }
        }

        public byte[] EncodeToPNG() => Png.Encode(w, h, pixels);
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// markNonReadable is ignored, so the pixels stay readable, unlike in Unity; only PNG data
        /// decodes here, while Unity also loads JPEG.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!Png.Decode(data, out int nw, out int nh, out var px)) return false;
            w = nw; h = nh; pixels = px;
            return true;
        }

        internal override Object CloneAsset() { var c = (Texture2D)base.CloneAsset(); c.pixels = (Color[])pixels.Clone(); return c; }
    }

    public class RenderTexture : Texture
    {
        int w, h;
        internal Color[] pixels;

        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; pixels = new Color[w * h]; }
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public override int width { get => w; set { w = value; pixels = new Color[w * h]; } }
        public override int height { get => h; set { h = value; pixels = new Color[w * h]; } }
        internal override Color[] PixelData => pixels;
        internal override Object CloneAsset() { var c = (RenderTexture)base.CloneAsset(); c.pixels = (Color[])pixels.Clone(); return c; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // pivot is given normalised (0..1) and kept in pixels, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest, mat, -1);

        // Copies the pixels (nearest sample when sizes differ); the material's shader is not run. A null dest is the screen.
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            // With a null dest nothing is drawn here, where Unity draws to the screen, so a later
            // ReadPixels with no active render texture still gives black.
            if (dest == null) return;
            var src = source?.PixelData;
            int sw = source?.width ?? 0, sh = source?.height ?? 0;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = src == null || sw == 0 || sh == 0 ? Color.clear : src[(y * sh / dest.height) * sw + x * sw / dest.width];
        }
    }

    // PNG codec: 8-bit grey, grey+alpha, RGB, RGBA and palette images, not interlaced. Rows are stored bottom-up as in Unity.
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        static int BE(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

        /// <summary>
        /// Unity also decodes 16-bit and interlaced PNGs; here any image other than an 8-bit,
        /// non-interlaced one makes this return false.
        /// </summary>
        internal static bool Decode(byte[] data, out int w, out int h, out Color[] px)
        {
            w = h = 0; px = null;
            if (data == null || data.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            int depth = 0, type = -1, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = BE(data, p);
                string kind = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                int d = p + 8;
                if (len < 0 || d + len > data.Length) return false;
                if (kind == "IHDR") { w = BE(data, d); h = BE(data, d + 4); depth = data[d + 8]; type = data[d + 9]; interlace = data[d + 12]; }
                else if (kind == "PLTE") palette = data.AsSpan(d, len).ToArray();
                else if (kind == "tRNS") trns = data.AsSpan(d, len).ToArray();
                else if (kind == "IDAT") idat.Write(data, d, len);
                else if (kind == "IEND") break;
                p = d + len + 4;
            }
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || channels == 0 || interlace != 0 || w <= 0 || h <= 0 || (type == 3 && palette == null)) return false;
            int stride = w * channels;
            var raw = new byte[h * (stride + 1)];
            try
            {
                idat.Position = 0;
                using var z = new ZLibStream(idat, CompressionMode.Decompress);
                int read = 0, n;
                while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                if (read < raw.Length) return false;
            }
            catch (InvalidDataException) { return false; }
            px = new Color[w * h];
            var prev = new byte[stride];
            var cur = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int f = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int i = x * channels;
                    Color32 col;
                    switch (type)
                    {
                        case 0: col = new Color32(cur[i], cur[i], cur[i], 255); break;
                        case 4: col = new Color32(cur[i], cur[i], cur[i], cur[i + 1]); break;
                        case 2: col = new Color32(cur[i], cur[i + 1], cur[i + 2], 255); break;
                        case 3:
                            int k = cur[i];
                            col = 3 * k + 2 < palette.Length ? new Color32(palette[3 * k], palette[3 * k + 1], palette[3 * k + 2], trns != null && k < trns.Length ? trns[k] : (byte)255) : new Color32(0, 0, 0, 255);
                            break;
                        default: col = new Color32(cur[i], cur[i + 1], cur[i + 2], cur[i + 3]); break;
                    }
                    px[(h - 1 - y) * w + x] = col;
                }
                (prev, cur) = (cur, prev);
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        // Writes RGBA8.
        internal static byte[] Encode(int w, int h, Color[] px)
        {
            var raw = new byte[h * (w * 4 + 1)];
            for (int y = 0; y < h; y++)
            {
                int o = y * (w * 4 + 1) + 1;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[(h - 1 - y) * w + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            var outp = new MemoryStream();
            outp.Write(Signature, 0, 8);
            Chunk(outp, "IHDR", ihdr);
            Chunk(outp, "IDAT", z.ToArray());
            Chunk(outp, "IEND", new byte[0]);
            return outp.ToArray();
        }

        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string kind, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, data.Length);
            var k = System.Text.Encoding.ASCII.GetBytes(kind);
            Array.Copy(k, 0, head, 4, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, k), data) ^ 0xFFFFFFFFu;
            var c = new byte[4];
            Put(c, 0, (int)crc);
            s.Write(c, 0, 4);
        }

        static uint Crc(uint crc, byte[] data)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            foreach (var b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
