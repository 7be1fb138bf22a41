/*
 * Abstracts a file output that accepts byte writes, optionally at a given file position, and can
 * be closed.
 */
namespace FileUtility.File_Writers;

public interface IFileWritingStream
{
  void Close();
  void Write(byte[] dataIn);
  void Write(byte[] dataIn, long filePosition);
}
