/*
 * Shows an in-game panel, toggled with F3, where the player picks one screen filter from grouped
 * buttons and tunes its intensity and parameters with custom sliders. The panel can also switch
 * between four themes, be scaled, and be dragged by its title bar. Each OnGUI call goes through
 * DrawPanel, which builds the styles once and rebuilds the theme textures when the configured
 * theme changes. It then recomputes the scale, handles the title-bar drag, and draws the filter
 * list on the left and the adjustments column on the right. All chosen values live in FilterConfig
 * entries: the UI reads them each frame and writes back only what the controls changed. Saves are
 * flushed when the panel closes, a drag ends, the theme changes or a reset runs. The textures are
 * built from the active palette, which must be set before them, and are destroyed before each
 * rebuild and when the component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PeakFilter
{
    /// <summary>
    /// Lives as a MonoBehaviour so Unity calls Awake, Update, OnGUI, OnDisable and OnDestroy on it;
    /// all drawing happens inside OnGUI.
    /// </summary>
    public class FilterUI : MonoBehaviour
    {
        /// <summary>
        /// When false, DrawPanel returns at once, so no styles, textures or input handling run
        /// while the panel is hidden.
        /// </summary>
        private bool showPanel;
        /// <summary>
        /// Only x and y are read after construction; they hold the panel's top-left corner in
        /// screen pixels. Drawing divides them by scale to get coordinates under the scaled GUI
        /// matrix.
        /// </summary>
        private Rect panelRect = new Rect(20, 20, PanelWidth, MaxPanelHeight);
        private bool isDragging;
        /// <summary>
        /// Offset in scaled GUI units from the panel's top-left corner to the mouse at the moment
        /// the drag started, so the panel keeps the same grab point while it moves.
        /// </summary>
        private Vector2 dragOffset;
        /// <summary>
        /// Uniform factor applied through GUI.matrix; all layout constants below are in unscaled
        /// units and get multiplied by this on screen.
        /// </summary>
        private float scale = 1f;
        private const float BaseScale = 1f;
        private const float ReferenceScreenHeight = 1080f;
        /// <summary>
        /// Screen size seen on the previous frame; zero until the first UpdateScale, which is why
        /// that call skips the proportional repositioning.
        /// </summary>
        private int lastScreenWidth;
        private int lastScreenHeight;
        /// <summary>
        /// Control id of the panel-scale slider, captured by DrawGradientSlider when it is called
        /// with one decimal. UpdateScale compares it with hotControl so the scale does not change
        /// under the cursor while that slider is held.
        /// </summary>
        private int scaleSliderControl;
        private Vector2 scrollPos;
        private const float PanelWidth = 860f;
        private const float MaxPanelHeight = 700f;
        private const float TitleHeight = 56f;
        private const float ContentPad = 20f;
        /// <summary>
        /// Width of the left column holding the filter buttons; the adjustments column starts 40
        /// units past it.
        /// </summary>
        private const float SelectionWidth = 466f;
        private const float ButtonGap = 8f;
        private const float RowGap = 6f;
        private const float GroupHeaderHeight = 26f;
        private const float GroupGap = 14f;
        private const float ButtonHeight = 32f;
        private const float SliderBlockHeight = 70f;
        /// <summary>
        /// Cap on buttons per row in a group; GetColumnCount keeps the count between 1 and this
        /// value.
        /// </summary>
        private const int MaxFilterColumns = 2;
        /// <summary>
        /// Theme the current textures were built for; starts at -1 and is set on the first
        /// InitTextures, which builds anyway because texInit is still false then.
        /// </summary>
        private PanelThemeMode activeTheme = (PanelThemeMode)(-1);

        /// <summary>
        /// A titled block in the filter list: label is a localization key and filters are drawn
        /// left to right, row by row, in array order.
        /// </summary>
        private class FilterGroup
        {
            public string label;
            public FilterType[] filters;
        }

        /// <summary>
        /// Binds one slider to a float config entry through delegates, together with the range the
        /// slider maps onto.
        /// </summary>
        internal class FilterParam
        {
            public string labelKey;
            public Func<float> getValue;
            public Action<float> setValue;
            public Action reset;
            public float min;
            public float max;

            /// <summary>
            /// Taking a factory instead of the entry itself means the entry property is read again
            /// on every get, set and reset, not once when the static table is built.
            /// </summary>
            public FilterParam(string labelKey, Func<BepInEx.Configuration.ConfigEntry<float>> entry, float min, float max)
            {
                this.labelKey = labelKey;
                getValue = () => entry().Value;
                setValue = (float value) => entry().Value = value;
                // DefaultValue is typed as object, so it is cast back to float before being
                // assigned.
                reset = () => entry().Value = (float)entry().DefaultValue;
                this.min = min;
                this.max = max;
            }
        }

        /// <summary>
        /// Group order sets the order in the scroll list, and in the Colorful theme the group index
        /// also picks the indicator accent colour, cycling every three groups.
        /// </summary>
        private static readonly FilterGroup[] Groups = new FilterGroup[]
        {
            new FilterGroup { label = "lineart", filters = new FilterType[]{FilterType.Sketch, FilterType.PencilSketch, FilterType.Storybook, FilterType.WatercolorToon } },
            new FilterGroup { label = "tooncomic", filters = new FilterType[]{FilterType.CelShade, FilterType.ToonRamp, FilterType.ComicFrame, FilterType.PaperComic, FilterType.WastelandComic } },
            new FilterGroup { label = "illustration", filters = new FilterType[]{ FilterType.PaperCutout, FilterType.PainterlyArt } },
            new FilterGroup { label = "cinematic", filters = new FilterType[]{ FilterType.Adventure, FilterType.Ember, FilterType.Cyberpunk } },
            new FilterGroup { label = "fxvision", filters = new FilterType[]{FilterType.Pixelate, FilterType.RetroCRT, FilterType.Horror, FilterType.ThermalVision } }
        };

        /// <summary>
        /// Maps each filter to its localization key. DrawPanel indexes it directly, so every filter
        /// placed in Groups needs an entry here or the lookup throws; DrawAdjustments falls back to
        /// "none" instead.
        /// </summary>
        private static readonly Dictionary<FilterType, string> FilterKeys = new Dictionary<FilterType, string>
        {
            { FilterType.None, "none" }, { FilterType.Sketch, "sketch" }, { FilterType.PencilSketch, "pencilsketch" },
            { FilterType.CelShade, "celshade" }, { FilterType.ToonRamp, "toonramp" }, { FilterType.Horror, "horror" },
            { FilterType.Pixelate, "pixelate" }, { FilterType.Adventure, "adventure" }, { FilterType.Cyberpunk, "cyberpunk" },
            { FilterType.Ember, "ember" }, { FilterType.RetroCRT, "retrocrt" }, { FilterType.ThermalVision, "thermalvision" },
            { FilterType.Storybook, "storybook" }, { FilterType.WatercolorToon, "watercolortoon" }, { FilterType.ComicFrame, "comicframe" },
            { FilterType.PaperCutout, "papercutout" }, { FilterType.PaperComic, "papercomic" }, { FilterType.WastelandComic, "wastelandcomic" },
            { FilterType.PainterlyArt, "painterlyart" }
        };

        /// <summary>
        /// Per-filter slider definitions: label key, config entry and the min and max that
        /// SliderValueFromMouse clamps to. A filter missing from this table shows an empty
        /// adjustments column, and the reset button only touches entries listed here.
        /// </summary>
        internal static readonly Dictionary<FilterType, FilterParam[]> FilterParams = new Dictionary<FilterType, FilterParam[]>
        {
            {
                FilterType.Sketch, new FilterParam[]
                {
                    Param("edgeStrength", () => FilterConfig.SketchEdgeStrength, 0f, 5f),
                    Param("lineWidth", () => FilterConfig.SketchLineWidth, 0.5f, 8f),
                    Param("paperTexture", () => FilterConfig.SketchPaperTexture, 0f, 1f)
                }
            },
            {
                FilterType.PencilSketch, new FilterParam[]
                {
                    Param("pencilDensity", () => FilterConfig.PencilDensity, 0.5f, 8f),
                    Param("pencilDarkness", () => FilterConfig.PencilDarkness, 0f, 3f),
                    Param("paperGrain", () => FilterConfig.PencilPaperGrain, 0f, 1f)
                }
            },
            {
                FilterType.CelShade, new FilterParam[]
                {
                    Param("outlineStrength", () => FilterConfig.CelOutlineStrength, 0f, 5f),
                    Param("colorSharpness", () => FilterConfig.CelColorSharpness, 2f, 20f),
                    Param("celTint", () => FilterConfig.CelTintAmount, 0f, 1f)
                }
            },
            {
                FilterType.ToonRamp, new FilterParam[]
                {
                    Param("rampSteps", () => FilterConfig.ToonRampSteps, 2f, 8f),
                    Param("shadowCutoff", () => FilterConfig.ToonShadowCutoff, 0.1f, 0.9f),
                    Param("inkStrength", () => FilterConfig.ToonInkStrength, 0f, 3f)
                }
            },
            {
                FilterType.Horror, new FilterParam[]
                {
                    Param("fearTint", () => FilterConfig.HorrorFearTint, 0f, 1f),
                    Param("darkness", () => FilterConfig.HorrorDarkness, 0f, 1f),
                    Param("grain", () => FilterConfig.HorrorGrain, 0f, 1f)
                }
            },
            {
                FilterType.Pixelate, new FilterParam[]
                {
                    Param("pixelSize", () => FilterConfig.PixelSize, 1f, 30f),
                    Param("pixelOutline", () => FilterConfig.PixelOutlineStrength, 0f, 3f),
                    Param("ditherAmount", () => FilterConfig.PixelDitherAmount, 0f, 1f)
                }
            },
            {
                FilterType.Adventure, new FilterParam[]
                {
                    Param("adventureVibrance", () => FilterConfig.AdventureVibrance, 0f, 1f),
                    Param("adventureSkyLift", () => FilterConfig.AdventureSkyLift, 0f, 1f),
                    Param("adventureClarity", () => FilterConfig.AdventureClarity, 0f, 1f)
                }
            },
            {
                FilterType.Cyberpunk, new FilterParam[]
                {
                    Param("neonColor", () => FilterConfig.CyberpunkNeon, 0f, 1f),
                    Param("colorSplit", () => FilterConfig.CyberpunkSplit, 0f, 1f),
                    Param("glitchPulse", () => FilterConfig.CyberpunkGlitch, 0f, 1f)
                }
            },
            {
                FilterType.Ember, new FilterParam[]
                {
                    Param("emberHeat", () => FilterConfig.EmberHeat, 0f, 1f),
                    Param("emberContrast", () => FilterConfig.EmberContrast, 0f, 1f),
                    Param("emberVignette", () => FilterConfig.EmberVignette, 0f, 1f)
                }
            },
            {
                FilterType.RetroCRT, new FilterParam[]
                {
                    Param("crtScanlines", () => FilterConfig.RetroCRTScanlines, 0f, 1f),
                    Param("crtBleed", () => FilterConfig.RetroCRTColorBleed, 0f, 1f),
                    Param("crtCurve", () => FilterConfig.RetroCRTCurve, 0f, 1f)
                }
            },
            {
                FilterType.ThermalVision, new FilterParam[]
                {
                    Param("thermalHeat", () => FilterConfig.ThermalHeat, 0f, 1f),
                    Param("thermalEdges", () => FilterConfig.ThermalEdge, 0f, 1f),
                    Param("thermalNoise", () => FilterConfig.ThermalNoise, 0f, 1f)
                }
            },
            {
                FilterType.Storybook, new FilterParam[]
                {
                    Param("storyPaper", () => FilterConfig.StorybookPaper, 0f, 1f),
                    Param("storyInk", () => FilterConfig.StorybookInk, 0f, 1f),
                    Param("storyWarmth", () => FilterConfig.StorybookWarmth, 0f, 1f)
                }
            },
            {
                FilterType.WatercolorToon, new FilterParam[]
                {
                    Param("waterWash", () => FilterConfig.WatercolorToonWash, 0f, 1f),
                    Param("waterBleed", () => FilterConfig.WatercolorToonBleed, 0f, 1f),
                    Param("waterPaper", () => FilterConfig.WatercolorToonPaper, 0f, 1f)
                }
            },
            {
                FilterType.ComicFrame, new FilterParam[]
                {
                    Param("comicInk", () => FilterConfig.ComicFrameInk, 0f, 1f),
                    Param("comicHalftone", () => FilterConfig.ComicFrameHalftone, 0f, 1f),
                    Param("comicPanels", () => FilterConfig.ComicFramePanels, 0f, 1f)
                }
            },
            {
                FilterType.PaperCutout, new FilterParam[]
                {
                    Param("cutoutLayers", () => FilterConfig.PaperCutoutLayers, 0f, 1f),
                    Param("cutoutShadow", () => FilterConfig.PaperCutoutShadow, 0f, 1f),
                    Param("cutoutTexture", () => FilterConfig.PaperCutoutTexture, 0f, 1f)
                }
            },
            {
                FilterType.PaperComic, new FilterParam[]
                {
                    Param("paperComicPaper", () => FilterConfig.PaperComicPaper, 0f, 1f),
                    Param("paperComicInk", () => FilterConfig.PaperComicInk, 0f, 1f),
                    Param("paperComicTone", () => FilterConfig.PaperComicTone, 0f, 1f)
                }
            },
            {
                FilterType.WastelandComic, new FilterParam[]
                {
                    Param("wastelandInk", () => FilterConfig.WastelandComicInk, 0f, 1f),
                    Param("wastelandContrast", () => FilterConfig.WastelandComicContrast, 0f, 1f),
                    Param("wastelandGrunge", () => FilterConfig.WastelandComicGrunge, 0f, 1f)
                }
            },
            {
                FilterType.PainterlyArt, new FilterParam[]
                {
                    Param("artBrush", () => FilterConfig.PainterlyArtBrush, 0f, 1f),
                    Param("artPalette", () => FilterConfig.PainterlyArtPalette, 0f, 1f),
                    Param("artCanvas", () => FilterConfig.PainterlyArtCanvas, 0f, 1f)
                }
            }
        };

        /// <summary>
        /// Shorthand that keeps the table above compact; it only forwards to the FilterParam
        /// constructor.
        /// </summary>
        private static FilterParam Param(string labelKey, Func<BepInEx.Configuration.ConfigEntry<float>> entry, float min, float max)
        {
            return new FilterParam(labelKey, entry, min, max);
        }

        private GUIStyle titleStyle, versionStyle;
        private GUIStyle sectionStyle, currentFilterStyle, groupLabelStyle;
        private GUIStyle btnStyle, selectedBtnStyle, iconBtnStyle;
        private GUIStyle labelStyle, valueStyle, settingsLabelStyle;
        /// <summary>
        /// Set on the first InitStyles so later frames reuse the same GUIStyle objects;
        /// ApplyThemeToStyles recolours those objects in place rather than creating new ones.
        /// </summary>
        private bool stylesInit;

        /// <summary>
        /// Colours for one theme. Fields ending in A, B and C are gradient stops; themes that do
        /// not override them copy the A value into B and C, so their gradients come out flat.
        /// </summary>
        private struct ThemePalette
        {
            public Color panelBg;
            public Color titleBg;
            public Color text;
            public Color textDim;
            public Color accentA;
            public Color accentB;
            public Color accentC;
            public Color buttonA;
            public Color buttonB;
            public Color selectedA;
            public Color selectedB;
            public Color buttonHover;
            public Color selectedBorder;
            public Color border;
            public Color panelOutline;
            public Color separator;
            public Color sliderTrack;
            public Color thumb;
            public Color titleButtonBg;
            public Color titleButtonIcon;
            public Color selectedText;
        }

        /// <summary>
        /// Read by MakeThumbTex, MakeSliderGradTex, MakeThemeIcon and the drawing helpers, so
        /// InitTextures assigns it before building any texture.
        /// </summary>
        private ThemePalette activePalette;
        /// <summary>
        /// Builds every style once. It reads GUI.skin, so it is called from DrawPanel during OnGUI,
        /// and it must run before InitTextures because ApplyThemeToStyles writes into these styles.
        /// </summary>
        private void InitStyles()
        {
            if (stylesInit)
            {
                return;
            }

            stylesInit = true;
            // The white text colours set here are placeholders that ApplyThemeToStyles replaces
            // with palette colours.
            titleStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 20,
                fontStyle = FontStyle.Bold,
                wordWrap = false,
                alignment = TextAnchor.MiddleLeft,
                normal = { textColor = Color.white }
            };
            versionStyle = new GUIStyle(titleStyle)
            {
                fontSize = 10,
                fontStyle = FontStyle.Normal,
                wordWrap = false,
                clipping = TextClipping.Clip
            };
            sectionStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 16,
                fontStyle = FontStyle.Bold,
                alignment = TextAnchor.MiddleLeft,
                normal = { textColor = Color.white }
            };
            currentFilterStyle = new GUIStyle(sectionStyle)
            {
                fontSize = 20,
                wordWrap = false,
                clipping = TextClipping.Clip
            };
            groupLabelStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 14,
                fontStyle = FontStyle.Normal,
                alignment = TextAnchor.MiddleLeft,
                wordWrap = false,
                clipping = TextClipping.Clip,
                normal = { textColor = Color.white }
            };
            // Backgrounds are null because the button helpers draw their own textures and borders;
            // this style only controls the text.
            btnStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 15,
                fontStyle = FontStyle.Bold,
                alignment = TextAnchor.MiddleCenter,
                wordWrap = false,
                clipping = TextClipping.Clip,
                normal = { textColor = Color.white, background = null },
                hover = { textColor = Color.white, background = null },
                active = { textColor = Color.white, background = null }
            };
            selectedBtnStyle = new GUIStyle(btnStyle)
            {
                normal = { textColor = Color.white, background = null },
                hover = { textColor = Color.white, background = null },
                active = { textColor = Color.white, background = null }
            };
            // Draws nothing itself: DrawIconButton paints the icon separately and uses this style
            // only for the clickable area.
            iconBtnStyle = new GUIStyle(GUIStyle.none)
            {
                alignment = TextAnchor.MiddleCenter,
                imagePosition = ImagePosition.ImageOnly,
                normal = { background = null },
                hover = { background = null },
                active = { background = null }
            };
            labelStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 15,
                alignment = TextAnchor.MiddleLeft,
                wordWrap = false,
                clipping = TextClipping.Clip,
                normal = { textColor = Color.white }
            };
            valueStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 15,
                alignment = TextAnchor.MiddleRight,
                normal = { textColor = Color.white }
            };
            settingsLabelStyle = new GUIStyle(labelStyle)
            {
                fontSize = 13
            };
        }

        /// <summary>
        /// Fills a texture with one colour pixel by pixel. Callers pass 1x1, and GUI.DrawTexture
        /// stretches it over any rectangle.
        /// </summary>
        private Texture2D MakeTex(int w, int h, Color c)
        {
            Texture2D tex = new Texture2D(w, h);
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    tex.SetPixel(x, y, c);
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Horizontal gradient: column x gets t = x / (w - 1), so with w = 128 column 0 is the from
        /// colour and column 127 the to colour. Max(w - 1, 1) avoids dividing by zero when w is 1.
        /// </summary>
        private Texture2D MakeGradTex(int w, int h, Color from, Color to)
        {
            Texture2D tex = new Texture2D(w, h);
            for (int x = 0; x < w; x++)
            {
                float t = x / (float)Mathf.Max(w - 1, 1);
                Color c = Color.Lerp(from, to, t);
                for (int y = 0; y < h; y++)
                    tex.SetPixel(x, y, c);
            }

            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Draws the round slider thumb: pixels well inside the circle get the thumb colour and
        /// blend into the border colour over about one pixel. SmoothStep ramps t from 0 at distance
        /// 27.3 to 1 at 28.3 from the centre.
        /// </summary>
        private Texture2D MakeThumbTex()
        {
            Texture2D tex = new Texture2D(64, 64, TextureFormat.RGBA32, false) { hideFlags = HideFlags.HideAndDontSave, wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
            Color border = activePalette.border;
            // Forces the ring opaque, since the dark and transparent palettes give border an alpha
            // below 1.
            border.a = 1f;
            for (int y = 0; y < 64; y++)
                for (int x = 0; x < 64; x++)
                {
                    // Centre 31.5 is the midpoint of pixels 0 to 63, which keeps the disc
                    // symmetric.
                    float dist = Vector2.Distance(new Vector2(x, y), new Vector2(31.5f, 31.5f));
                    float t = Mathf.SmoothStep(0f, 1f, dist - 27.3f);
                    Color c = Color.Lerp(activePalette.thumb, border, t);
                    // Anti-aliased edge: alpha is 1 up to distance 30 and fades to 0 at 31; a
                    // pixel at distance 30.5 keeps half its alpha.
                    c.a *= Mathf.Clamp01(31f - dist);
                    tex.SetPixel(x, y, c);
                }
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Three-stop gradient for the filled part of a slider: the first 55% of the width runs
        /// accentA to accentB, the rest accentB to accentC. With w = 256, column 140 gives t ≈
        /// 0.549 and is still just inside the first segment.
        /// </summary>
        private Texture2D MakeSliderGradTex(int w, int h)
        {
            Texture2D tex = new Texture2D(w, h);
            for (int x = 0; x < w; x++)
            {
                float t = x / (float)Mathf.Max(w - 1, 1);
                Color c = t < 0.55f ? Color.Lerp(activePalette.accentA, activePalette.accentB, t / 0.55f) : Color.Lerp(activePalette.accentB, activePalette.accentC, (t - 0.55f) / 0.45f);
                for (int y = 0; y < h; y++)
                    tex.SetPixel(x, y, c);
            }

            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Called every frame; it returns early unless nothing is built yet or the configured theme
        /// differs from the built one, which also catches a theme changed outside this panel.
        /// </summary>
        private void InitTextures()
        {
            PanelThemeMode theme = FilterConfig.UIPanelTheme.Value;
            if (texInit && theme == activeTheme)
            {
                return;
            }

            // Old textures are destroyed first so a theme switch does not leave the previous set
            // alive.
            DestroyThemeTextures();
            texInit = true;
            activeTheme = theme;
            // The order matters: the palette must be set, and styles recoloured, before the
            // texture builders below read activePalette.
            activePalette = GetPalette(theme);
            ApplyThemeToStyles(activePalette);
            panelBgTex = MakeTex(1, 1, activePalette.panelBg);
            titleBgTex = MakeTex(1, 1, activePalette.titleBg);
            gradSliderBg = MakeSliderGradTex(256, 1);
            sliderTrackTex = MakeTex(1, 1, activePalette.sliderTrack);
            buttonGradTex = MakeGradTex(128, 1, activePalette.buttonA, activePalette.buttonB);
            buttonSelectedTex = MakeGradTex(128, 1, activePalette.selectedA, activePalette.selectedB);
            buttonHoverTex = MakeTex(1, 1, activePalette.buttonHover);
            resetIconTex = MakeActionIcon(false, activePalette.text);
            closeIconTex = MakeActionIcon(true, activePalette.titleButtonIcon);
            themeIconTex = MakeThemeIcon();
            thumbTex = MakeThumbTex();
            whiteTex = MakeTex(1, 1, Color.white);
        }

        /// <summary>
        /// Builds a light base for White and Colorful and a dark base for the other themes.
        /// Transparent lowers the alpha of the dark fills, then Colorful and Transparent override
        /// selected fields.
        /// </summary>
        private ThemePalette GetPalette(PanelThemeMode theme)
        {
            bool light = theme == PanelThemeMode.White || theme == PanelThemeMode.Colorful;
            bool colorful = theme == PanelThemeMode.Colorful;
            bool transparent = theme == PanelThemeMode.Transparent;
            ThemePalette palette = new ThemePalette
            {
                panelBg = light ? new Color(0.965f, 0.965f, 0.97f) : new Color(0.075f, 0.075f, 0.08f, transparent ? 0.64f : 1f),
                titleBg = light ? Color.white : new Color(0.11f, 0.11f, 0.12f, transparent ? 0.86f : 1f),
                text = light ? new Color(0.12f, 0.13f, 0.15f) : new Color(0.96f, 0.96f, 0.97f),
                textDim = light ? new Color(0.36f, 0.37f, 0.4f) : new Color(0.77f, 0.78f, 0.8f),
                accentA = light ? new Color(0.24f, 0.26f, 0.3f) : new Color(0.8f, 0.81f, 0.84f),
                buttonA = light ? Color.white : new Color(0.16f, 0.16f, 0.18f, transparent ? 0.8f : 1f),
                selectedA = light ? new Color(0.16f, 0.17f, 0.2f) : new Color(0.89f, 0.9f, 0.92f),
                buttonHover = light ? new Color(0f, 0f, 0f, 0.055f) : new Color(1f, 1f, 1f, 0.09f),
                selectedBorder = light ? new Color(0.16f, 0.17f, 0.2f) : Color.white,
                border = light ? new Color(0.78f, 0.79f, 0.81f) : new Color(0.4f, 0.41f, 0.44f, transparent ? 0.9f : 0.8f),
                panelOutline = light ? new Color(0.42f, 0.44f, 0.47f) : new Color(0.58f, 0.6f, 0.64f),
                separator = light ? new Color(0.84f, 0.85f, 0.87f) : new Color(0.3f, 0.31f, 0.34f),
                sliderTrack = light ? new Color(0.84f, 0.85f, 0.87f) : new Color(0.26f, 0.27f, 0.3f, transparent ? 0.9f : 1f),
                thumb = light ? Color.white : new Color(0.98f, 0.98f, 1f),
                titleButtonBg = light ? new Color(0.94f, 0.94f, 0.96f) : new Color(0.2f, 0.2f, 0.23f, transparent ? 0.9f : 1f),
                titleButtonIcon = light ? new Color(0.27f, 0.28f, 0.31f) : new Color(0.94f, 0.95f, 0.97f),
                selectedText = light ? Color.white : new Color(0.1f, 0.11f, 0.13f)
            };
            // Second gradient stops default to the first, so button, selection and accent
            // gradients are flat unless a theme branch below replaces them.
            palette.buttonB = palette.buttonA;
            palette.selectedB = palette.selectedA;
            palette.accentB = palette.accentC = palette.accentA;
            // Colorful keeps the light base and adds three distinct accents, giving a real
            // three-colour slider gradient and per-group indicator colours.
            if (colorful)
            {
                palette.panelBg = new Color(0.95f, 0.97f, 0.98f);
                palette.accentA = new Color(0.02f, 0.57f, 0.48f);
                palette.accentB = new Color(0.16f, 0.47f, 0.84f);
                palette.accentC = new Color(0.88f, 0.39f, 0.28f);
                palette.selectedA = new Color(0.015f, 0.37f, 0.34f);
                palette.selectedB = new Color(0.1f, 0.32f, 0.53f);
                palette.selectedBorder = palette.accentA;
                palette.border = new Color(0.73f, 0.81f, 0.83f);
                palette.panelOutline = new Color(0.08f, 0.49f, 0.52f);
                palette.sliderTrack = new Color(0.82f, 0.88f, 0.9f);
            }
            else if (transparent)
            {
                palette.selectedA = palette.selectedB = new Color(0.18f, 0.29f, 0.34f, 0.96f);
                palette.selectedText = Color.white;
                palette.accentA = palette.accentB = palette.accentC = new Color(0.7f, 0.87f, 0.93f);
                palette.selectedBorder = palette.accentA;
                palette.separator = new Color(0.72f, 0.78f, 0.83f, 0.4f);
                palette.panelOutline = new Color(0.7f, 0.87f, 0.93f);
                palette.textDim = new Color(0.94f, 0.95f, 0.97f);
            }

            return palette;
        }

        /// <summary>
        /// Only text colours change between themes; fonts and alignment stay as InitStyles set
        /// them. This dereferences the styles, so InitStyles must have run.
        /// </summary>
        private void ApplyThemeToStyles(ThemePalette palette)
        {
            titleStyle.normal.textColor = palette.text;
            versionStyle.normal.textColor = palette.textDim;
            sectionStyle.normal.textColor = palette.text;
            groupLabelStyle.normal.textColor = palette.textDim;
            btnStyle.normal.textColor = palette.text;
            btnStyle.hover.textColor = palette.text;
            btnStyle.active.textColor = palette.text;
            selectedBtnStyle.normal.textColor = palette.selectedText;
            selectedBtnStyle.hover.textColor = palette.selectedText;
            selectedBtnStyle.active.textColor = palette.selectedText;
            settingsLabelStyle.normal.textColor = palette.textDim;
            currentFilterStyle.normal.textColor = palette.text;
            labelStyle.normal.textColor = palette.text;
            valueStyle.normal.textColor = palette.text;
        }

        /// <summary>
        /// Draws a 36x36 icon. With close true, the pixels where |dx| and |dy| differ by less than
        /// 1.8 inside a 20-pixel box form two crossing diagonals. Otherwise it draws a ring between
        /// radius 10 and 13 with a gap for angles 2.1 to 3.0 radians, plus a small triangle beside
        /// that gap as the arrowhead of the reset icon.
        /// </summary>
        private Texture2D MakeActionIcon(bool close, Color color)
        {
            Texture2D tex = new Texture2D(36, 36, TextureFormat.RGBA32, false) { hideFlags = HideFlags.HideAndDontSave };
            for (int y = 0; y < 36; y++)
                for (int x = 0; x < 36; x++)
                {
                    float dx = x - 17.5f, dy = y - 17.5f;
                    float d = Mathf.Sqrt(dx * dx + dy * dy);
                    float a = Mathf.Atan2(dy, dx);
                    bool hit = close ? Mathf.Abs(Mathf.Abs(dx) - Mathf.Abs(dy)) < 1.8f && Mathf.Abs(dx) < 10f && Mathf.Abs(dy) < 10f : (d > 10f && d < 13f && (a < 2.1f || a > 3f)) || (x >= 4 && x <= 12 && y >= 23 && y <= 31 && x + y <= 36);
                    tex.SetPixel(x, y, hit ? color : Color.clear);
                }
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Draws a 48x48 theme icon: a disc of radius about 20 with a circular bite of radius 8 cut
        /// out near one corner, and three spots of radius about 4.5 in accentA, accentB and
        /// accentC. The sheet value supplies the alpha, so outside the disc and inside the bite the
        /// texture is transparent.
        /// </summary>
        private Texture2D MakeThemeIcon()
        {
            Texture2D tex = new Texture2D(48, 48, TextureFormat.RGBA32, false) { hideFlags = HideFlags.HideAndDontSave, wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
            Color[] colors = new Color[] { activePalette.accentA, activePalette.accentB, activePalette.accentC };
            for (int y = 0; y < 48; y++)
                for (int x = 0; x < 48; x++)
                {
                    Vector2 p = new Vector2(x, y);
                    float sheet = Mathf.Clamp01(20f - Vector2.Distance(p, new Vector2(23.5f, 23.5f)));
                    sheet *= Mathf.Clamp01(Vector2.Distance(p, new Vector2(34f, 12f)) - 8f);
                    Color c = activePalette.titleButtonIcon;
                    for (int i = 0; i < 3; i++)
                    {
                        Vector2 center = i == 0 ? new Vector2(13f, 23f) : i == 1 ? new Vector2(21f, 34f) : new Vector2(33f, 29f);
                        c = Color.Lerp(c, colors[i], Mathf.Clamp01(4.5f - Vector2.Distance(p, center)));
                    }
                    c.a *= sheet;
                    tex.SetPixel(x, y, c);
                }
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Localization is initialised here, before any OnGUI call asks it for strings, and the
        /// saved panel position is restored in screen pixels.
        /// </summary>
        private void Awake()
        {
            Localization.Initialize();
            panelRect.x = FilterConfig.UIPanelX.Value;
            panelRect.y = FilterConfig.UIPanelY.Value;
        }

        private void Update()
        {
            // F3 toggles the panel, while Escape below can only close it.
            if (Input.GetKeyDown(KeyCode.F3))
            {
                if (showPanel)
                {
                    ClosePanel();
                }
                else
                {
                    showPanel = true;
                    // Unlocks the cursor while the panel is open; ClosePanel undoes this with
                    // SetUnlock(false).
                    CursorPatch.SetUnlock(true);
                }
            }

            if (showPanel && Input.GetKeyDown(KeyCode.Escape))
            {
                ClosePanel();
            }
        }

        /// <summary>
        /// Every way of hiding the panel ends here, so drag state and the cursor unlock never
        /// outlive it. Clearing hotControl releases any slider or drag that still held the mouse,
        /// and the position is stored and a forced save flushed.
        /// </summary>
        private void ClosePanel()
        {
            showPanel = false;
            isDragging = false;
            GUIUtility.hotControl = 0;
            CursorPatch.SetUnlock(false);
            FilterConfig.SavePanelPosition(panelRect.x, panelRect.y);
            FilterConfig.FlushPendingSave(true);
        }

        /// <summary>
        /// On a resolution change the panel position is scaled in proportion: going from 1920 to
        /// 1280 wide moves x = 600 to 400. The first call has no previous size and skips this step.
        /// </summary>
        private void UpdateScale(int width, int height)
        {
            bool screenChanged = width != lastScreenWidth || height != lastScreenHeight;
            if (screenChanged && lastScreenWidth > 0 && lastScreenHeight > 0)
            {
                panelRect.x *= width / (float)lastScreenWidth;
                panelRect.y *= height / (float)lastScreenHeight;
            }
            lastScreenWidth = width;
            lastScreenHeight = height;

            // Base scale follows screen height relative to 1080 but never drops below 0.85; at
            // 720p, 720 / 1080 ≈ 0.67 is raised to 0.85.
            float targetScale = Mathf.Max(0.85f, BaseScale * height / ReferenceScreenHeight);
            // While the panel-scale slider is held and the screen size has not changed, the old
            // scale is kept, so the slider does not move under the cursor mid-drag. The new value
            // takes effect once it is released.
            if (!screenChanged && scaleSliderControl != 0 && GUIUtility.hotControl == scaleSliderControl)
            {
                return;
            }

            // The user multiplier is capped so the panel fits with a 24-pixel margin. At 1280x720
            // with multiplier 1.0 this is min(0.85, 1256 / 860 ≈ 1.46, 696 / 700 ≈ 0.99) = 0.85,
            // and the 0.01 floor keeps scale positive on tiny screens.
            scale = Mathf.Max(0.01f, Mathf.Min(targetScale * FilterConfig.UIPanelScale.Value, (width - 24f) / PanelWidth, (height - 24f) / MaxPanelHeight));
        }

        private void OnGUI()
        {
            DrawPanel(Screen.width, Screen.height);
        }

        /// <summary>
        /// Runs once per IMGUI event, not once per frame, so every layout and input step below
        /// repeats for each event. Styles, textures and scale are prepared before any drawing.
        /// </summary>
        private void DrawPanel(int width, int height)
        {
            if (!showPanel)
            {
                return;
            }

            InitStyles();
            InitTextures();
            UpdateScale(width, height);

            Matrix4x4 prevMatrix = GUI.matrix;
            // From here on, all rects are in unscaled units; the matrix must be restored on every
            // return path, or the rest of OnGUI would draw scaled.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * scale);
            // The height shrinks to fit the screen: at 720 pixels and scale 0.85, 720 / 0.85 - 8 ≈
            // 839, so the full 700 is kept.
            float panelHeight = Mathf.Min(MaxPanelHeight, height / scale - 8f);
            // Clamps the stored screen position so the whole scaled panel stays on screen; when
            // the panel is larger than the screen, Max(0, …) pins it to the top-left corner.
            panelRect.x = Mathf.Clamp(panelRect.x, 0f, Mathf.Max(0f, width - PanelWidth * scale));
            panelRect.y = Mathf.Clamp(panelRect.y, 0f, Mathf.Max(0f, height - panelHeight * scale));
            float x = panelRect.x / scale;
            float y = panelRect.y / scale;
            Rect panelBounds = new Rect(x, y, PanelWidth, panelHeight);
            Rect closeRect = new Rect(x + PanelWidth - 56f, y + 10f, 36f, 36f);
            Rect themeRect = new Rect(x + PanelWidth - 100f, y + 10f, 36f, 36f);
            Rect panelScaleRect = new Rect(x + 300f, y + 10f, 266f, 36f);
            // A left click outside the panel closes it. The event is consumed so the click does
            // not also reach other GUI code, and the matrix is restored before the early return.
            if (Event.current.type == EventType.MouseDown && Event.current.button == 0 && !panelBounds.Contains(Event.current.mousePosition))
            {
                ClosePanel();
                Event.current.Use();
                GUI.matrix = prevMatrix;
                return;
            }

            Rect dragRect = new Rect(x, y, PanelWidth, TitleHeight);
            // A fixed hint keeps this drag control's id stable across the layout, repaint and
            // mouse events of the same frame.
            int dragControl = GUIUtility.GetControlID("PeakFilterPanelDrag".GetHashCode(), FocusType.Passive, dragRect);
            Event current = Event.current;
            switch (current.GetTypeForControl(dragControl))
            {
                case EventType.MouseDown:
                    // A drag starts only from the title bar, outside the close, theme and scale
                    // controls, and only when no other control already holds the mouse.
                    if (current.button == 0 && GUIUtility.hotControl == 0 && dragRect.Contains(current.mousePosition) && !closeRect.Contains(current.mousePosition) && !themeRect.Contains(current.mousePosition) && !panelScaleRect.Contains(current.mousePosition))
                    {
                        GUIUtility.hotControl = dragControl;
                        isDragging = true;
                        dragOffset = current.mousePosition - new Vector2(x, y);
                        current.Use();
                    }
                    break;

                case EventType.MouseDrag:
                    if (isDragging && GUIUtility.hotControl == dragControl)
                    {
                        // The mouse position is in scaled GUI units, so subtracting the grab
                        // offset and multiplying by scale gives screen pixels. At scale 0.85 with
                        // the mouse at 500 and an offset of 100, the result is 340.
                        Vector2 screenPosition = (current.mousePosition - dragOffset) * scale;
                        panelRect.x = Mathf.Clamp(screenPosition.x, 0f, Mathf.Max(0f, width - PanelWidth * scale));
                        panelRect.y = Mathf.Clamp(screenPosition.y, 0f, Mathf.Max(0f, height - panelHeight * scale));
                        current.Use();
                    }
                    break;

                case EventType.MouseUp:
                // Ignore is handled like MouseUp, so a release the panel never sees still ends the
                // drag and saves; only a real MouseUp is consumed.
                case EventType.Ignore:
                    if (isDragging && GUIUtility.hotControl == dragControl)
                    {
                        GUIUtility.hotControl = 0;
                        isDragging = false;
                        FilterConfig.SavePanelPosition(panelRect.x, panelRect.y);
                        FilterConfig.FlushPendingSave(true);
                        if (current.type == EventType.MouseUp)
                        {
                            current.Use();
                        }
                    }
                    break;
            }

            // Recomputed after the drag switch so this event draws and hit-tests at the panel's
            // new position.
            x = panelRect.x / scale;
            y = panelRect.y / scale;
            closeRect = new Rect(x + PanelWidth - 56f, y + 10f, 36f, 36f);
            themeRect = new Rect(x + PanelWidth - 100f, y + 10f, 36f, 36f);
            panelScaleRect = new Rect(x + 300f, y + 10f, 266f, 36f);

            GUI.DrawTexture(new Rect(x, y, PanelWidth, panelHeight), panelBgTex);
            GUI.DrawTexture(new Rect(x, y, PanelWidth, TitleHeight), titleBgTex);
            // Only the Colorful theme gets a thin strip of the slider gradient along the top edge.
            if (activeTheme == PanelThemeMode.Colorful)
                GUI.DrawTexture(new Rect(x + 1f, y + 1f, PanelWidth - 2f, 3f), gradSliderBg);

            GUIContent title = new GUIContent(Localization.Get("title"));
            Vector2 titleSize = titleStyle.CalcSize(title);
            Rect titleRect = new Rect(x + ContentPad, y + 8f, titleSize.x, 40f);
            GUI.Label(titleRect, title, titleStyle);
            GUIContent version = new GUIContent("v" + Plugin.PluginVersion);
            Vector2 versionSize = versionStyle.CalcSize(version);
            // Centres the smaller version text vertically against the measured title height.
            float versionY = titleRect.y + (titleSize.y - versionSize.y) * 0.5f;
            GUI.Label(new Rect(titleRect.xMax + 10f, versionY, Mathf.Max(64f, versionSize.x + 12f), titleRect.height), version, versionStyle);
            DrawPanelScale(panelScaleRect.x, panelScaleRect.y, panelScaleRect.width);
            // The theme's display name comes from the localization key "theme" followed by the
            // enum member name.
            string themeName = Localization.Get("panelTheme") + ": " + Localization.Get("theme" + activeTheme.ToString());
            if (DrawIconButton(themeRect, themeIconTex, themeName))
            {
                // Cycles through the four enum values and wraps to 0 after the fourth. Textures
                // are rebuilt at once so the rest of this event draws in the new theme, and the
                // choice is saved.
                FilterConfig.UIPanelTheme.Value = (PanelThemeMode)(((int)activeTheme + 1) % 4);
                InitTextures();
                FilterConfig.FlushPendingSave(true);
            }
            DrawSeparator(x, y + TitleHeight - 1f, PanelWidth);
            if (DrawIconButton(closeRect, closeIconTex, Localization.Get("close")))
            {
                ClosePanel();
            }

            float bodyTop = y + TitleHeight + ContentPad;
            GUI.Label(new Rect(x + ContentPad, bodyTop, 292f, ButtonHeight), Localization.Get("filterSelection"), sectionStyle);
            Rect noneButtonRect = new Rect(x + ContentPad + SelectionWidth - 168f, bodyTop, 150f, ButtonHeight);
            // Choosing None only clears the active filter, while the filter buttons below also set
            // ModEnabled to true.
            if (DrawFilterButton(noneButtonRect, Localization.Get("none"), FilterConfig.ActiveFilter.Value == FilterType.None))
            {
                FilterConfig.ActiveFilter.Value = FilterType.None;
            }
            // Height of the left column below the title bar and the 40-unit bottom margin. It sets
            // the divider length, and the scroll view gets this height minus the 38-unit header
            // row.
            float listBottom = panelHeight - TitleHeight - 40f;
            DrawSolidRect(new Rect(x + SelectionWidth + ContentPad + 10f, bodyTop, 1f, listBottom), activePalette.separator);
            // The content is 448 wide, 18 units narrower than the view. Its height comes from
            // GetContentHeight, which must match the loop below, or the last group is cut off or
            // blank space is left at the end.
            scrollPos = GUI.BeginScrollView(new Rect(x + ContentPad, bodyTop + 38f, SelectionWidth, listBottom - 38f), scrollPos, new Rect(0, 0, 448, GetContentHeight()));
            float cursorY = 0f;
            float gridX = 0f;
            float gridW = 448f;
            FilterType active = FilterConfig.ActiveFilter.Value;
            // Coordinates inside the scroll view start at the content's own origin, so gridX and
            // cursorY begin at zero.
            for (int groupIndex = 0; groupIndex < Groups.Length; groupIndex++)
            {
                FilterGroup group = Groups[groupIndex];
                string groupName = Localization.Get(group.label);
                Color indicatorColor = activePalette.textDim;
                if (activeTheme == PanelThemeMode.Colorful)
                {
                    // In the Colorful theme, group indices 0, 3, … use accentA, 1, 4, … accentB
                    // and 2, … accentC; the other themes use the dim text colour.
                    indicatorColor = groupIndex % 3 == 0 ? activePalette.accentA : groupIndex % 3 == 1 ? activePalette.accentB : activePalette.accentC;
                }
                DrawSolidRect(new Rect(gridX, cursorY + GroupHeaderHeight / 2f - 5f, 3f, 10f), indicatorColor);
                GUI.Label(new Rect(gridX + 10f, cursorY, gridW - 10f, GroupHeaderHeight), groupName, groupLabelStyle);
                // The header rule starts past the group title's measured width plus padding, and
                // is skipped when the title leaves less than 12 units of room.
                float separatorX = gridX + ContentPad + groupLabelStyle.CalcSize(new GUIContent(groupName)).x;
                if (separatorX < gridX + gridW - 12f)
                {
                    DrawSeparator(separatorX, cursorY + GroupHeaderHeight / 2f, gridX + gridW - separatorX);
                }

                cursorY += GroupHeaderHeight;
                int columnCount = GetColumnCount(group.filters.Length);
                // Splits the row between the columns: two columns give (448 - 8) / 2 = 220 units
                // per button.
                float itemW = (gridW - ButtonGap * (columnCount - 1)) / columnCount;
                for (int i = 0; i < group.filters.Length; i++)
                {
                    FilterType f = group.filters[i];
                    bool isActive = active == f;
                    int itemColumn = i % columnCount;
                    int itemRow = i / columnCount;
                    float itemX = gridX + itemColumn * (itemW + ButtonGap);
                    // The row step of 38 equals ButtonHeight plus RowGap, which keeps it in line
                    // with GetGroupHeight only while those constants stay 32 and 6.
                    float itemY = cursorY + itemRow * 38f;
                    if (DrawFilterButton(new Rect(itemX, itemY, itemW, ButtonHeight), Localization.Get(FilterKeys[f]), isActive))
                    {
                        FilterConfig.ActiveFilter.Value = f;
                        FilterConfig.ModEnabled.Value = true;
                    }
                }
                // Advances by the same amount GetContentHeight adds per group, so the two stay in
                // sync.
                cursorY += GetGroupHeight(group) + GroupGap;
            }
            GUI.EndScrollView();
            // The right column starts 40 units past the list. Its width is 860 - (466 + 40) - 20 =
            // 334.
            float adjustmentsX = x + SelectionWidth + 40f;
            float adjustmentsW = PanelWidth - (adjustmentsX - x) - ContentPad;
            DrawAdjustments(adjustmentsX, bodyTop, adjustmentsW);
            // The outline is at least 2 units thick. Below scale 0.5, 1 / scale exceeds 2, so the
            // border still covers about one screen pixel.
            DrawBorder(x, y, PanelWidth, panelHeight, activePalette.panelOutline, Mathf.Max(2f, 1f / scale));
            // The tooltip is drawn by hand, after everything else so it sits on top. It is placed
            // right-aligned just under the title bar and shown only while the mouse is over the
            // theme or close icon.
            string tooltip = themeRect.Contains(Event.current.mousePosition) ? themeName : closeRect.Contains(Event.current.mousePosition) ? Localization.Get("close") : null;
            if (!string.IsNullOrEmpty(tooltip))
            {
                GUIContent content = new GUIContent(tooltip);
                // The width fits the text plus 20 units of padding but never exceeds the panel
                // width minus 40.
                float tooltipW = Mathf.Min(PanelWidth - 40f, labelStyle.CalcSize(content).x + 20f);
                Rect tooltipRect = new Rect(x + PanelWidth - ContentPad - tooltipW, y + TitleHeight + 3f, tooltipW, 28f);
                DrawSolidRect(tooltipRect, activePalette.titleBg);
                DrawBorder(tooltipRect.x, tooltipRect.y, tooltipRect.width, tooltipRect.height, activePalette.border, 1f);
                GUI.Label(new Rect(tooltipRect.x + 8f, tooltipRect.y, tooltipW - 16f, 28f), content, labelStyle);
            }
            GUI.matrix = prevMatrix;
        }

        /// <summary>
        /// Fills the right column top to bottom: heading, active filter name, intensity slider,
        /// divider, the filter's own sliders, and a reset button. Nothing is drawn for None or for
        /// filters without a FilterParams entry.
        /// </summary>
        private void DrawAdjustments(float x, float y, float width)
        {
            FilterType active = FilterConfig.ActiveFilter.Value;
            if (active == FilterType.None || !FilterParams.ContainsKey(active))
            {
                return;
            }

            GUI.Label(new Rect(x, y, width, 24f), Localization.Get("filterParams"), groupLabelStyle);
            y += 28f;
            string activeKey;
            GUI.Label(new Rect(x, y, width, ButtonHeight), Localization.Get(FilterKeys.TryGetValue(active, out activeKey) ? activeKey : "none"), currentFilterStyle);
            y += 44f;

            bool prevEnabled = GUI.enabled;
            GUI.enabled = prevEnabled && active != FilterType.None;
            float intensity = FilterConfig.Intensity.Value;
            DrawSliderBlock(x, y, width, Localization.Get("intensity"), ref intensity, 0f, 1f);
            // The entry is written only when the slider actually moved, so it is not assigned on
            // every event.
            if (!Mathf.Approximately(FilterConfig.Intensity.Value, intensity))
            {
                FilterConfig.Intensity.Value = intensity;
            }
            y += 78f;
            DrawSeparator(x, y, width);
            y += ContentPad;
            if (FilterParams.TryGetValue(active, out FilterParam[] parameters))
            {
                foreach (FilterParam param in parameters)
                {
                    // The value is read fresh from the entry on each event, so changes made
                    // elsewhere show up on the slider at once.
                    float value = param.getValue();
                    DrawSliderBlock(x, y, width, Localization.Get(param.labelKey), ref value, param.min, param.max);
                    // Compared against a new read of the entry rather than the local copy, so only
                    // a real slider change calls setValue.
                    if (!Mathf.Approximately(param.getValue(), value))
                    {
                        param.setValue(value);
                    }
                    y += SliderBlockHeight;
                }

                y += 16f;
                // Centres the 196-wide button; with the usual 334-unit column it sits 69 units in.
                Rect resetRect = new Rect(x + (width - 196f) / 2f, y, 196f, 40f);
                if (DrawResetButton(resetRect))
                {
                    ResetFilterParameters(active);
                }
            }
            GUI.enabled = prevEnabled;
        }

        /// <summary>
        /// Draws the panel-scale control, which maps 0.5 to 1.5 in steps of 0.1. Passing one
        /// decimal also registers it as scaleSliderControl.
        /// </summary>
        private void DrawPanelScale(float x, float y, float width)
        {
            float value = FilterConfig.UIPanelScale.Value;
            GUI.Label(new Rect(x, y, 64f, 36f), Localization.Get("panelScale"), settingsLabelStyle);
            DrawGradientSlider(x + 66f, y + 9f, width - 76f, ref value, 0.5f, 1.5f, 1);
            // Unlike the filter sliders, this writes the entry on every event whether or not it
            // changed.
            FilterConfig.UIPanelScale.Value = value;
            // Once no control holds the mouse, for example after the slider is released, a
            // non-forced flush is requested.
            if (GUIUtility.hotControl == 0)
            {
                FilterConfig.FlushPendingSave(false);
            }
        }

        /// <summary>
        /// The icon is painted 20x20 in the centre. An invisible button over the full rect then
        /// catches the click and carries the tooltip text.
        /// </summary>
        private bool DrawIconButton(Rect rect, Texture2D icon, string tooltip)
        {
            GUI.DrawTexture(new Rect(rect.center.x - 10f, rect.center.y - 10f, 20f, 20f), icon);
            return GUI.Button(rect, new GUIContent("", tooltip), iconBtnStyle);
        }

        /// <summary>
        /// Restores every parameter of the given filter to its config default and forces a save.
        /// Intensity is not part of FilterParams, so it is left alone, and a filter with no entry
        /// is ignored.
        /// </summary>
        private static void ResetFilterParameters(FilterType type)
        {
            if (!FilterParams.TryGetValue(type, out FilterParam[] parameters))
            {
                return;
            }

            foreach (FilterParam parameter in parameters)
            {
                parameter.reset();
            }

            FilterConfig.FlushPendingSave(true);
        }

        /// <summary>
        /// Layered like DrawFilterButton: background, hover tint, border, icon and label are
        /// painted first, then an invisible button on top reports the click.
        /// </summary>
        private bool DrawResetButton(Rect rect)
        {
            GUI.DrawTexture(rect, buttonGradTex);
            if (rect.Contains(Event.current.mousePosition))
            {
                GUI.DrawTexture(rect, buttonHoverTex);
            }
            DrawBorder(rect.x, rect.y, rect.width, rect.height, activePalette.border);
            GUI.DrawTexture(new Rect(rect.x + 16f, rect.y + 11f, 18f, 18f), resetIconTex);
            GUI.Label(new Rect(rect.x + 40f, rect.y, rect.width - 50f, rect.height), Localization.Get("resetFilter"), btnStyle);
            return GUI.Button(rect, GUIContent.none, GUIStyle.none);
        }


        /// <summary>
        /// Must mirror the loop in DrawPanel. With the current groups of 4, 5, 2, 3 and 4 filters,
        /// the row counts are 2, 3, 1, 2 and 2. That gives 70 + 108 + 32 + 70 + 70 = 350 for the
        /// buttons, plus 5 × (26 + 14) = 200 for the headers and gaps, for a total of 550.
        /// </summary>
        private float GetContentHeight()
        {
            float height = 0f;
            foreach (FilterGroup group in Groups)
            {
                height += GroupHeaderHeight + GetGroupHeight(group) + GroupGap;
            }

            return height;
        }

        private int GetGroupRowCount(FilterGroup group)
        {
            int cols = GetColumnCount(group.filters.Length);
            // Rounds up so a partial last row counts: 5 filters in 2 columns give 3 rows.
            return Mathf.CeilToInt(group.filters.Length / (float)cols);
        }

        private int GetColumnCount(int itemCount)
        {
            // Keeps the count between 1 and MaxFilterColumns, so an empty group still has one
            // column and the width division in DrawPanel never divides by zero.
            return Mathf.Min(MaxFilterColumns, Mathf.Max(1, itemCount));
        }

        private float GetGroupHeight(FilterGroup group)
        {
            // Rows times button height, plus one gap between each pair of rows; a 3-row group is 3
            // × 32 + 2 × 6 = 108.
            return GetGroupRowCount(group) * ButtonHeight + Mathf.Max(0, GetGroupRowCount(group) - 1) * RowGap;
        }

        /// <summary>
        /// Hover is tested against the mouse position directly, because the invisible GUI.Button
        /// drawn last is what handles the click. Selected buttons get the selected gradient,
        /// border, text style and an accentC bar on the left edge.
        /// </summary>
        private bool DrawFilterButton(Rect rect, string text, bool selected)
        {
            bool hover = rect.Contains(Event.current.mousePosition);
            GUI.DrawTexture(rect, selected ? buttonSelectedTex : buttonGradTex);
            if (hover)
            {
                GUI.DrawTexture(rect, buttonHoverTex);
            }

            DrawBorder(rect.x, rect.y, rect.width, rect.height, selected ? activePalette.selectedBorder : activePalette.border);
            if (selected)
            {
                DrawSolidRect(new Rect(rect.x, rect.y + 8f, 3f, rect.height - 16f), activePalette.accentC);
            }

            GUI.Label(rect, text, selected ? selectedBtnStyle : btnStyle);
            return GUI.Button(rect, GUIContent.none, GUIStyle.none);
        }

        /// <summary>
        /// The label takes the left 65% and the formatted value the right 35%, with the slider 30
        /// units below. The value shown is the one from before this event's input.
        /// </summary>
        private void DrawSliderBlock(float x, float y, float w, string label, ref float value, float min, float max, int decimals = 2)
        {
            GUI.Label(new Rect(x, y, w * 0.65f, 22f), label, labelStyle);
            GUI.Label(new Rect(x + w * 0.65f, y, w * 0.35f, 22f), value.ToString("F" + decimals), valueStyle);
            DrawGradientSlider(x + 2f, y + 30f, w - 4f, ref value, min, max, decimals);
        }

        /// <summary>
        /// A custom slider with its own control id. Its hit area reaches 8 units past the track on
        /// each side, and it captures the mouse from press to release. When GUI.enabled is false
        /// the event type becomes Ignore, so the slider still draws but ignores input.
        /// </summary>
        private void DrawGradientSlider(float x, float y, float w, ref float value, float min, float max, int decimals = 2)
        {
            float t = Mathf.InverseLerp(min, max, value);
            Rect fullRect = new Rect(x - 8f, y - 8f, w + 16f, 30f);
            int controlId = GUIUtility.GetControlID("PeakFilterSlider".GetHashCode(), FocusType.Passive, fullRect);
            // Only DrawPanelScale passes one decimal, so this marks the panel-scale slider for
            // UpdateScale.
            if (decimals == 1)
            {
                scaleSliderControl = controlId;
            }

            Event current = Event.current;
            EventType typeForControl = GUI.enabled ? current.GetTypeForControl(controlId) : EventType.Ignore;
            switch (typeForControl)
            {
                case EventType.MouseDown:
                    if (current.button == 0 && fullRect.Contains(current.mousePosition))
                    {
                        GUIUtility.hotControl = controlId;
                        // A press jumps straight to the clicked position before any drag, so a
                        // single click sets a value.
                        value = SliderValueFromMouse(current.mousePosition.x, x, w, min, max, decimals);
                        current.Use();
                    }
                    break;

                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == controlId)
                    {
                        value = SliderValueFromMouse(current.mousePosition.x, x, w, min, max, decimals);
                        current.Use();
                    }
                    break;

                case EventType.MouseUp:
                    if (GUIUtility.hotControl == controlId)
                    {
                        GUIUtility.hotControl = 0;
                        current.Use();
                    }
                    break;
            }

            // Recomputed after input so the fill and thumb reflect this event's value; InverseLerp
            // clamps t to 0..1 even if the config holds an out-of-range value.
            t = Mathf.InverseLerp(min, max, value);
            GUI.DrawTexture(new Rect(x, y + 6f, w, 6f), sliderTrackTex);
            float filled = t * w;
            if (filled > 0f)
            {
                // The texture coordinates crop the gradient to its first t of the width, so each
                // colour keeps its position along the track instead of being squeezed. At t = 0.4
                // the fill shows the first 40% of the gradient.
                GUI.DrawTextureWithTexCoords(
                    new Rect(x, y + 6f, filled, 6f),
                    gradSliderBg,
                    new Rect(0f, 0f, Mathf.Clamp01(t), 1f));
            }

            // Centres the 20x20 thumb on the fill end, at height y + 9, which is the middle of the
            // 6-unit track drawn at y + 6.
            GUI.DrawTexture(new Rect(x + t * w - 10f, y + 9f - 10f, 20f, 20f), thumbTex);
        }

        /// <summary>
        /// Maps the mouse position onto the track, then rounds to 0.1 for the scale slider or to
        /// 0.01 otherwise, and clamps. For a 0.5 to 8 range on a 330-wide track, a mouse 110 units
        /// in gives t = 1/3 and a value of 3.00; on the scale slider, t = 0.37 gives 0.87, which
        /// rounds to 0.9.
        /// </summary>
        private float SliderValueFromMouse(float mouseX, float x, float w, float min, float max, int decimals = 2)
        {
            float t = Mathf.Clamp01((mouseX - x) / w);
            float precision = decimals == 1 ? 10f : 100f;
            return Mathf.Clamp(Mathf.Round(Mathf.Lerp(min, max, t) * precision) / precision, min, max);
        }

        private void DrawSeparator(float x, float y, float w)
        {
            DrawSolidRect(new Rect(x, y, w, 1f), activePalette.separator);
        }


        /// <summary>
        /// Tints the 1x1 white texture through GUI.color and restores the previous colour, so
        /// callers' tinting is not disturbed.
        /// </summary>
        private void DrawSolidRect(Rect rect, Color color)
        {
            Color prev = GUI.color;
            GUI.color = color;
            GUI.DrawTexture(rect, whiteTex);
            GUI.color = prev;
        }

        /// <summary>
        /// The side strips are shortened by two thicknesses so they do not overlap the top and
        /// bottom strips, which would darken the corners with translucent colours.
        /// </summary>
        private void DrawBorder(float x, float y, float w, float h, Color color, float thickness = 1f)
        {
            DrawSolidRect(new Rect(x, y, w, thickness), color);
            DrawSolidRect(new Rect(x, y + h - thickness, w, thickness), color);
            DrawSolidRect(new Rect(x, y + thickness, thickness, h - thickness * 2f), color);
            DrawSolidRect(new Rect(x + w - thickness, y + thickness, thickness, h - thickness * 2f), color);
        }

        /// <summary>
        /// Stores the panel position and forces a save whenever the component is disabled, even
        /// when the panel is hidden.
        /// </summary>
        private void OnDisable()
        {
            FilterConfig.SavePanelPosition(panelRect.x, panelRect.y);
            FilterConfig.FlushPendingSave(true);
        }

        private void OnDestroy()
        {
            DestroyThemeTextures();
        }

        /// <summary>
        /// Releases the textures of the current theme and nulls the fields, so the next
        /// InitTextures starts from nothing and destroyed textures are never drawn.
        /// </summary>
        private void DestroyThemeTextures()
        {
            DestroyTexture(panelBgTex);
            DestroyTexture(titleBgTex);
            DestroyTexture(gradSliderBg);
            DestroyTexture(sliderTrackTex);
            DestroyTexture(buttonGradTex);
            DestroyTexture(buttonSelectedTex);
            DestroyTexture(buttonHoverTex);
            DestroyTexture(resetIconTex);
            DestroyTexture(closeIconTex);
            DestroyTexture(themeIconTex);
            DestroyTexture(thumbTex);
            DestroyTexture(whiteTex);
            panelBgTex = titleBgTex = gradSliderBg = sliderTrackTex = buttonGradTex = buttonSelectedTex = buttonHoverTex = resetIconTex = closeIconTex = themeIconTex = thumbTex = whiteTex = null;
        }

        private void DestroyTexture(Texture2D tex)
        {
            // The null check skips fields that are not built yet, as on the first InitTextures
            // call.
            if (tex != null)
            {
                UnityEngine.Object.DestroyImmediate(tex);
            }
        }

        /// <summary>
        /// Textures owned by this component, rebuilt for each theme by InitTextures and released by
        /// DestroyThemeTextures.
        /// </summary>
        private Texture2D panelBgTex, titleBgTex, gradSliderBg, sliderTrackTex, buttonGradTex, buttonSelectedTex, buttonHoverTex, resetIconTex, closeIconTex, themeIconTex, thumbTex, whiteTex;

        /// <summary>
        /// True once a texture set exists; together with activeTheme it decides whether
        /// InitTextures can skip the rebuild.
        /// </summary>
        private bool texInit;
    }
}
