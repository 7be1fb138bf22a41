/*
 * Tells whether the bit at bitIndex is set, counting from the least significant bit.
 */
namespace FileReader.Utility
{
    internal static class ByteExtensions
    {
        public static bool IsBitSet(this byte b, int bitIndex)
        {
            return (b & (1 << bitIndex)) != 0;
        }
    }
}
