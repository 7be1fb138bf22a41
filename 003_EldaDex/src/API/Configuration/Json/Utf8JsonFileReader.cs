/*
 * Reads a whole file into memory and deserializes it as T with the given options. Any failure,
 * such as a missing file or bad JSON, is logged and turned into a new T, so callers get a default
 * object rather than an exception.
 */
using EldaDex.Utility;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text.Json;

namespace EldaDex.API.Configuration.Json
{
    internal class Utf8JsonFileReader<T> where T : new()
    {
        private readonly ILogger<Utf8JsonFileReader<T>> _logger;
        private readonly string _filePath;
        private readonly JsonSerializerOptions _jsonSerializerOptions;

        public Utf8JsonFileReader(
            ILogger<Utf8JsonFileReader<T>> logger,
            string filePath,
            JsonSerializerOptions jsonSerializerOptions
        )
        {
            _logger = logger;
            _filePath = filePath;
            _jsonSerializerOptions = jsonSerializerOptions;
        }

        public T Read()
        {
            try
            {
                byte[] fileData;
                using (var stream = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
                {
                    // The stream is closed before parsing, so the file is not held open during
                    // deserialization.
                    fileData = ReadFileData(stream);
                }

                var utf8JsonReader = new Utf8JsonReader(fileData);
                return JsonSerializer.Deserialize<T>(ref utf8JsonReader, _jsonSerializerOptions);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Could not read JSON file '{filePath}'", _filePath);
                return new T();
            }
        }

        /// <summary>
        /// Reads in a loop because a single Read may return fewer bytes than asked for. For a
        /// 10-byte file read as 6 bytes and then 4, the offset moves from 0 to 6.
        /// </summary>
        private static byte[] ReadFileData(FileStream stream)
        {
            byte[] bytes = new byte[stream.Length];
            int totalBytes = (int)stream.Length;
            int bytesRead = 0;
            while (totalBytes > 0)
            {
                var read = stream.Read(bytes, bytesRead, totalBytes);
                // If the stream ends early, the rest of the buffer stays zero-filled.
                if (read == 0) break;

                bytesRead += read;
                totalBytes -= read;
            }

            return bytes;
        }

        public void Dispose()
        {
        }
    }
}
