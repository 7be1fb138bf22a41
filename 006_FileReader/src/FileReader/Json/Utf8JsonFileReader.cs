using System.Text.Json;

namespace FileReader.Json
{
    /// <summary>
    /// This file reader using the Utf8JsonReader. This reader is suppossed to have better performance
    /// because it deals with byte, rather than having to convert bytes to UTF16 string
    /// </summary>
    internal class Utf8JsonFileReader<T> : IJsonFileReader<T>
    {
        private readonly string _filePath;
        private readonly JsonSerializerOptions _jsonSerializerOptions;

        public Utf8JsonFileReader(string filePath, JsonSerializerOptions jsonSerializerOptions)
        {
            _filePath = filePath;
            _jsonSerializerOptions = jsonSerializerOptions;
        }

        /// <summary>
        /// The whole file is loaded into memory before parsing, so memory use grows with file size.
        /// </summary>
        public T Read()
        {
            // Reads the file into a byte array
            byte[] fileDataBuffer;
            // The stream is closed before parsing, since the buffer is all the parser needs.
            using (var fileStream = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
            {
                fileDataBuffer = ReadFileData(fileStream);
            }
            // Create a reader using the buffer
            var utf8Reader = new Utf8JsonReader(fileDataBuffer);

            // A JSON null literal yields null here despite the non-null assertion.
            return JsonSerializer.Deserialize<T>(ref utf8Reader, _jsonSerializerOptions)!;
        }

        private static byte[] ReadFileData(FileStream stream)
        {
            // Stream.Read may return fewer bytes than asked, so the loop keeps reading until the
            // length is filled or zero is returned.
            byte[] buffer = new byte[stream.Length];
            // The cast limits files to int.MaxValue bytes.
            int offset = (int)stream.Length;
            int bytesRead = 0;

            while (offset > 0)
            {
                int read = stream.Read(buffer, bytesRead, offset);
                // On an early end of stream, the unread tail of the buffer stays zero-filled.
                if (read == 0)
                    break;
                else
                {
                    bytesRead += read;
                    offset -= read;
                }
            }

            return buffer;
        }

        public void Dispose()
        {
        }
    }
}
