/*
 * Display languages; the last four names are aliases of System, ChineseSimplified and Korean, so
 * KoreanNonEmpty equals KOREAN.
 */
namespace EldaDex.Settings.Enums;

public enum Language
{
    System,

    English,

    Japanese,

    ChineseSimplified,

    Korean,

    Imperial,

    SystemLanguage = System,
    SimplifiedChineseNonEmpty = ChineseSimplified,
    KoreanNonEmpty = Korean,
    KOREAN = Korean,
}
