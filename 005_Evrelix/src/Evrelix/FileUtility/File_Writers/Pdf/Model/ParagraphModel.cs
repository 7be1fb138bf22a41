/*
 * Describes a paragraph as an ordered list of text runs and line breaks, with its own font,
 * margins and alignment.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;

using MigraDocCore.DocumentObjectModel;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class ParagraphModel : IPdfContent
{
	string? _string;

	public ParagraphModel(string text)
		: this([ new TextModel(text) ])
	{
	}

	public ParagraphModel(params ITextModel[] text)
	{
		Text = new(text);
	}

	public FontModel Font { get; } = new();
	public MarginsModel Margins { get; } = new();
	public List<ITextModel> Text { get; }
	public TextAlignment TextAlignment { get; set; }

	/// <summary>
	/// Joins the runs into plain text on the first call and keeps it in _string, writing each line
	/// break as CRLF and any other run type as nothing; the result reflects Text as it was at that
	/// first call.
	/// </summary>
	public override string ToString()
	{
		if (_string is null)
		{
			var builder = new StringBuilder();
			foreach (ITextModel text in Text)
			{
				string value = text switch
				{
					LineBreakModel _ => "\r\n",
					TextModel t => t.Text,
					_ => string.Empty
				};

				builder.Append(value);
			}

			_string = builder.ToString();
		}
		return _string;
	}
}
