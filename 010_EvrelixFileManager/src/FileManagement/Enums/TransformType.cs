/*
 * Lists the transform kinds; Error, the zero value, is what an unset value holds.
 */
namespace Evrelix.FileManager.FileManagement.Enums {
  public enum TransformType {
    Error,
    RMS,
    Scale,
    Offset,
  }
}
