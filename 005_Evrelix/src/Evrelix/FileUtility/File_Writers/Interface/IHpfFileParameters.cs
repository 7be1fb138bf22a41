/*
 * Supplies the ShpfVersion number and trial data for an HPF file writer.
 */
using FileReader.Interface;

namespace Evrelix.FileUtility.File_Writers.Interface;

public interface IHpfFileParameters
{
  int ShpfVersion { get; }

  IFileTrial Trial { get; }
}
