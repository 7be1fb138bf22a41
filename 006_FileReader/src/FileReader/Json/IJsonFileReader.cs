using FileReader.Interface;

namespace FileReader.Json;

/// <summary>
/// Json specific version of <see cref="IFileReadingStream"/>.
/// </summary>
internal interface IJsonFileReader<T> : IDisposable
{
    /// <summary>
    /// Reads the Json stream and returns the corresponding object
    /// </summary>
    /// <returns>Object deserialized from JSON</returns>
    T Read();
}
