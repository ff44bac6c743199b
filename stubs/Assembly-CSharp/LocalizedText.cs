// Stand-in for the game's Assembly-CSharp: only the language setting that PeakFilter's
// Localization finds by reflection. Not the game's code; see README.

public class LocalizedText
{
    public enum Language
    {
        English,
        SimplifiedChinese
    }

    public static Language CURRENT_LANGUAGE;
}
