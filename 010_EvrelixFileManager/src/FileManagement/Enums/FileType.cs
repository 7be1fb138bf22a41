/*
 * Lists the file categories; Error is the zero value, so it is the default.
 */
namespace Evrelix.FileManager.FileManagement.Enums {
  public enum FileType {
    Error,
    EventMarker,
    MetricsTable,
    PlotConfiguration,
    AnalyticsConfiguration,
  }
}
