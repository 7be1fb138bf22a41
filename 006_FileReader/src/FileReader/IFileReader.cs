using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;

namespace FileReader;

/// <summary>
/// Interface for reading file. <br/>
/// Converts the data into a <see cref="IFile"/>.
/// </summary>
public interface IFileReader : IDisposable
{
    /// <summary>
    /// Reads the file specified when creating the FileReader and converts it into a <see cref="IFile"/>.
    /// </summary>
    IEnumerable<IShpfInformer<IShpfTrialBuilder>> ReadFile(bool metadataonly);

    /// <summary>
    /// Returns the type of file read.
    /// <br/>If HPF<br/>
    /// <b>RETURNS SHPF</b><br/>
    /// If the Metadata is read and has associations for the channels being read.<br/>
    /// <b>RETURN HPF</b><br/>
    /// If the Metadata is read but has no associations for the channels being read.<br/>
    /// <b>RETURN UNKNOWN</b><br/>
    /// If the Metadata is not read.<br/>
    /// </summary>
    TrialFileType FileType { get; }
}
