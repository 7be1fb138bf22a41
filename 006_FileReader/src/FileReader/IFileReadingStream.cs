namespace FileReader;

/// <summary>
/// The stream used by the <see cref="FileReader"/> to read the file as <see cref="IFile"/>.
/// </summary>
public interface IFileReadingStream : IDisposable
{
    /// <summary>
    /// The path of the file being read.
    /// </summary>
    string FilePath { get; }


    /// <summary>
    /// Gets the current position (in bytes) of the cursor.
    /// </summary>
    long GetCursorPosition();

    /// <summary>
    /// Sets the position of the cursor to given value.
    /// </summary>
    void SetCursorPosition(long position);

    /// <summary>
    /// Reads the next byte from the stream and sets the cursor to the next byte.
    /// </summary>
    /// <returns>If the next byte is <c>NOT</c> 0, <b>returns <c>true</c></b>, otherwise returns <c>false</c></returns>
    bool GetBool();

    /// <summary>
    /// Reads a single byte from the stream and sets the cursor to the next pos.
    /// </summary>
    /// <returns>The byte read.</returns>
    byte GetByte();

    /// <summary>
    /// Reads bytes from the stream and sets the pos of the cursor to the next byte.
    /// </summary>
    /// <param name="numBytes">The amount of bytes to read, position of the cursor will be set to the next byte.</param>
    /// <returns>The bytes read.</returns>
    byte[] GetBytes(int numBytes);

    /// <summary>
    /// Reads bytes from the filestream and loads it into the array provided. Sets the position of the cursor to the next byte.
    /// </summary>
    /// <param name="bytes">The byte array to load the read information.</param>
    /// <param name="offset">The position in <paramref name="bytes"/> at which to start loading.</param>
    /// <param name="count">The amount of bytes to read, position of the cursor will be set to the next byte.</param>
    void ReadBytes(byte[] bytes, int offset, int count);

    /// <summary>
    /// Reads 8 bytes and converts it into a <see cref="Double"/> and sets the pos of the cursor to the next byte after the last one read.
    /// </summary>
    /// <returns>A <see cref="Double"/> read from the stream.</returns>
    double GetDouble();

    /// <summary>
    /// Reads 4 bytes and converts it into a <see cref="float"/> and sets the pos of the cursor to the next byte after the last one read.
    /// </summary>
    /// <returns>A <see cref="float"/> read from the stream.</returns>
    float GetFloat();

    /// <summary>
    /// Reads 2 bytes and converts it into a <see cref="int"/> and sets the pos of the cursor to the next byte after the last one read.
    /// </summary>
    /// <returns>An <see cref="int"/> read from the stream.</returns>
    int GetShort();

    /// <summary>
    /// Reads 4 bytes and converts it into a <see cref="int"/> and sets the pos of the cursor to the next byte after the last one read.
    /// </summary>
    /// <returns>An <see cref="int"/> read from the stream.</returns>
    int GetInt();

    /// <summary>
    /// Reads 8 bytes and converts it into a <see cref="long"/> and sets the pos of the cursor to the next byte after the last one read.
    /// </summary>
    /// <returns>A <see cref="long"/> read from the stream.</returns>
    long GetLong();

    /// <summary>
    /// Reads <paramref name="len"/> number of bytes and converts it into a <see cref="string"/>.
    /// </summary>
    /// <param name="len">The number of bytes to read.</param>
    /// <returns>A string read from the stream.</returns>
    string GetString(int len);

    /// <summary>
    /// Reads 2 bytes and converts it into a <see cref="ushort"/> and sets the pos of the cursor to the next byte after the last one read.
    /// </summary>
    /// <returns>A <see cref="ushort"/> read from the stream.</returns>
    ushort GetUShort();

    /// <summary>
    /// Reads 4 bytes and converts it into a <see cref="int"/> and sets the pos of the cursor to the next byte after the last one read.
    /// </summary>
    /// <returns>An <see cref="int"/> read from the stream.</returns>
    int GetUInt();

    /// <summary>
    /// Skips <paramref name="numberOfBytesToSkip"/> from the current position.
    /// </summary>
    void SkipBytes(int numberOfBytesToSkip);
}
