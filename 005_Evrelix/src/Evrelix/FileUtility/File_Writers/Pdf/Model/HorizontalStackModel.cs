/*
 * Lays out a list of content items side by side, with its own height, font, border and margins;
 * its table column count always equals the item count.
 */
using MigraDocCore.DocumentObjectModel;

using System.Collections.Generic;

namespace Evrelix.FileUtility.File_Writers.Pdf.Model;

public class HorizontalStackModel : IPdfContent, ITableBasedContent
{
	int ITableBasedContent.ColumnCount => Content.Count;

	public double HeightInches { get; set; } = double.NaN;
	public List<IPdfContent> Content { get; } = [];
	public FontModel Font { get; } = new();
	public BorderModel Border { get; } = new();
	public MarginsModel Margins { get; } = new();
}
