/*
 * Adapts TabbedTextFileReader to IFileReader. ReadFile parses the whole file at the stored path
 * and returns the filled model as the only item of a list. The metadata-only path throws
 * NotSupportedException, and Dispose does nothing.
 */
using FileReader.Other.Files;
using FileReader.Shpf.Builder.Interfaces;
namespace FileReader.Other;

public class TabbedTextReader : IFileReader, IDisposable
{
    private readonly string _filePath;

    public TabbedTextReader(string filePath)
    {
        _filePath = filePath;
    }

    public void Dispose()
    {
    }

    public IEnumerable<IShpfInformer<IShpfTrialBuilder>> ReadFile(bool metadataonly)
    {
        return new List<IShpfInformer<IShpfTrialBuilder>>() { metadataonly ? ReadFileHeaderOnly() : ReadFile() };
    }
    public TrialFileType FileType => TrialFileType.UNKNOWN;
    public IShpfInformer<IShpfTrialBuilder> ReadFile()
    {
        var fileReader = new TabbedTextFileReader(_filePath);

        // Called after the constructor on the line above has already opened the file.
        TabbedTextFileReader.VerifyFileType(_filePath);
        fileReader.ParseFile();
        return fileReader._fileBuilder;

    }

    public IShpfInformer<IShpfTrialBuilder> ReadFileHeaderOnly()
    {
        throw new NotSupportedException();
    }

}
