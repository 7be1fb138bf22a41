/*
 * Serializes one object to UTF-8 JSON and writes it to a file, replacing the previous contents.
 * The file is opened in the constructor and closed at the end of Write, so each instance writes
 * only once.
 */
using System;
using System.IO;
using System.Text.Json;

namespace EldaDex.API.Configuration.Json
{
    internal class Utf8JsonFileWriter<T> : IDisposable
    {
        private readonly FileStream _fileStream;
        private readonly bool _useIndentedFormatting;
        private bool _disposedValue;

        public Utf8JsonFileWriter(string filePath, bool useIndentedFormatting = false)
        {
            _fileStream = new(filePath, FileMode.OpenOrCreate);
            _useIndentedFormatting = useIndentedFormatting;
        }

        public void Write(T fileData)
        {
            // OpenOrCreate keeps the old content, so the file is truncated first. Otherwise a
            // shorter new JSON would leave a tail of the old text behind it.
            if (_fileStream.Length > 0) _fileStream.SetLength(0);

            var serializationOptions = new JsonSerializerOptions()
            {
                WriteIndented = _useIndentedFormatting
            };

            var bytes = JsonSerializer.SerializeToUtf8Bytes(fileData, serializationOptions);
            _fileStream.Write(bytes, 0, bytes.Length);
            _fileStream.Close();
        }

        /// <summary>
        /// The _disposedValue flag makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _fileStream?.Dispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
