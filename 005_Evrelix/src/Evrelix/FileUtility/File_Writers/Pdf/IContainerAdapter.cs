/*
 * Abstracts adding MigraDocCore paragraphs, tables and text frames to a container of type T, so
 * calling code need not know the container's concrete type.
 */
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel;

namespace Evrelix.FileUtility.File_Writers.Pdf;
internal interface IContainerAdapter<in T>
{
  void Add(T container, Paragraph paragraph);
  void Add(T container, Table table);
  void Add(T container, TextFrame textFrame);
}
