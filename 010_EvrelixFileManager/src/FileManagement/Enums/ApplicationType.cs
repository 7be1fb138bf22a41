/*
 * Lists the application kinds; Any is the zero value, so it is the default.
 */
namespace Evrelix.FileManager.FileManagement.Enums {
  public enum ApplicationType {
    Any,
    TrignoDiscover,
    TrignoAnalytics,
    TrignoDaq,
    TrignoAvanti,
  }
}
