/*
 * Builds a byte array by appending values in BitConverter's byte order, which follows the
 * machine's endianness. Reserve appends zeros that Update can later overwrite in place. For
 * example, Reserve(4), then more Adds, then Update(start, BitConverter.GetBytes(n)).
 */
namespace FileUtility.File_Writers.Utility;
internal class DataBuffer
{
    private readonly List<byte> _data = new();
    public int GetLength()
    {
        return _data.Count;
    }
    public byte[] GetBytes()
    {
        return _data.ToArray();
    }
    public void Reserve(int n = 1)
    {
        for (int i = 0; i < n; i += 1)
            _data.Add(0);
    }
    public void Add(byte val)
    {
        _data.Add(val);
    }
    public void Add(UInt16 val)
    {
        _data.AddRange(BitConverter.GetBytes(val));
    }
    public void Add(Int16 val)
    {
        _data.AddRange(BitConverter.GetBytes(val));
    }
    public void Add(Int32 val)
    {
        _data.AddRange(BitConverter.GetBytes(val));
    }
    public void Add(Int64 val)
    {
        _data.AddRange(BitConverter.GetBytes(val));
    }
    public void Add(Double val)
    {
        _data.AddRange(BitConverter.GetBytes(val));
    }
    public void Add(Single val)
    {
        _data.AddRange(BitConverter.GetBytes(val));
    }
    public void Add(Byte[] val)
    {
        _data.AddRange(val);
    }
    /// <summary>
    /// Writes over existing bytes without growing the list; writing past the current length throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void Update(int byteIndex, byte[] val)
    {
        for (int i = 0; i < val.Length; i++)
        {
            _data[byteIndex + i] = val[i];
        }
    }
}
