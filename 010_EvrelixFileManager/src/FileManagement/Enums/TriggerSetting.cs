/*
 * Bit flags stored in a byte; Start and Stop together give 3.
 */
namespace Evrelix.FileManager.FileManagement.Enums {
  [Flags]
  public enum TriggerSetting : byte {
    None = 0,
    Start = 1 << 0,
    Stop = 1 << 1,
  }
}
