// Stand-in for Unity's UnityEngine.Texture2D: a texture that keeps its pixels in memory (nothing is drawn).
// EncodeToPNG writes a real PNG of the pixels; LoadImage reads the size of a PNG or JPEG and the pixels of an
// 8-bit, non-interlaced RGB/RGBA PNG (as EncodeToPNG writes them); ReadPixels copies the blank screen (black).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        internal Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // mipChain is ignored and no mip levels are kept; in Unity, true gives the texture a
            // full chain of them.
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            format = textureFormat;
        }

        // Allocated when first needed, so blank placeholder textures cost nothing.
        Color32[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color32[m_Width * m_Height];
                return m_Pixels;
            }
        }

        public TextureFormat format { get; private set; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var w = (int)source.width;
            var h = (int)source.height;
            for (var y = 0; y < h; y++)
            {
                var ty = destY + y;
                if (ty < 0 || ty >= m_Height) continue;
                for (var x = 0; x < w; x++)
                {
                    var tx = destX + x;
                    if (tx < 0 || tx >= m_Width) continue;
                    Pixels[ty * m_Width + tx] = new Color32(0, 0, 0, 255);
                }
            }
        }

        // ---- PNG writing -----------------------------------------------------------------------------

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            // Rows from the top; Unity's pixel rows start at the bottom.
            for (var y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (var x = 0; x < m_Width; x++)
                {
                    var p = Pixels[y * m_Width + x];
                    raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b); raw.WriteByte(p.a);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Fastest, true))
                raw.WriteTo(z);

            var png = new MemoryStream();
            png.Write(PngSignature, 0, PngSignature.Length);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, m_Width);
            WriteBE(ihdr, 4, m_Height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // RGBA
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        static void WriteBE(byte[] b, int o, int v)
        {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        static int ReadBE(byte[] b, int o) => (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, data.Length);
            for (var i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            var crc = Crc32(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc32(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            var c = new byte[4];
            WriteBE(c, 0, (int)crc);
            s.Write(c, 0, 4);
        }

        static uint[] s_CrcTable;

        static uint Crc32(byte[] data, int offset, int count, uint crc)
        {
            if (s_CrcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    var c = n;
                    for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_CrcTable = t;
            }
            for (var i = 0; i < count; i++) crc = s_CrcTable[(crc ^ data[offset + i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        // ---- image reading ---------------------------------------------------------------------------

        // Replaces size and pixels with the image's; false (texture unchanged) when the bytes are no PNG or JPEG.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (IsPng(data)) return LoadPng(data);
            if (data[0] == 0xFF && data[1] == 0xD8) return LoadJpegSize(data);
            return false;
        }

        static bool IsPng(byte[] d)
        {
            for (var i = 0; i < 8; i++) if (d[i] != PngSignature[i]) return false;
            return true;
        }

        bool LoadPng(byte[] d)
        {
            int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
            var idat = new MemoryStream();
            var pos = 8;
            while (pos + 8 <= d.Length)
            {
                var len = ReadBE(d, pos);
                var type = System.Text.Encoding.ASCII.GetString(d, pos + 4, 4);
                var body = pos + 8;
                if (len < 0 || body + len > d.Length) break;
                if (type == "IHDR")
                {
                    w = ReadBE(d, body); h = ReadBE(d, body + 4);
                    depth = d[body + 8]; colorType = d[body + 9]; interlace = d[body + 12];
                }
                else if (type == "IDAT") idat.Write(d, body, len);
                else if (type == "IEND") break;
                pos = body + len + 4;
            }
            if (w <= 0 || h <= 0) return false;
            Resize(w, h);
            var channels = colorType == 6 ? 4 : colorType == 2 ? 3 : 0;
            // PNGs that are 16-bit, grayscale, paletted or interlaced still give true here, with
            // the new size but blank pixels, whereas Unity decodes their pixels.
            if (depth != 8 || channels == 0 || interlace != 0) return true;

            byte[] raw;
            try
            {
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                using (var o = new MemoryStream())
                {
                    z.CopyTo(o);
                    raw = o.ToArray();
                }
            }
            catch (InvalidDataException)
            {
                return true;
            }

            var stride = w * channels;
            if (raw.Length < (stride + 1) * h) return true;
            var prev = new byte[stride];
            var cur = new byte[stride];
            for (var row = 0; row < h; row++)
            {
                var filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
                for (var i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0;
                    int b = prev[i];
                    int c = i >= channels ? prev[i - channels] : 0;
                    int add;
                    switch (filter)
                    {
                        case 1: add = a; break;
                        case 2: add = b; break;
                        case 3: add = (a + b) / 2; break;
                        case 4: add = Paeth(a, b, c); break;
                        default: add = 0; break;
                    }
                    cur[i] = (byte)(cur[i] + add);
                }
                var y = h - 1 - row;
                for (var x = 0; x < w; x++)
                {
                    var o = x * channels;
                    Pixels[y * w + x] = new Color32(cur[o], cur[o + 1], cur[o + 2], channels == 4 ? cur[o + 3] : (byte)255);
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            var p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc) return a;
            return pb <= pc ? b : c;
        }

        // A JPEG's size sits in its start-of-frame segment; its pixels are left blank.
        bool LoadJpegSize(byte[] d)
        {
            var pos = 2;
            while (pos + 9 < d.Length)
            {
                if (d[pos] != 0xFF) { pos++; continue; }
                var marker = d[pos + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    var h = (d[pos + 5] << 8) | d[pos + 6];
                    var w = (d[pos + 7] << 8) | d[pos + 8];
                    if (w <= 0 || h <= 0) return false;
                    Resize(w, h);
                    return true;
                }
                var len = (d[pos + 2] << 8) | d[pos + 3];
                pos += 2 + len;
            }
            return false;
        }

        void Resize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = null;
            format = TextureFormat.RGBA32;
        }
    }
}
