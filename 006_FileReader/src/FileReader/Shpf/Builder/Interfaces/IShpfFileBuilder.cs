using FileReader.Shpf.Enums;

namespace FileReader.Shpf.Builder.Interfaces;
/// <summary>
/// Builder informer, used to "Build" a file and return it to the reader.
/// </summary>
public interface IShpfFileBuilder
{
    /// <summary>
    /// Informer which passes a Trial Builder to the File Builder.
    /// </summary>
    void SetTrial(IShpfInformer<IShpfTrialBuilder> trial);
    /// <summary>
    /// Set the type of processor that was used to read the underlying file.
    /// </summary>
    ProcessorType ProcessorType { set; }

    /// <summary>
    /// Set the Software that was used to record the file.
    /// </summary>
    EvrelixApplication Software { set; }

    /// <summary>
    /// Set the version of the Software that was used to record the file.
    /// </summary>
    long SoftwareVersion { set; }

    /// <summary>
    /// Set the version of the Shpf Standard that the file complies to.
    /// </summary>
    long ShpfVersion { set; }
}
