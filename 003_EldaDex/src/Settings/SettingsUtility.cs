using EldaDex.Settings.Enums;
using SolmeLix.Bridge;
using System.Globalization;

namespace EldaDex.Settings;

/// <summary>
/// Maps the language setting to the cultures the application supports.
/// </summary>
public static class SettingsUtility
{
    /// <summary>
    /// The language in use: the stored one, or for <see cref="Language.System"/> the supported language of the
    /// current UI culture, English when there is none.
    /// </summary>
    public static Language GetApplicationLanguage()
    {
        var language = MasterBridge.Instance.SettingsManager.Settings.Language;
        if (language != Language.System) return language;

        return GetCorrespondingSupportedLanguage(CultureInfo.CurrentUICulture) ?? Language.English;
    }

    public static CultureInfo GetCultureInfo(Language language)
    {
        return language switch
        {
            Language.Japanese => new CultureInfo("ja-JP"),
            Language.ChineseSimplified => new CultureInfo("zh-CN"),
            Language.Korean => new CultureInfo("ko-KR"),
            Language.English => new CultureInfo("en-US"),
            _ => CultureInfo.CurrentUICulture,
        };
    }

    /// <summary>
    /// The supported language of a culture, or null when the culture's language is not supported.
    /// </summary>
    public static Language? GetCorrespondingSupportedLanguage(CultureInfo cultureInfo)
    {
        return cultureInfo.TwoLetterISOLanguageName switch
        {
            "en" => Language.English,
            "ja" => Language.Japanese,
            "zh" => Language.ChineseSimplified,
            "ko" => Language.Korean,
            _ => null,
        };
    }
}
