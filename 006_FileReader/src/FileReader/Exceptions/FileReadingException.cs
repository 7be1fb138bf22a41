namespace FileReader.Exceptions;

/// <summary>
/// Thrown when a file cannot be read as the format it claims to be.
/// </summary>
public class FileReadingException : Exception
{
    public FileReadingException(string filePath, string message)
        : base(message)
    {
        FilePath = filePath;
    }

    /// <summary>
    /// The path of the file that could not be read.
    /// </summary>
    public string FilePath { get; }
}
