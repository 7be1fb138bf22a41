/*
 * Writes one object in two JSON forms. It first converts the data to the oldest model and writes
 * that to the given path. It then writes the current model to the path that
 * ForwardsCompatibleJsonReader derives from that same path.
 */
using FileUtility.File_Writers.Json;
using System;

namespace Evrelix.FileUtility.File_Writers.Json;

public class BackwardsCompatibleWriter<Current, Oldest> : IJsonFileWriter<Current>, IDisposable
    where Current : IBackwardsCompatibleModel<Oldest>
{
    private readonly string _filePath;
    private readonly bool _useIndentedFormatting;

    public BackwardsCompatibleWriter(string filePath, bool useIndentedFormatting = false)
    {
        _filePath = filePath;
        _useIndentedFormatting = useIndentedFormatting;
    }

    public void Write(Current fileData)
    {
        // Each writer is disposed at the end of Write, so the writer holds no open resources
        // between calls and Dispose has nothing to release.
        using var oldestWriter = new Utf8JsonFileWriter<Oldest>(_filePath, _useIndentedFormatting);
        oldestWriter.Write(fileData.ConvertToOldest());

        using var currentWriter = new Utf8JsonFileWriter<Current>(
            Evrelix.FileReader.Json.ForwardsCompatibleJsonReader<Current>.GetCurrentPath(_filePath),
            _useIndentedFormatting);
        currentWriter.Write(fileData);
    }

    public void Dispose()
    { }
}
