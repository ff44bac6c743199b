using UnityEngine;

namespace PeakFilter
{
    /// <summary>
    /// Keeps a FilterEffect on the main camera, enabled only while the mod is on and a filter is
    /// chosen, and hands it the settings again whenever FilterConfig.Version has moved.
    /// </summary>
    public class FilterManager : MonoBehaviour
    {
        private FilterEffect effect;
        /// <summary>
        /// Starts below any Version, so the first update always takes the settings.
        /// </summary>
        private long appliedVersion = -1;

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            IsInitialized = true;
        }

        public void UpdateFilter()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }

            // A new main camera, e.g. after a scene change, gets a fresh effect and the old camera
            // is left as it draws on its own.
            if (effect == null || effect.gameObject != camera.gameObject)
            {
                RemoveEffect();
                effect = camera.gameObject.AddComponent<FilterEffect>();
                appliedVersion = -1;
            }

            if (appliedVersion != FilterConfig.Version)
            {
                appliedVersion = FilterConfig.Version;
                effect.TakeSettings();
                effect.enabled = FilterConfig.ModEnabled.Value && FilterConfig.ActiveFilter.Value != FilterType.None;
            }
        }

        private void OnDestroy()
        {
            RemoveEffect();
        }

        private void RemoveEffect()
        {
            if (effect != null)
            {
                Destroy(effect);
            }
        }
    }

    /// <summary>
    /// Redraws the camera's image through the active filter, computed in C# for each pixel, and
    /// blends it with the original by Intensity.
    /// </summary>
    public class FilterEffect : MonoBehaviour
    {
        private FilterType filter;
        private float intensity;
        private float a, b, c;
        private Texture2D frame;
        private Color[] pixels;
        private int width, height;
        private float time;

        /// <summary>
        /// Copies the active filter, Intensity and the filter's three settings, in the order their
        /// sliders appear.
        /// </summary>
        public void TakeSettings()
        {
            filter = FilterConfig.ActiveFilter.Value;
            intensity = FilterConfig.Intensity.Value;
            if (FilterUI.FilterParams.TryGetValue(filter, out FilterUI.FilterParam[] settings))
            {
                a = settings[0].getValue();
                b = settings[1].getValue();
                c = settings[2].getValue();
            }
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            width = source.width;
            height = source.height;
            if (frame == null || frame.width != width || frame.height != height)
            {
                DestroyFrame();
                frame = new Texture2D(width, height, TextureFormat.RGBA32, false) { hideFlags = HideFlags.HideAndDontSave };
            }

            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = source;
            frame.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            RenderTexture.active = previous;
            pixels = frame.GetPixels();
            time = Time.time;
            Color[] result = new Color[pixels.Length];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color original = pixels[y * width + x];
                    Color filtered = Apply(x, y, original);
                    filtered = new Color(Mathf.Clamp01(filtered.r), Mathf.Clamp01(filtered.g), Mathf.Clamp01(filtered.b), original.a);
                    // Intensity 0 keeps the original and 1 shows the full filter.
                    result[y * width + x] = Color.Lerp(original, filtered, intensity);
                }
            }

            frame.SetPixels(result);
            frame.Apply();
            Graphics.Blit(frame, destination);
        }

        private void OnDestroy()
        {
            DestroyFrame();
        }

        private void DestroyFrame()
        {
            if (frame != null)
            {
                Destroy(frame);
            }
        }

        /// <summary>
        /// The active filter at one pixel; a, b and c are its three settings. The result may leave
        /// 0..1 and is clamped by the caller.
        /// </summary>
        private Color Apply(int x, int y, Color col)
        {
            float l = Luma(col);
            switch (filter)
            {
                case FilterType.Sketch:
                    // Ink lines of the chosen width on lightly shaded, grainy paper.
                    return Gray((1f - Mathf.Clamp01(Edge(x, y, b) * a)) * Mathf.Lerp(0.8f, 1f, l) * (1f - c * 0.25f * Noise(x, y, 1)));
                case FilterType.PencilSketch:
                {
                    // Diagonal hatching, closer together with density, drawn where the image is dark.
                    float hatch = Mathf.Sin((x + y) * a * 0.5f) * 0.5f + 0.5f;
                    float ink = (1f - l) * hatch * b + Edge(x, y, 1f) * b * 0.5f;
                    return Gray((1f - Mathf.Clamp01(ink)) * (1f - c * 0.2f * Noise(x, y, 2)));
                }
                case FilterType.CelShade:
                {
                    Color cel = Posterize(col, b);
                    cel = Color.Lerp(cel, Saturate(cel, 1.6f) * new Color(1f, 0.95f, 1.05f), c);
                    return Ink(cel, x, y, 1f, a);
                }
                case FilterType.ToonRamp:
                {
                    // Light falls into a few bands, and the bands under the cutoff are shadow.
                    float ramp = Posterize(l, a) * (l < b ? 0.6f : 1f);
                    return Ink(col * (ramp / Mathf.Max(l, 0.05f)), x, y, 1f, c);
                }
                case FilterType.Pixelate:
                {
                    int size = Mathf.Max(1, Mathf.RoundToInt(a));
                    int blockX = x - x % size + size / 2, blockY = y - y % size + size / 2;
                    // Ordered dither from block to block, so each block stays one flat colour.
                    float dither = ((x / size + y / size * 2) % 4 / 3f - 0.5f) * c * 0.25f;
                    Color block = Posterize(At(blockX, blockY) + Gray(dither), 8f);
                    // A block's left and bottom rims are inked by how far it stands from the block beyond.
                    Color beyond = At(x % size == 0 ? blockX - size : blockX, y % size == 0 ? blockY - size : blockY);
                    return block * (1f - Mathf.Clamp01(Mathf.Abs(Luma(At(blockX, blockY)) - Luma(beyond)) * b * 2f));
                }
                case FilterType.Horror:
                {
                    Color fear = Color.Lerp(new Color(l * 0.55f, l * 0.85f, l * 0.7f), new Color(l * 1.1f, l * 0.25f, l * 0.2f), Mathf.InverseLerp(0.35f, 0.9f, l));
                    Color dark = Contrast(Color.Lerp(col, fear, a), 1f + b * 0.6f) * (1f - b * Vignette(x, y));
                    // The film grain changes 24 times a second.
                    return dark + Gray((Noise(x, y, Mathf.FloorToInt(time * 24f)) - 0.5f) * c * 0.35f);
                }
                case FilterType.Adventure:
                {
                    Color clear = col + (col - Blur(x, y, 2)) * (c * 1.5f);
                    Color vivid = Saturate(clear, 1f + a * 0.8f);
                    return vivid + new Color(-0.03f, 0.04f, 0.12f, 0f) * (b * Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(0.5f, 1f, l)));
                }
                case FilterType.Ember:
                {
                    Color warm = Contrast(col * new Color(1f + a * 0.35f, 1f + a * 0.05f, 1f - a * 0.4f), 1f + b * 0.8f);
                    return warm * Color.Lerp(Color.white, new Color(0.55f, 0.25f, 0.1f), c * Vignette(x, y));
                }
                case FilterType.RetroCRT:
                {
                    // The picture bulges like a tube's glass, and what bends past the edge is black.
                    float u = U(x) * 2f - 1f, v = V(y) * 2f - 1f;
                    float bend = 1f + c * 0.25f * (u * u + v * v);
                    if (Mathf.Abs(u * bend) > 1f || Mathf.Abs(v * bend) > 1f)
                    {
                        return Color.black;
                    }
                    int sourceX = Mathf.RoundToInt((u * bend + 1f) * 0.5f * (width - 1)), sourceY = Mathf.RoundToInt((v * bend + 1f) * 0.5f * (height - 1));
                    int bleed = Mathf.RoundToInt(b * 4f);
                    Color tube = new Color(At(sourceX - bleed, sourceY).r, At(sourceX, sourceY).g, At(sourceX + bleed, sourceY).b);
                    return tube * ((y % 2 == 0 ? 1f - a * 0.6f : 1f) * (1f - c * Vignette(x, y)));
                }
                case FilterType.ThermalVision:
                {
                    float t = Mathf.Clamp01(l + Edge(x, y, 1f) * b * 0.5f + (Noise(x, y, 3) - 0.5f) * c * 0.2f);
                    Color heat = t < 0.33f ? Color.Lerp(new Color(0.02f, 0f, 0.2f), new Color(0.6f, 0f, 0.7f), t / 0.33f)
                        : t < 0.66f ? Color.Lerp(new Color(0.6f, 0f, 0.7f), new Color(1f, 0.45f, 0f), (t - 0.33f) / 0.33f)
                        : Color.Lerp(new Color(1f, 0.45f, 0f), new Color(1f, 1f, 0.85f), (t - 0.66f) / 0.34f);
                    return Color.Lerp(Gray(t), heat, a);
                }
                case FilterType.Storybook:
                {
                    Color painted = Posterize(Blur(x, y, 1), 6f);
                    painted = Color.Lerp(painted, painted * new Color(1.12f, 1f, 0.78f), c);
                    painted = Color.Lerp(painted, new Color(0.96f, 0.92f, 0.82f), a * 0.3f) * (1f - a * 0.12f * Noise(x, y, 4));
                    return Ink(painted, x, y, 1f, b * 2f);
                }
                case FilterType.WatercolorToon:
                {
                    Color wash = Color.Lerp(col, Posterize(Blur(x, y, 2), 5f), a);
                    // Pigment pools where colours meet, so the edges come out darker.
                    wash = Ink(Color.Lerp(wash, Color.white, a * 0.25f), x, y, 2f, b);
                    return wash * (1f - c * 0.25f * Noise(x / 2, y / 2, 5));
                }
                case FilterType.ComicFrame:
                {
                    float border = Mathf.Min(Mathf.Min(U(x), 1f - U(x)), Mathf.Min(V(y), 1f - V(y)));
                    if (border < c * 0.06f)
                    {
                        return Gray(0.05f);
                    }
                    Color comic = Saturate(Posterize(col, 4f), 1.3f);
                    comic = Color.Lerp(comic, comic * Halftone(x, y, l, 6), b);
                    return Ink(comic, x, y, 1f, a * 2f);
                }
                case FilterType.PaperCutout:
                {
                    // Each layer casts a shadow on the darker layer below and to its right.
                    float levels = 2f + a * 6f;
                    Color layer = Posterize(col, levels);
                    if (Posterize(Luma(At(x - 2, y + 2)), levels) > Posterize(l, levels))
                    {
                        layer *= 1f - b * 0.5f;
                    }
                    return layer * (1f - c * 0.3f * Noise(x, y / 3, 6));
                }
                case FilterType.PaperComic:
                {
                    Color paper = new Color(0.93f, 0.87f, 0.72f);
                    Color print = Color.Lerp(Color.Lerp(col, col * paper, a), paper, a * 0.2f);
                    print *= Mathf.Lerp(1f, Halftone(x, y, l, 4), c);
                    return Ink(print, x, y, 1f, b * 2f);
                }
                case FilterType.WastelandComic:
                {
                    Color graded = Contrast(col * new Color(1.1f, 0.95f, 0.75f), 1f + b);
                    float grit = Noise(x, y, 7) * 0.6f + ((x + y) % 4 == 0 ? 0.4f : 0f) * (1f - l);
                    return Ink(graded * (1f - c * 0.35f * grit), x, y, 2f, a * 2f);
                }
                case FilterType.PainterlyArt:
                {
                    Color paint = Color.Lerp(col, Posterize(Blur(x, y, 2), 7f), a);
                    paint = Color.Lerp(paint, paint * Color.Lerp(new Color(0.8f, 0.95f, 1f), new Color(1.1f, 1f, 0.85f), Luma(paint)), b);
                    float weave = (x % 3 == 0 ? 0.5f : 0f) + (y % 3 == 0 ? 0.5f : 0f);
                    return paint * (1f - c * 0.2f * weave);
                }
                case FilterType.Cyberpunk:
                {
                    // Bands of rows jump sideways for a frame now and then, 12 frames a second.
                    int glitchFrame = Mathf.FloorToInt(time * 12f);
                    int shift = Noise(0, y / 6, glitchFrame) < c * 0.35f ? Mathf.RoundToInt((Noise(1, y / 6, glitchFrame) - 0.5f) * 40f * c) : 0;
                    int split = Mathf.RoundToInt(b * 6f);
                    Color shifted = new Color(At(x + shift + split, y).r, At(x + shift, y).g, At(x + shift - split, y).b);
                    float shiftedLuma = Luma(shifted);
                    Color neon = Color.Lerp(new Color(0.05f, 0.85f, 1f), new Color(1f, 0.15f, 0.8f), shiftedLuma) * (shiftedLuma * 1.4f);
                    return Color.Lerp(shifted, neon, a * 0.7f);
                }
                default:
                    return col;
            }
        }

        private Color At(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        private float U(int x)
        {
            return x / (float)Mathf.Max(width - 1, 1);
        }

        private float V(int y)
        {
            return y / (float)Mathf.Max(height - 1, 1);
        }

        private static float Luma(Color col)
        {
            return col.r * 0.299f + col.g * 0.587f + col.b * 0.114f;
        }

        private static Color Gray(float value)
        {
            return new Color(value, value, value);
        }

        /// <summary>
        /// Sobel edge strength of the luminance, sampled the given width apart; about 1 across a
        /// black-to-white edge.
        /// </summary>
        private float Edge(int x, int y, float lineWidth)
        {
            int d = Mathf.Max(1, Mathf.RoundToInt(lineWidth));
            float topLeft = Luma(At(x - d, y + d)), top = Luma(At(x, y + d)), topRight = Luma(At(x + d, y + d));
            float left = Luma(At(x - d, y)), right = Luma(At(x + d, y));
            float bottomLeft = Luma(At(x - d, y - d)), bottom = Luma(At(x, y - d)), bottomRight = Luma(At(x + d, y - d));
            float gx = topRight + 2f * right + bottomRight - topLeft - 2f * left - bottomLeft;
            float gy = topLeft + 2f * top + topRight - bottomLeft - 2f * bottom - bottomRight;
            return Mathf.Sqrt(gx * gx + gy * gy) / 4f;
        }

        /// <summary>
        /// Darkens the colour by its edge strength, as an ink outline.
        /// </summary>
        private Color Ink(Color col, int x, int y, float lineWidth, float strength)
        {
            return col * (1f - Mathf.Clamp01(Edge(x, y, lineWidth) * strength));
        }

        /// <summary>
        /// A repeatable value in 0..1 for each pixel and seed.
        /// </summary>
        private static float Noise(int x, int y, int seed)
        {
            uint n = (uint)(x * 73856093 ^ y * 19349663 ^ seed * 83492791);
            n = (n ^ (n >> 13)) * 1274126177u;
            return (n ^ (n >> 16)) / (float)uint.MaxValue;
        }

        /// <summary>
        /// 0 at the centre of the image and 1 in its corners.
        /// </summary>
        private float Vignette(int x, int y)
        {
            float dx = U(x) - 0.5f, dy = V(y) - 0.5f;
            return Mathf.Clamp01(Mathf.Sqrt(dx * dx + dy * dy) * 1.414f);
        }

        private static float Posterize(float value, float levels)
        {
            float steps = Mathf.Max(levels, 2f) - 1f;
            return Mathf.Round(Mathf.Clamp01(value) * steps) / steps;
        }

        private static Color Posterize(Color col, float levels)
        {
            return new Color(Posterize(col.r, levels), Posterize(col.g, levels), Posterize(col.b, levels), col.a);
        }

        private static Color Saturate(Color col, float amount)
        {
            Color gray = Gray(Luma(col));
            return gray + (col - gray) * amount;
        }

        private static Color Contrast(Color col, float amount)
        {
            return Gray(0.5f) + (col - Gray(0.5f)) * amount;
        }

        /// <summary>
        /// The mean of the pixel and its eight neighbours the given distance away.
        /// </summary>
        private Color Blur(int x, int y, int distance)
        {
            Color sum = Color.clear;
            for (int dy = -1; dy <= 1; dy++)
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    sum += At(x + dx * distance, y + dy * distance);
                }
            }
            return sum * (1f / 9f);
        }

        /// <summary>
        /// 0 inside a printed dot and 1 on the paper; darker tones get larger dots in each cell.
        /// </summary>
        private static float Halftone(int x, int y, float luma, int cell)
        {
            float dx = x % cell - cell * 0.5f + 0.5f, dy = y % cell - cell * 0.5f + 0.5f;
            return Mathf.Sqrt(dx * dx + dy * dy) / (cell * 0.707f) < Mathf.Sqrt(1f - Mathf.Clamp01(luma)) ? 0f : 1f;
        }
    }
}
