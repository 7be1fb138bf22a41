/*
 * Serializes one object of type T to a file as UTF-8 JSON. The stream opens in the constructor,
 * and Write empties the file, writes, then closes the stream. After that, a second Write throws
 * ObjectDisposedException, while Dispose is still allowed.
 */
using System.Text;
using System.Text.Json;

namespace FileUtility.File_Writers.Json;

public class Utf8JsonFileWriter<T> : IJsonFileWriter<T>, IDisposable
{
    private readonly FileStream _fileStream;
    private readonly bool _useIndentedFormatting;

    public Utf8JsonFileWriter(string filePath, bool useIndentedFormatting = false)
    {
        // OpenOrCreate keeps any existing bytes, which is why Write has to truncate.
        _fileStream = new FileStream(filePath, FileMode.OpenOrCreate);
        _useIndentedFormatting = useIndentedFormatting;
    }

    public void Write(T fileData)
    {
        var options = new JsonSerializerOptions { WriteIndented = _useIndentedFormatting };
        Write(fileData, options);
    }

    public void Write(T fileData, JsonSerializerOptions options)
    {
        // Without truncation, a shorter new document would leave old trailing bytes in the file.
        if (_fileStream.Length > 0)
            _fileStream.SetLength(0);
        _fileStream.Position = 0;
        _fileStream.Write(Encoding.UTF8.GetBytes(" "));
        var jsonString = JsonSerializer.SerializeToUtf8Bytes(fileData, options);
        _fileStream.Write(jsonString);
        _fileStream.Close();
    }

    public void Dispose()
    {
        _fileStream?.Dispose();
    }
}
