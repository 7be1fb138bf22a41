/*
 * Reads binary values from a file in sequence. Each Get method takes its bytes from the current
 * cursor of one FileStream, which moves the cursor forward, and converts them with BitConverter
 * using the machine's native byte order. SetCursorPosition and SkipBytes also move the cursor, so
 * callers must read fields in the order the file lays them out. Disposing releases the stream.
 */
using System;
using System.IO;
using System.Text;

namespace FileReader
{
    public class FileReadingStream : IFileReadingStream, IDisposable
    {
        private FileStream _fileStream;

        /// <summary>
        /// FileMode.Open makes construction fail when the file does not exist, and the stream is
        /// opened for reading only.
        /// </summary>
        public FileReadingStream(string filePath)
            : this(new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
        }

        public FileReadingStream(FileStream fileStream)
        {
            _fileStream = fileStream;
        }

        /// <summary>
        /// GetString decodes its bytes as UTF-8.
        /// </summary>
        public static Encoding StringEncoding => Encoding.UTF8;

        public string FilePath => _fileStream.Name;

        public long GetCursorPosition() => _fileStream.Position;

        public void SetCursorPosition(long position) => _fileStream.Position = position;

        /// <summary>
        /// A negative count moves the cursor backwards.
        /// </summary>
        public void SkipBytes(int numberOfBytesToSkip) => _fileStream.Position += numberOfBytesToSkip;

        public bool GetBool()
        {
            var boolAsByteArray = GetBytes(1);
            // BitConverter.ToBoolean yields true for any nonzero byte.
            return BitConverter.ToBoolean(boolAsByteArray, 0);
        }

        public byte GetByte() => GetBytes(1)[0];

        public byte[] GetBytes(int numBytes)
        {
            var result = new byte[numBytes];
            // Reads numBytes starting at the cursor into a new array. For example, GetBytes(4)
            // moves the cursor from 10 to 14 when the file holds those bytes.
            _fileStream.Read(result, 0, numBytes);
            return result;
        }

        public void ReadBytes(byte[] bytes, int offset, int count)
        {
            _fileStream.Read(bytes, offset, count);
        }

        public int GetShort()
        {
            var shortAsByteArray = GetBytes(2);
            return BitConverter.ToInt16(shortAsByteArray, 0);
        }

        public ushort GetUShort()
        {
            var ushortAsByteArray = GetBytes(2);
            return BitConverter.ToUInt16(ushortAsByteArray, 0);
        }

        public int GetInt()
        {
            byte[] intAsByteArray = GetBytes(4);
            return BitConverter.ToInt32(intAsByteArray, 0);
        }

        public int GetUInt()
        {
            byte[] intAsByteArray = GetBytes(4);
            return BitConverter.ToInt32(intAsByteArray, 0);
        }

        public long GetLong()
        {
            byte[] longAsByteArray = GetBytes(8);
            return BitConverter.ToInt64(longAsByteArray, 0);
        }

        public double GetDouble()
        {
            byte[] doubleAsByteArray = GetBytes(8);
            return BitConverter.ToDouble(doubleAsByteArray, 0);
        }

        public float GetFloat()
        {
            byte[] floatAsByteArray = GetBytes(4);
            return BitConverter.ToSingle(floatAsByteArray, 0);
        }

        public string GetString(int len)
        {
            var currentStreamBuffer = GetBytes(len);
            // len counts bytes, not characters, so a multi-byte UTF-8 character uses several of
            // them.
            return StringEncoding.GetString(currentStreamBuffer, 0, len);
        }

        #region IDisposable Support

        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _fileStream.Dispose();
                }

                // The reference is cleared even when disposing is false. After that,
                // _disposedValue makes later calls do nothing.
                _fileStream = null;

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
