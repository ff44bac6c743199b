// Stand-in for the engine (UnityEngine): textures as plain arrays of pixels, row by row from the
// bottom, and Graphics.Blit copying them. Not Unity's code and not a renderer; see README.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public class Texture : Object
    {
        internal readonly Color[] pixels;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }

        public int height { get; }

        public TextureWrapMode wrapMode { get; set; }

        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }

        /// <summary>
        /// Format and mipChain are ignored, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Empty here; Unity uploads pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Copies the source rect of RenderTexture.active to (destX, destY) of this texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                Array.Copy(from.pixels, ((int)source.y + y) * from.width + (int)source.x, pixels, (destY + y) * width + destX, (int)source.width);
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }

        public static RenderTexture active { get; set; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Plain copy with no scaling, unlike Unity, which stretches source over dest.
            Array.Copy(source.pixels, dest.pixels, dest.pixels.Length);
        }
    }
}
