using System.IO;

namespace FileUtility.File_Writers;

public class FileWritingStream : IFileWritingStream
{
	private readonly FileStream _fileStream;
	public FileWritingStream(string filePath)
	{
		// Create truncates an existing file, so no old bytes stay past what is written.
		_fileStream = new FileStream(filePath, FileMode.Create);
	}

	public void Write(byte[] dataIn)
	{
		_fileStream.Write(dataIn);
	}

	public void Write(byte[] dataIn, long filePosition)
	{
		// The position is restored so header patches do not disturb the append point for frame
		// data.
		var fileStreamPosition = _fileStream.Position;
		_fileStream.Position = filePosition;

		Write(dataIn);

		_fileStream.Position = fileStreamPosition;
	}

	public void Close()
	{
		_fileStream.Close();
	}
}
