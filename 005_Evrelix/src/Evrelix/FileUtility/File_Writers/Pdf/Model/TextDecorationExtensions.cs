/*
 * Turns a combined TextDecoration flags value into the matching MigraDoc TextFormat flags. Each
 * supported decoration is checked on its own and merged into the result with a bitwise OR.
 */
using MigraDocCore.DocumentObjectModel;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model
{
    internal static class TextDecorationExtensions
    {
        public static TextFormat ToMigraDoc(
            this TextDecoration textDecoration)
        {
            // Starts at the zero value, so a decoration with no flags set gives no formatting.
            // Bold plus Italic gives TextFormat.Bold | TextFormat.Italic.
            var format = default(TextFormat);
            CopySetting(textDecoration, ref format, TextDecoration.Bold, TextFormat.Bold);
            CopySetting(textDecoration, ref format, TextDecoration.Underline, TextFormat.Underline);
            CopySetting(textDecoration, ref format, TextDecoration.Italic, TextFormat.Italic);
            return format;
        }

        private static void CopySetting(
            TextDecoration source,
            ref TextFormat target,
            TextDecoration value,
            TextFormat convertedValue)
        {
            if (source.HasFlag(value))
            {
                target |= convertedValue;
            }
        }
    }
}
