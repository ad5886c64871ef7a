// Stand-in for Unity's image conversion: PNG encode/decode (zlib through System.IO.Compression) and a baseline JPEG encoder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static partial class ImageCodec
    {
        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        // pixels: rows from the bottom, as Unity keeps them; PNG rows go from the top.
        public static byte[] EncodePng(Color32[] pixels, int w, int h, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * bpp];
                for (int y = h - 1; y >= 0; y--)
                {
                    row[0] = 0;
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        int o = 1 + x * bpp;
                        row[o] = c.r;
                        row[o + 1] = c.g;
                        row[o + 2] = c.b;
                        if (alpha)
                        {
                            row[o + 3] = c.a;
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(PngSignature, 0, PngSignature.Length);
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, w);
            PutInt(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool DecodePng(byte[] data, out Color32[] pixels, out int w, out int h)
        {
            pixels = null;
            w = 0;
            h = 0;
            if (data.Length < 8)
            {
                return false;
            }
            for (int i = 0; i < 8; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            int depth = 0;
            int colorType = 0;
            int interlace = 0;
            byte[] palette = null;
            byte[] trns = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int len = GetInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (len < 0 || start + len > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    w = GetInt(data, start);
                    h = GetInt(data, start + 4);
                    depth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[len];
                    Array.Copy(data, start, palette, 0, len);
                }
                else if (type == "tRNS")
                {
                    trns = new byte[len];
                    Array.Copy(data, start, trns, 0, len);
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, len);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = start + len + 4;
            }
            if (w <= 0 || h <= 0 || interlace != 0)
            {
                return false;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (channels == 0 || (colorType == 3 && palette == null))
            {
                return false;
            }
            int bitsPerPixel = channels * depth;
            int stride = (w * bitsPerPixel + 7) / 8;
            int bpp = Math.Max(1, bitsPerPixel / 8);
            byte[] raw = new byte[(stride + 1) * h];
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = z.Read(raw, read, raw.Length - read);
                        if (n <= 0)
                        {
                            return false;
                        }
                        read += n;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }

            byte[] prev = new byte[stride];
            byte[] cur = new byte[stride];
            pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int rowStart = y * (stride + 1);
                int filter = raw[rowStart];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0;
                    int b = prev[i];
                    int c = i >= bpp ? prev[i - bpp] : 0;
                    int x = raw[rowStart + 1 + i];
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4: x += Paeth(a, b, c); break;
                    }
                    cur[i] = (byte)x;
                }
                int outRow = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    pixels[outRow + x] = Pixel(cur, x, depth, colorType, palette, trns);
                }
                byte[] t = prev;
                prev = cur;
                cur = t;
            }
            return true;
        }

        static Color32 Pixel(byte[] row, int x, int depth, int colorType, byte[] palette, byte[] trns)
        {
            if (depth < 8)
            {
                int perByte = 8 / depth;
                int v = (row[x / perByte] >> ((perByte - 1 - x % perByte) * depth)) & ((1 << depth) - 1);
                if (colorType == 3)
                {
                    return Indexed(v, palette, trns);
                }
                byte g = (byte)(v * 255 / ((1 << depth) - 1));
                return new Color32(g, g, g, 255);
            }
            int size = depth / 8;
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : 4;
            int o = x * channels * size;
            Func<int, byte> s = k => row[o + k * size];
            switch (colorType)
            {
                case 0:
                    return new Color32(s(0), s(0), s(0), 255);
                case 2:
                    return new Color32(s(0), s(1), s(2), 255);
                case 3:
                    return Indexed(row[o], palette, trns);
                case 4:
                    return new Color32(s(0), s(0), s(0), s(1));
                default:
                    return new Color32(s(0), s(1), s(2), s(3));
            }
        }

        static Color32 Indexed(int i, byte[] palette, byte[] trns)
        {
            if (i * 3 + 2 >= palette.Length)
            {
                return new Color32(0, 0, 0, 255);
            }
            byte a = trns != null && i < trns.Length ? trns[i] : (byte)255;
            return new Color32(palette[i * 3], palette[i * 3 + 1], palette[i * 3 + 2], a);
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            PutInt(head, 0, body.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(Crc(0xffffffffu, head, 4, 4), body, 0, body.Length) ^ 0xffffffffu;
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] buf, int start, int len)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xedb88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            for (int i = start; i < start + len; i++)
            {
                crc = crcTable[(crc ^ buf[i]) & 0xff] ^ (crc >> 8);
            }
            return crc;
        }

        static void PutInt(byte[] b, int o, int v)
        {
            b[o] = (byte)(v >> 24);
            b[o + 1] = (byte)(v >> 16);
            b[o + 2] = (byte)(v >> 8);
            b[o + 3] = (byte)v;
        }

        static int GetInt(byte[] b, int o)
        {
            return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];
        }

        // ---- Baseline JPEG (JFIF, 4:4:4, the standard tables of ITU T.81 Annex K) ----

        static readonly int[] LumQuant =
        {
            16, 11, 10, 16, 24, 40, 51, 61,
            12, 12, 14, 19, 26, 58, 60, 55,
            14, 13, 16, 24, 40, 57, 69, 56,
            14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77,
            24, 35, 55, 64, 81, 104, 113, 92,
            49, 64, 78, 87, 103, 121, 120, 101,
            72, 92, 95, 98, 112, 100, 103, 99
        };

        static readonly int[] ChromQuant =
        {
            17, 18, 24, 47, 99, 99, 99, 99,
            18, 21, 26, 66, 99, 99, 99, 99,
            24, 26, 56, 99, 99, 99, 99, 99,
            47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99
        };

        static readonly byte[] DcLumBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        static readonly byte[] DcChromBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        static readonly byte[] DcVals = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        static readonly byte[] AcLumBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        static readonly byte[] AcLumVals =
        {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
            0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
            0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
            0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
            0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
            0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
            0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
            0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
            0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
            0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa
        };
        static readonly byte[] AcChromBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
        static readonly byte[] AcChromVals =
        {
            0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
            0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
            0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
            0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
            0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
            0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
            0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
            0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
            0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
            0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa
        };

        sealed class JpegWriter
        {
            readonly MemoryStream output = new MemoryStream();
            int bitBuffer;
            int bitCount;

            public MemoryStream Output { get { return output; } }

            public void Bits(int code, int length)
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    bitBuffer = (bitBuffer << 1) | ((code >> i) & 1);
                    bitCount++;
                    if (bitCount == 8)
                    {
                        EmitByte();
                    }
                }
            }

            void EmitByte()
            {
                output.WriteByte((byte)bitBuffer);
                if (bitBuffer == 0xff)
                {
                    output.WriteByte(0);
                }
                bitBuffer = 0;
                bitCount = 0;
            }

            public void Flush()
            {
                while (bitCount != 0)
                {
                    Bits(1, 1);
                }
            }
        }

        static void HuffmanCodes(byte[] bits, byte[] vals, int[] codes, int[] lengths)
        {
            int code = 0;
            int k = 0;
            for (int len = 1; len <= 16; len++)
            {
                for (int i = 0; i < bits[len - 1]; i++)
                {
                    codes[vals[k]] = code;
                    lengths[vals[k]] = len;
                    code++;
                    k++;
                }
                code <<= 1;
            }
        }

        static int[] ZigZag()
        {
            int[] order = new int[64];
            int k = 0;
            for (int s = 0; s < 15; s++)
            {
                if (s % 2 == 1)
                {
                    for (int row = Math.Max(0, s - 7); row <= Math.Min(s, 7); row++)
                    {
                        order[k++] = row * 8 + (s - row);
                    }
                }
                else
                {
                    for (int row = Math.Min(s, 7); row >= Math.Max(0, s - 7); row--)
                    {
                        order[k++] = row * 8 + (s - row);
                    }
                }
            }
            return order;
        }

        static int[] Scaled(int[] table, int quality)
        {
            quality = Math.Clamp(quality, 1, 100);
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            int[] result = new int[64];
            for (int i = 0; i < 64; i++)
            {
                result[i] = Math.Clamp((table[i] * scale + 50) / 100, 1, 255);
            }
            return result;
        }

        public static byte[] EncodeJpg(Color32[] pixels, int w, int h, int quality)
        {
            int[] zig = ZigZag();
            int[] lq = Scaled(LumQuant, quality);
            int[] cq = Scaled(ChromQuant, quality);
            JpegWriter jw = new JpegWriter();
            Stream o = jw.Output;

            List<byte> seg = new List<byte>();
            Marker(o, 0xd8, null);
            Marker(o, 0xe0, new byte[] { (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            seg.Add(0);
            for (int i = 0; i < 64; i++)
            {
                seg.Add((byte)lq[zig[i]]);
            }
            seg.Add(1);
            for (int i = 0; i < 64; i++)
            {
                seg.Add((byte)cq[zig[i]]);
            }
            Marker(o, 0xdb, seg.ToArray());
            Marker(o, 0xc0, new byte[] { 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
            seg.Clear();
            AddTable(seg, 0x00, DcLumBits, DcVals);
            AddTable(seg, 0x10, AcLumBits, AcLumVals);
            AddTable(seg, 0x01, DcChromBits, DcVals);
            AddTable(seg, 0x11, AcChromBits, AcChromVals);
            Marker(o, 0xc4, seg.ToArray());
            Marker(o, 0xda, new byte[] { 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

            int[] dcLumCode = new int[256], dcLumLen = new int[256], acLumCode = new int[256], acLumLen = new int[256];
            int[] dcChCode = new int[256], dcChLen = new int[256], acChCode = new int[256], acChLen = new int[256];
            HuffmanCodes(DcLumBits, DcVals, dcLumCode, dcLumLen);
            HuffmanCodes(AcLumBits, AcLumVals, acLumCode, acLumLen);
            HuffmanCodes(DcChromBits, DcVals, dcChCode, dcChLen);
            HuffmanCodes(AcChromBits, AcChromVals, acChCode, acChLen);

            double[] cos = new double[64];
            for (int x = 0; x < 8; x++)
            {
                for (int u = 0; u < 8; u++)
                {
                    cos[x * 8 + u] = Math.Cos((2 * x + 1) * u * Math.PI / 16) * (u == 0 ? Math.Sqrt(0.5) : 1) / 2;
                }
            }
            int[] coef = new int[64];

            double[][] block = { new double[64], new double[64], new double[64] };
            double[] tmp = new double[64];
            int[] prevDc = new int[3];
            for (int by = 0; by < h; by += 8)
            {
                for (int bx = 0; bx < w; bx += 8)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        int py = Math.Min(by + y, h - 1);
                        int srcRow = (h - 1 - py) * w;
                        for (int x = 0; x < 8; x++)
                        {
                            Color32 c = pixels[srcRow + Math.Min(bx + x, w - 1)];
                            block[0][y * 8 + x] = 0.299 * c.r + 0.587 * c.g + 0.114 * c.b - 128;
                            block[1][y * 8 + x] = -0.168736 * c.r - 0.331264 * c.g + 0.5 * c.b;
                            block[2][y * 8 + x] = 0.5 * c.r - 0.418688 * c.g - 0.081312 * c.b;
                        }
                    }
                    for (int comp = 0; comp < 3; comp++)
                    {
                        double[] b = block[comp];
                        for (int y = 0; y < 8; y++)
                        {
                            for (int u = 0; u < 8; u++)
                            {
                                double sum = 0;
                                for (int x = 0; x < 8; x++)
                                {
                                    sum += b[y * 8 + x] * cos[x * 8 + u];
                                }
                                tmp[y * 8 + u] = sum;
                            }
                        }
                        int[] q = comp == 0 ? lq : cq;
                        for (int v = 0; v < 8; v++)
                        {
                            for (int u = 0; u < 8; u++)
                            {
                                double sum = 0;
                                for (int y = 0; y < 8; y++)
                                {
                                    sum += tmp[y * 8 + u] * cos[y * 8 + v];
                                }
                                coef[v * 8 + u] = (int)Math.Round(sum / q[v * 8 + u]);
                            }
                        }
                        bool lum = comp == 0;
                        int diff = coef[0] - prevDc[comp];
                        prevDc[comp] = coef[0];
                        int cat = Category(diff);
                        jw.Bits(lum ? dcLumCode[cat] : dcChCode[cat], lum ? dcLumLen[cat] : dcChLen[cat]);
                        jw.Bits(diff < 0 ? diff - 1 : diff, cat);
                        int run = 0;
                        for (int k = 1; k < 64; k++)
                        {
                            int value = coef[zig[k]];
                            if (value == 0)
                            {
                                run++;
                                continue;
                            }
                            while (run > 15)
                            {
                                jw.Bits(lum ? acLumCode[0xf0] : acChCode[0xf0], lum ? acLumLen[0xf0] : acChLen[0xf0]);
                                run -= 16;
                            }
                            int size = Category(value);
                            int sym = (run << 4) | size;
                            jw.Bits(lum ? acLumCode[sym] : acChCode[sym], lum ? acLumLen[sym] : acChLen[sym]);
                            jw.Bits(value < 0 ? value - 1 : value, size);
                            run = 0;
                        }
                        if (run > 0)
                        {
                            jw.Bits(lum ? acLumCode[0] : acChCode[0], lum ? acLumLen[0] : acChLen[0]);
                        }
                    }
                }
            }
            jw.Flush();
            Marker(o, 0xd9, null);
            return jw.Output.ToArray();
        }

        static int Category(int v)
        {
            v = Math.Abs(v);
            int n = 0;
            while (v > 0)
            {
                n++;
                v >>= 1;
            }
            return n;
        }

        static void AddTable(List<byte> seg, byte id, byte[] bits, byte[] vals)
        {
            seg.Add(id);
            seg.AddRange(bits);
            seg.AddRange(vals);
        }

        static void Marker(Stream o, int marker, byte[] body)
        {
            o.WriteByte(0xff);
            o.WriteByte((byte)marker);
            if (body != null)
            {
                int len = body.Length + 2;
                o.WriteByte((byte)(len >> 8));
                o.WriteByte((byte)len);
                o.Write(body, 0, body.Length);
            }
        }
    }
}
