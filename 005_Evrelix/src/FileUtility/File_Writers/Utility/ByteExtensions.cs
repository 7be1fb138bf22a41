/*
 * Only sets bits: passing false leaves the byte unchanged rather than clearing the bit.
 */
namespace FileUtility.File_Writers.Utility;

public static class ByteExtensions
{
    public static byte SetBit(this byte self, int bitIndex, bool value) =>
        (byte)(self | Convert.ToByte(value) << bitIndex);
}
