// Stand-in for part of the Unity engine: textures that hold pixels, render textures, Graphics.Blit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGB24 }

    // Pixels are stored row by row from the bottom-left corner, as Unity's GetPixels returns them.
    public class Texture : Object
    {
        internal Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        internal Texture(int width, int height)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            pixels = new Color[this.width * this.height]; // blank: transparent black
        }

        // Nearest sample at u, v in 0..1.
        internal Color Sample(float u, float v)
        {
            int x = Math.Clamp((int)(u * width), 0, width - 1), y = Math.Clamp((int)(v * height), 0, height - 1);
            return pixels[y * width + x];
        }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height)
        {
            this.format = format;
        }

        // Copies a block of RenderTexture.active (rect in its pixels, from the bottom-left) to destX, destY.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            // With no active render texture this stub copies nothing, whereas Unity reads from the
            // screen.
            if (src == null) return;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
                    if (fx < 0 || fy < 0 || fx >= src.width || fy >= src.height) continue;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    Color c = src.pixels[fy * src.width + fx];
                    if (format == TextureFormat.RGB24) c.a = 1f;
                    pixels[ty * width + tx] = c;
                }
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        /// <summary>
        /// The mip level is ignored and the full-size pixels come back, because this stub keeps no
        /// mip chain.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        /// <summary>
        /// Empty here because writes already land in the pixel array; Unity needs Apply to upload
        /// changes to the GPU.
        /// </summary>
        public void Apply() { }

        // PNG/JPG bytes to a texture, or null when they can't be decoded.
        internal static Texture2D Decode(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return null; }
            if (img == null || img.Data == null) return null;
            var tex = new Texture2D(img.Width, img.Height);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int i = ((img.Height - 1 - y) * img.Width + x) * 4; // image rows run top-down
                    tex.pixels[y * img.Width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return tex;
        }

        internal byte[] EncodeToJPG()
        {
            int comps = format == TextureFormat.RGB24 ? 3 : 4;
            var data = new byte[width * height * comps];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * comps;
                    data[i] = ToByte(c.r); data[i + 1] = ToByte(c.g); data[i + 2] = ToByte(c.b);
                    if (comps == 4) data[i + 3] = ToByte(c.a);
                }
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(data, width, height,
                    comps == 3 ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, 75);
                return ms.ToArray();
            }
        }

        static byte ToByte(float v) { return (byte)Math.Clamp((int)Math.Round(v * 255f), 0, 255); }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToJPG(this Texture2D tex) { return tex.EncodeToJPG(); }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : base(width, height) { }

        /// <summary>
        /// Each call allocates a new texture and ReleaseTemporary drops nothing, unlike Unity's
        /// pooled temporaries.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        // Copies src into dst, scaled (nearest).
        public static void Blit(Texture source, RenderTexture dest)
        {
            // A null destination does nothing here, while Unity blits to the screen.
            if (source == null || dest == null || ReferenceEquals(source, dest)) return;
            if (source.width == dest.width && source.height == dest.height) { Array.Copy(source.pixels, dest.pixels, dest.pixels.Length); return; }
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = source.Sample((x + 0.5f) / dest.width, (y + 0.5f) / dest.height);
        }

        // Stand-in for the game's brush shaders: copy, then paint a disc at the material's "_UV" showing the
        // material's "_AATex" (the image the brush reveals), opaque white where that is unset or blank.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Blit(source, dest);
            if (dest == null || mat == null || !mat.HasVector("_UV")) return;
            Vector4 uv = mat.GetVector("_UV");
            Texture reveal = mat.GetTexture("_AATex");
            float cx = uv.x * dest.width, cy = uv.y * dest.height, r = 0.08f * dest.width;
            for (int y = Math.Max(0, (int)(cy - r)); y <= Math.Min(dest.height - 1, (int)(cy + r)); y++)
                for (int x = Math.Max(0, (int)(cx - r)); x <= Math.Min(dest.width - 1, (int)(cx + r)); x++)
                {
                    float dx = x + 0.5f - cx, dy = y + 0.5f - cy;
                    if (dx * dx + dy * dy > r * r) continue;
                    Color c = reveal == null ? new Color(0f, 0f, 0f, 0f) : reveal.Sample((x + 0.5f) / dest.width, (y + 0.5f) / dest.height);
                    dest.pixels[y * dest.width + x] = c.a > 0f ? c : new Color(1f, 1f, 1f, 1f);
                }
        }
    }
}
