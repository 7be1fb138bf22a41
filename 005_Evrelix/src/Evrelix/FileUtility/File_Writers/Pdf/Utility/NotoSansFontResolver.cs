/*
 * Supplies Noto Sans regular and bold font bytes to PdfSharpCore for a language code, and
 * publishes a character-run threshold for text wrapping. The constructor picks a file-name suffix
 * and the threshold; ResolveTypeface maps any request to one of two face names, and GetFont reads
 * the matching file from the font folder.
 */
#region

using System.Text.Json;
using System.Text.Json.Serialization;
using PdfSharpCore.Fonts;

#endregion

namespace Evrelix.FileUtility.File_Writers.Pdf.Utility;

public class NotoSansFontResolver : IFontResolver
{
    public NotoSansFontResolver(int languageCode)
    {
        // For example, code 2 gives the suffix JP, so the regular file is NotoSansJP-Regular.ttf;
        // codes other than 2, 3 and 4 use plain NotoSans.
        var fileExtension = languageCode switch
        {
            2 => "JP",
            3 => "SC",
            4 => "KR",
            _ => "",
        };

        if (languageCode is 1)
        {
            CharWrapCount = 11;
        }
        else
        {
            CharWrapCount = 5;
        }
        
        _file = FontName + fileExtension;
    }

    /// <summary>
    /// Static, so the most recently built resolver sets it for every caller;
    /// PdfWriterUtils.GenerateParagraph splits text runs at least this long.
    /// </summary>
    public static int CharWrapCount { get; private set; }
    
    // The program's own Resources/Font folder under the working directory; where it has none (Linux),
    // Debian's fonts-noto-core folder.
    private static readonly string FontDirectory = Directory.Exists(Path.Combine("Resources", "Font"))
        ? Path.Combine("Resources", "Font") : "/usr/share/fonts/truetype/noto";
    private static readonly string FontName = "NotoSans";
    private static readonly string FontFile = "-Regular.ttf";
    private static readonly string BoldFontFile = "-Bold.ttf";

    private const string REGULAR = "NotoRegular";
    private const string BOLD = "NotoBold";

    private readonly string _file;

    public string DefaultFontName => FontName;
    
    public byte[] GetFont(string faceName)
    {
        // Face names other than the two this resolver hands out get null.
        return faceName switch
        {
            REGULAR => File.ReadAllBytes(Path.Join(FontDirectory, _file + FontFile)),
            BOLD => File.ReadAllBytes(Path.Join(FontDirectory, _file + BoldFontFile)),
            _ => null
        };
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        // Family and italic are ignored; only the bold flag chooses the face.
        return new FontResolverInfo(isBold ? BOLD : REGULAR);
    }
}
