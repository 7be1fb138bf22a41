using FileReader.Json;
using System.IO;
using System.Text.Json;

namespace Evrelix.FileReader.Json
{
    /// <summary>
    /// A JSON file reader that handles forwards compatibility across model versions.
    /// It attempts to read from a file with the model passed in, and if any issues are found in parsing
    /// attempts to read with the <see cref="IVersionedJsonModel"/> that the model is built off of.
    /// </summary>
    public class ForwardsCompatibleJsonReader<T>
    {
        private readonly string _filePath;

        private readonly JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// Constructs a new <see cref="ForwardsCompatibleJsonReader{T}"/>.
        /// </summary>
        /// <param name="filePath">The original path of the file to read from, as passed in from client code.</param>
        /// <param name="jsonSerializerOptions">Parameters for the json serializer, which should make use of the versioned json converters.</param>
        public ForwardsCompatibleJsonReader(string filePath, JsonSerializerOptions jsonSerializerOptions)
        {
            // Holds the base path, and GetCurrentPath derives the newer-format file name from it.
            _filePath = filePath;
            _jsonSerializerOptions = jsonSerializerOptions;
        }

        /// <summary>
        /// Attempts to read the file at the current path version, falls back to the original path if no file exists.
        /// </summary>
        /// <returns>If the <see cref="ForwardParsedModel{T}.Value"/> was parsed with the latest version.</returns>
        public IForwardParsedModel<T> Read()
        {
            // The newer file is tried first, and the older base file is only used when that one is
            // missing or cannot be parsed.
            var currentPath = GetCurrentPath(_filePath);
            if (File.Exists(currentPath))
            {
                try
                {
                    // this permits reading future versions that only have minor differences with old versions
                    var reader = new Utf8JsonFileReader<T>(currentPath, _jsonSerializerOptions);
                    var value = reader.Read();
                    return new ForwardParsedModel<T>
                    {
                        Value = value,
                        CurrentVersion = true
                    };
                }
                catch (JsonException)
                {
                    // When the newer file exists but cannot be parsed, the result is marked as not
                    // current, so callers do not overwrite a file they could not fully read.
                    return ReadOldVersion(canSave: false);
                }
            }
            else
            {
                // When there is no newer file yet, a value read from the old file may be saved as
                // the current version.
                return ReadOldVersion(canSave: true);
            }
        }

        /// <summary>
        /// Attempts to read using the previous version of the targeted file.
        /// </summary>
        /// <param name="canSave">If the current version has been successfully read.</param>
        /// <returns>If the <see cref="ForwardParsedModel{T}.Value"/> was parsed with the latest version.</returns>
        public IForwardParsedModel<T> ReadOldVersion(bool canSave)
        {
            // Any JsonException or missing-file error here is not caught and goes to the caller.
            var reader = new Utf8JsonFileReader<T>(_filePath, _jsonSerializerOptions);
            var value = reader.Read();
            return new ForwardParsedModel<T>
            {
                Value = value,
                CurrentVersion = canSave
            };
        }

        /// <summary>
        /// Returns the current file path version, with the app version pre-pended.
        /// </summary>
        /// <param name="filePath">A given file path, such as 'Configuration/Metrics.json'</param>
        /// <returns>The current file path version, such as 'Configuration/2Metrics.json'</returns>
        public static string GetCurrentPath(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            // Adds a "2" in front of the file name and keeps the extension, so
            // "Configuration/Metrics.json" becomes "Configuration/2Metrics.json".
            return Path.Combine(fileInfo.DirectoryName, "2" + Path.GetFileNameWithoutExtension(fileInfo.Name) + fileInfo.Extension);
        }
    }
}
