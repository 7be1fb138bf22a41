using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input;

/// <summary>
/// Limits a report input to a time span or a range of reps; implementations are listed so they
/// serialize as their own type.
/// </summary>
[JsonDerivedType(typeof(TimeSpanFilter))]
[JsonDerivedType(typeof(RepsFilter))]
public interface ITimeFilter
{
    int Version { get; }
    TimeFilterType Discriminator { get; }
}
