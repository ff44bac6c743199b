/*
 * Chooses display text for UI keys from an English table or a Chinese table, depending on whether
 * the game's current language is Chinese. The language is read by reflection from a static
 * CURRENT_LANGUAGE field or property on the LocalizedText type in Assembly-CSharp. That member is
 * looked up once and cached in static fields, either eagerly through Initialize or lazily on the
 * first Get. When the game value is unavailable or throws, the thread's UI culture decides
 * instead. A key missing from the chosen table comes back unchanged as its own display text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace PeakFilter
{
    public static class Localization
    {
        /// <summary>
        /// Cached reflection handles for the game's static language member; either may stay null if
        /// the type or member is absent.
        /// </summary>
        private static FieldInfo currentLanguageField;
        private static PropertyInfo currentLanguageProperty;
        /// <summary>
        /// Set once the lookup has been attempted, whether or not it found anything, so a failed
        /// lookup is never repeated.
        /// </summary>
        private static bool languageMemberResolved;

        /// <summary>
        /// English strings keyed by the same ordinal, case-sensitive keys that callers pass to Get;
        /// filter and parameter keys are the lowercase or camelCase identifiers used elsewhere, not
        /// display names.
        /// </summary>
        private static readonly Dictionary<string, string> EN = new Dictionary<string, string>
        {
            {"title", "Peak Filter"},
            {"theme", "Theme"},
            {"themeColorful", "Colorful"},
            {"themeBlack", "Black"},
            {"themeWhite", "White"},
            {"themeTransparent", "Transparent"},
            {"enabled", "Enabled"},
            {"filter", "Filter"},
            {"filterSelection", "Filter Selection"},
            {"filterParams", "Filter Parameters"},
            {"intensity", "Intensity"},
            {"reset", "Reset"},
            {"resetFilter", "Reset Filter"},
            {"panelScale", "UI Scale"},
            {"panelTheme", "Panel Theme"},
            {"close", "Close"},

            // Filter names
            {"none", "None"},
            {"sketch", "Ink Sketch"},
            {"pencilsketch", "Pencil Lines"},
            {"celshade", "Cel Toon"},
            {"toonramp", "Toon Blocks"},
            {"horror", "Dark Horror"},
            {"pixelate", "Pixel Retro"},
            {"adventure", "Adventure Pop"},
            {"cyberpunk", "Neon Punk"},
            {"ember", "Ember Film"},
            {"retrocrt", "CRT Retro"},
            {"thermalvision", "Thermal View"},
            {"storybook", "Storybook"},
            {"watercolortoon", "Watercolor"},
            {"comicframe", "Comic Panels"},
            {"papercutout", "Paper Cut"},
            {"papercomic", "Paper Comic"},
            {"wastelandcomic", "Wasteland"},
            {"painterlyart", "Painterly"},

            // Filter parameters
            {"edgeStrength", "Edge Strength"},
            {"lineWidth", "Line Width"},
            {"paperTexture", "Paper Texture"},
            {"pencilDensity", "Pencil Density"},
            {"pencilDarkness", "Pencil Darkness"},
            {"paperGrain", "Paper Grain"},
            {"outlineStrength", "Outline Strength"},
            {"colorSharpness", "Color Sharpness"},
            {"celTint", "Anime Tint"},
            {"rampSteps", "Ramp Steps"},
            {"shadowCutoff", "Shadow Cutoff"},
            {"inkStrength", "Ink Strength"},
            {"fearTint", "Fear Tint"},
            {"darkness", "Darkness"},
            {"grain", "Grain"},
            {"pixelSize", "Pixel Size"},
            {"pixelOutline", "Pixel Outline"},
            {"ditherAmount", "Dither"},
            {"adventureVibrance", "Vibrance"},
            {"adventureSkyLift", "Sky Lift"},
            {"adventureClarity", "Clarity"},
            {"neonColor", "Neon Color"},
            {"colorSplit", "Color Split"},
            {"glitchPulse", "Glitch Pulse"},
            {"emberHeat", "Heat"},
            {"emberContrast", "Contrast"},
            {"emberVignette", "Vignette"},
            {"crtScanlines", "Scanlines"},
            {"crtBleed", "Color Bleed"},
            {"crtCurve", "Screen Curve"},
            {"thermalHeat", "Heat Map"},
            {"thermalEdges", "Edge Readability"},
            {"thermalNoise", "Sensor Noise"},
            {"storyPaper", "Paper Texture"},
            {"storyInk", "Ink Lines"},
            {"storyWarmth", "Paint Warmth"},
            {"waterWash", "Color Wash"},
            {"waterBleed", "Pigment Bleed"},
            {"waterPaper", "Paper Grain"},
            {"comicInk", "Comic Ink"},
            {"comicHalftone", "Halftone"},
            {"comicPanels", "Panel Frame"},
            {"cutoutLayers", "Paper Layers"},
            {"cutoutShadow", "Layer Shadow"},
            {"cutoutTexture", "Fiber Texture"},
            {"paperComicPaper", "Aged Paper"},
            {"paperComicInk", "Print Ink"},
            {"paperComicTone", "Halftone"},
            {"wastelandInk", "Bold Ink"},
            {"wastelandContrast", "Hard Contrast"},
            {"wastelandGrunge", "Grit"},
            {"artBrush", "Brushwork"},
            {"artPalette", "Palette"},
            {"artCanvas", "Canvas"},
            {"cinematic", "Film Grade"},
            {"lineart", "Line Art"},
            {"tooncomic", "Toon Comic"},
            {"illustration", "Illustration"},
            {"fxvision", "FX Vision"}
        };

        /// <summary>
        /// Chinese strings under the same keys as EN; when the language is Chinese, a key absent
        /// here returns the raw key, not the English text, so new keys must be added to both
        /// tables.
        /// </summary>
        private static readonly Dictionary<string, string> CN = new Dictionary<string, string>
        {
            {"theme", "主题"},
            {"themeColorful", "炫彩"},
            {"themeBlack", "黑色"},
            {"themeWhite", "白色"},
            {"themeTransparent", "透明"},
            {"title", "PEAK 滤镜"},
            {"enabled", "启用"},
            {"filter", "滤镜"},
            {"filterSelection", "滤镜选择"},
            {"filterParams", "滤镜参数"},
            {"intensity", "强度"},
            {"reset", "重置"},
            {"resetFilter", "重置当前滤镜"},
            {"panelScale", "UI缩放"},
            {"panelTheme", "面板主题"},
            {"close", "关闭"},

            // Filter names
            {"none", "无滤镜"},
            {"sketch", "墨线手绘"},
            {"pencilsketch", "铅笔线稿"},
            {"celshade", "赛璐璐"},
            {"toonramp", "卡通色块"},
            {"horror", "惊悚暗调"},
            {"pixelate", "像素复古"},
            {"adventure", "探险鲜彩"},
            {"cyberpunk", "赛博霓虹"},
            {"ember", "余烬暖影"},
            {"retrocrt", "CRT复古"},
            {"thermalvision", "热力视界"},
            {"storybook", "绘本童话"},
            {"watercolortoon", "水彩手绘"},
            {"comicframe", "漫画分镜"},
            {"papercutout", "剪纸定格"},
            {"papercomic", "纸质漫画"},
            {"wastelandcomic", "美漫废土"},
            {"painterlyart", "艺术绘制"},

            // Filter parameters
            {"edgeStrength", "边缘强度"},
            {"lineWidth", "线条宽度"},
            {"paperTexture", "纸张纹理"},
            {"pencilDensity", "铅笔密度"},
            {"pencilDarkness", "铅笔深度"},
            {"paperGrain", "纸张颗粒"},
            {"outlineStrength", "轮廓强度"},
            {"colorSharpness", "色块锐度"},
            {"celTint", "动画着色"},
            {"rampSteps", "色阶层数"},
            {"shadowCutoff", "阴影分界"},
            {"inkStrength", "描边强度"},
            {"fearTint", "恐怖色调"},
            {"darkness", "压暗程度"},
            {"grain", "颗粒噪点"},
            {"pixelSize", "像素大小"},
            {"pixelOutline", "像素轮廓"},
            {"ditherAmount", "抖动量"},
            {"adventureVibrance", "鲜明度"},
            {"adventureSkyLift", "天空提亮"},
            {"adventureClarity", "清晰度"},
            {"neonColor", "霓虹色彩"},
            {"colorSplit", "色彩分离"},
            {"glitchPulse", "故障脉冲"},
            {"emberHeat", "热度"},
            {"emberContrast", "对比度"},
            {"emberVignette", "暗角"},
            {"crtScanlines", "扫描线"},
            {"crtBleed", "色彩拖影"},
            {"crtCurve", "屏幕曲面"},
            {"thermalHeat", "热力色阶"},
            {"thermalEdges", "边缘可读性"},
            {"thermalNoise", "传感器噪点"},
            {"storyPaper", "纸张纹理"},
            {"storyInk", "绘本墨线"},
            {"storyWarmth", "手绘暖调"},
            {"waterWash", "水彩铺色"},
            {"waterBleed", "颜料晕染"},
            {"waterPaper", "纸面颗粒"},
            {"comicInk", "漫画墨线"},
            {"comicHalftone", "网点阴影"},
            {"comicPanels", "分镜边框"},
            {"cutoutLayers", "剪纸层次"},
            {"cutoutShadow", "纸层阴影"},
            {"cutoutTexture", "纤维纹理"},
            {"paperComicPaper", "旧纸质感"},
            {"paperComicInk", "印刷墨线"},
            {"paperComicTone", "网点阴影"},
            {"wastelandInk", "粗黑描边"},
            {"wastelandContrast", "硬派对比"},
            {"wastelandGrunge", "废土颗粒"},
            {"artBrush", "笔触混合"},
            {"artPalette", "艺术调色"},
            {"artCanvas", "画布纹理"},
            {"cinematic", "电影调色"},
            {"lineart", "线稿绘制"},
            {"tooncomic", "卡通漫画"},
            {"illustration", "插画艺术"},
            {"fxvision", "特效视觉"}
        };

        /// <summary>
        /// Optional warm-up; Get resolves the member lazily anyway, so skipping this only moves the
        /// reflection cost to the first lookup.
        /// </summary>
        public static void Initialize()
        {
            ResolveLanguageMember();
        }

        public static string Get(string key)
        {
            // Evaluated on every call rather than cached, so a language change in the game shows
            // up on the next Get.
            bool chinese = IsCurrentLanguageChinese();
            Dictionary<string, string> table = chinese ? CN : EN;
            string result;
            // For example, Get("reset") gives "Reset" in English, while Get("fooBar") gives
            // "fooBar" in either language; a null key makes TryGetValue throw
            // ArgumentNullException.
            return table.TryGetValue(key, out result) ? result : key;
        }

        private static bool IsCurrentLanguageChinese()
        {
            try
            {
                // Any exception from reflection or the game member is swallowed here, and the UI
                // culture check below runs instead.
                object language = GetCurrentGameLanguage();
                if (language != null)
                {
                    string name = language.ToString();
                    // Matches "Chinese" anywhere in the value's text, ignoring case, so both
                    // simplified and traditional variants count; a non-null, non-Chinese value
                    // returns false without consulting the culture.
                    return name.IndexOf("Chinese", StringComparison.OrdinalIgnoreCase) >= 0;
                }
            }
            catch
            {
            }

            // Reached only when the game language is null or reading it threw.
            try
            {
                // For example, "zh-CN" or "zh-Hant" gives true and "en-US" gives false; the
                // invariant culture's empty name also gives false.
                return Thread.CurrentThread.CurrentUICulture.Name.StartsWith("zh", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when neither member was found, which sends the caller to the culture
        /// fallback.
        /// </summary>
        private static object GetCurrentGameLanguage()
        {
            ResolveLanguageMember();
            if (currentLanguageField != null)
            {
                // The member is static, so no instance is passed; when both a field and a property
                // exist, the field is used.
                return currentLanguageField.GetValue(null);
            }
            if (currentLanguageProperty != null)
            {
                return currentLanguageProperty.GetValue(null, null);
            }
            return null;
        }

        private static void ResolveLanguageMember()
        {
            if (languageMemberResolved)
            {
                return;
            }

            // Setting the flag before the lookup means a missing type or member leaves both
            // handles null for the rest of the process.
            languageMemberResolved = true;
            // This overload returns null rather than throwing when the game assembly or type
            // cannot be found.
            Type localizedText = Type.GetType("LocalizedText, Assembly-CSharp");
            if (localizedText == null)
            {
                return;
            }

            // Includes non-public members, so a private static CURRENT_LANGUAGE is found as well.
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            currentLanguageField = localizedText.GetField("CURRENT_LANGUAGE", flags);
            currentLanguageProperty = localizedText.GetProperty("CURRENT_LANGUAGE", flags);
        }
    }
}
