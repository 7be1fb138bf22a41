using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Models;

/// <summary>
/// A column of a table display; implementations are listed so they serialize as their own type.
/// </summary>
[JsonDerivedType(typeof(NameTableColumn))]
[JsonDerivedType(typeof(CalculatedTableColumn))]
public interface ITableColumn
{
    int Version { get; }
    TableColumnType Discriminator { get; }
}
