/*
 * Models one C3D parameter and accumulates its value as raw bytes. The constructor fixes name,
 * group, lock state, data type and description, and SetDimensions records the array shape. The
 * typed AddData overloads append bytes only when their element type matches DataType, and the
 * first call discards the placeholder zero byte. GetNextSectionPointer and GetParameterSize derive
 * record sizes from the current dimensions, data and the ASCII lengths of description and name.
 */
using System.Text;

namespace FileUtility.C3DUtility;
/// <summary>
/// Class that represents a single C3D file parameter
/// </summary>
internal class C3DParameter
{
  /// <summary>
  /// These values follow the C3D data type codes: the positive ones equal element sizes in bytes
  /// and Char is marked by -1.
  /// </summary>
  public enum ParameterDataType
  {
    Char = -1,
    Byte = 1,
    Int = 2,
    FloatPoint = 4,
  };
  public string Name { get; internal set; }
  public string Description { get; internal set; }
  public byte GroupID { get; internal set; }
  public bool IsLocked { get; internal set; }
  public ParameterDataType DataType { get; internal set; } = ParameterDataType.Byte;
  public byte DimensionsCount { get; internal set; }
  public byte[] Dimensions { get; internal set; } = new byte[0];
  /// <summary>
  /// Starts with one zero byte so a parameter that never receives data still has one data byte.
  /// </summary>
  public List<byte> Data { get; internal set; } = new List<byte>(1) { 0 };
  /// <summary>
  /// True until the first AddData call, which then clears the placeholder byte.
  /// </summary>
  private bool _firstDataAdd;

  public C3DParameter(string name, byte groupid, ParameterDataType dataytype = ParameterDataType.Byte, bool locked = true, string description = " ")
  {
    this.Name = name;
    this.GroupID = groupid;
    this.IsLocked = locked;
    this.DataType = dataytype;
    this.Description = description;
    _firstDataAdd = true;
  }

  /// <summary>
  /// Count and array are stored as given, with no check that dimCount equals dimensions.Length.
  /// </summary>
  public void SetDimensions(byte dimCount, byte[] dimensions)
  {
    DimensionsCount = dimCount;
    Dimensions = dimensions;
  }

  public ushort GetNextSectionPointer()
  {
    // Example: two dimensions, 6 data bytes and a 3-character description give 5+2+6+3 = 16; the
    // sum is cast to ushort.
    return (ushort)(5 + Dimensions.Count() + Data.Count + Encoding.ASCII.GetBytes(this.Description).Length);
  }

  public int GetParameterSize()
  {
    // Example: name "RATE" with the section above gives 4+2+16 = 22.
    return Encoding.ASCII.GetBytes(Name).Length + 2 + GetNextSectionPointer();
  }

  public void AddData(params string[] data)
  {
    // Each overload throws unless DataType matches its element type.
    if (DataType != ParameterDataType.Char) throw new ArgumentException($"Parameter expected to be type {DataType}.");
    // The first add clears the placeholder; later adds append.
    if(_firstDataAdd) { Data.Clear(); }
    _firstDataAdd = false;

    foreach (var d in data)
    {
      // Strings are joined with no separator or padding, so "AB" and "C" give the bytes of "ABC";
      // non-ASCII characters become '?'.
      foreach (var c in Encoding.ASCII.GetBytes(d))
      {
        Data.Add(c);
      }
    }
  }

  public void AddData(params byte[] data)
  {
    if (DataType != ParameterDataType.Byte) throw new ArgumentException($"Parameter expected to be type {DataType}.");
    if (_firstDataAdd) { Data.Clear(); }
    _firstDataAdd = false;

    Data.AddRange(data);
  }

  public void AddData(params int[] data)
  {
    if (DataType != ParameterDataType.Int) throw new ArgumentException($"Parameter expected to be type {DataType}.");
    if (_firstDataAdd) { Data.Clear(); }
    _firstDataAdd = false;

    foreach (var d in data)
    {
      // Only the first two bytes of each int are kept, so on little-endian hosts 70000 (0x11170)
      // is stored as 0x1170, which is 4464.
      var converted = BitConverter.GetBytes(d);
      Data.Add(converted[0]);
      Data.Add(converted[1]);
    }
  }

  public void AddData(params float[] data)
  {
    if (DataType != ParameterDataType.FloatPoint) throw new ArgumentException($"Parameter expected to be type {DataType}.");
    if (_firstDataAdd) { Data.Clear(); }
    _firstDataAdd = false;

    foreach (var d in data)
    {
      // Each float adds four bytes in host byte order.
      Data.AddRange(BitConverter.GetBytes(d));
    }
  }

  public void ClearData()
  {
    // Does not restore the placeholder or reset the first-add flag, so later adds append to an
    // empty list.
    Data.Clear();
  }
}
