/*
 * Places paragraphs, tables and text frames into a MigraDoc table cell through the shared
 * container-adapter interface.
 */
#region

using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;

#endregion

namespace Evrelix.FileUtility.File_Writers.Pdf;

internal class CellAdapter : IContainerAdapter<Cell>
{
    public void Add(Cell container, Paragraph paragraph)
    {
        container.Add(paragraph);
    }

    /// <summary>
    /// A table is not added to the cell directly; it goes in a new TextFrame, which is passed to
    /// the frame overload.
    /// </summary>
    public void Add(Cell container, Table table)
    {
        var textFrame = new TextFrame();
        textFrame.Add(table);
        Add(container, textFrame);
    }

    public void Add(Cell container, TextFrame textFrame)
    {
        container.Add(textFrame);
    }
}
