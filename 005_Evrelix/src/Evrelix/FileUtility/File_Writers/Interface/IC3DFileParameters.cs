/*
 * Groups the return sample rate, event markers and trial that describe data for C3D output.
 */
using FileReader.Interface;
using FileUtility.File_Writers;

namespace Evrelix.FileUtility.File_Writers.Interface;

public interface IC3DFileParameters
{
  double ReturnSampleRate { get; }

  IEnumerable<IFileEventMarker> EventMarkers { get; }
  IFileTrial Trial { get; }
}
