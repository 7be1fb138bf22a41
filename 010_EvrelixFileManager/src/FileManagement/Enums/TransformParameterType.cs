/*
 * Lists the transform parameter kinds; Error is the zero value, so it is the default.
 */
namespace Evrelix.FileManager.FileManagement.Enums {
  public enum TransformParameterType {
    Error,
    WindowSize
  }
}
