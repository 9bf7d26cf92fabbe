// Stand-in for UnityEngine's renderers, materials, textures and sprites: nothing is drawn, they keep what is set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Color color = Color.white;
        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
    }

    public class LineRenderer : Component
    {
        Vector3[] points = new Vector3[2];
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material() };
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored here, while Unity's sprite keeps them as its rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Texture2D : Object
    {
        byte[] px;
        public int width { get; }
        public int height { get; }
        TextureFormat format;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            px = new byte[width * height * 4];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // No screen is read: each covered pixel that lies inside both the screen and the
            // texture is set to opaque black, while Unity copies the pixels that were rendered.
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, tx = destX + x, ty = destY + y;
                    if (sx < 0 || sy < 0 || sx >= Screen.width || sy >= Screen.height || tx >= width || ty >= height)
                        continue;
                    int i = (ty * width + tx) * 4;
                    px[i] = px[i + 1] = px[i + 2] = 0;
                    px[i + 3] = 255;
                }
        }

        /// <summary>
        /// Does nothing here, while Unity uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            int n = format == TextureFormat.RGB24 ? 3 : 4;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                        z.Write(px, (y * width + x) * 4, n);
                }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] head = new byte[13];
            Put(head, 0, width);
            Put(head, 4, height);
            head[8] = 8;
            head[9] = (byte)(n == 3 ? 2 : 6);
            Chunk(png, "IHDR", head);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, int v)
        {
            for (int i = 0; i < 4; i++)
                b[at + i] = (byte)(v >> (24 - 8 * i));
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[data.Length + 12];
            Put(b, 0, data.Length);
            for (int i = 0; i < 4; i++)
                b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint c = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++)
                    c = (c >> 1) ^ (0xEDB88320 & (uint)-(int)(c & 1));
            }
            Put(b, b.Length - 4, (int)~c);
            s.Write(b);
        }
    }
}
