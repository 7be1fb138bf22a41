/*
 * Places paragraphs, tables and text frames straight into a MigraDoc section through the shared
 * container-adapter interface.
 */
#region

using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;

#endregion

namespace Evrelix.FileUtility.File_Writers.Pdf;

internal class SectionAdapter : IContainerAdapter<Section>
{
    public void Add(Section container, Paragraph paragraph)
    {
        container.Add(paragraph);
    }

    /// <summary>
    /// Unlike a cell, the section takes a table directly, without a wrapping frame.
    /// </summary>
    public void Add(Section container, Table table)
    {
        container.Add(table);
    }

    public void Add(Section container, TextFrame textFrame)
    {
        container.Add(textFrame);
    }
}
