using FileReader.Shpf.Enums;

namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading a file.
/// </summary>
public interface IFile : IDisposable
{
    /// <summary>
    /// Gets the type of processor that was used to read the underlying file.
    /// </summary>
    ProcessorType ProcessorType { get; }

    /// <summary>
    /// Gets the Software that was used to record the file.
    /// </summary>
    EvrelixApplication Software { get; }

    /// <summary>
    /// Gets the version of the Software that was used to record the file.
    /// </summary>
    long SoftwareVersion { get; }

    /// <summary>
    /// Gets the version of the Shpf Standard that the file complies to.
    /// </summary>
    long ShpfVersion { get; }

    /// <summary>
    /// Gets the <see cref="IFileTrial"/> that was recorded in this file.
    /// </summary>
    IFileTrial FileTrial { get; }
}
