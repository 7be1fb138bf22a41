namespace FileReader.Exceptions;

/// <summary>
/// Thrown when a file's format version is recognised but no longer supported.
/// </summary>
public class UnsupportedVersionException : Exception
{
    public UnsupportedVersionException(string message)
        : base(message)
    {
    }
}
