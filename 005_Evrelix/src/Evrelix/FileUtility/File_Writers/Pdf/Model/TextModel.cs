/*
 * Defines the two kinds of paragraph run: styled text with an optional tooltip, and a line break
 * that carries no content.
 */
namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class TextModel : ITextModel
{
	public FontModel Font { get; } = new();

	public TextModel(string text)
	{
		Text = text;
	}

	public string Text { get; set; }
	public TextDecoration Decoration { get; set; }

	public string? Tooltip { get; set; }
}

public class LineBreakModel : ITextModel
{
}
