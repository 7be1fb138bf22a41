/*
 * Turns a list of double samples and a 16-bit offset into a byte array.
 */
namespace FileUtility.File_Writers;

public interface IDataByteConverter
{
  byte[] ConvertDataToBytes(UInt16 offset, List<double> samples);

}
