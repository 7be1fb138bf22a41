using static FileReader.Shpf.DataStream.IDataStream;
namespace FileReader.Shpf.DataStream;

/// <summary>
/// Interface used to stream channels read in by this SDK.
/// </summary>
public interface IDataStream : IDisposable
{
	/// <summary>
	/// The number of samples streamed in one wave.
	/// </summary>
	int TotalNumFrames { get; }

	/// <summary>
	/// The number of total frame concatenations in the file.
	/// </summary>
	int TotalNumConcatenatedFrames { get; }

	/// <summary>
	/// The number of samples streamed in one wave.
	/// </summary>
	int FrameConcatenationLength { get; }

	/// <summary>
	/// Loads the provided amount of frames from the start number indicated.
	/// </summary>
	/// <param name="frameIndex">Starting frame number</param>
	/// <param name="numConcatenatedFrames">How many frame collections to load</param>
	Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames);

	/// <summary>
	/// Loads the provided amount of frames from the start number indicated.
	/// </summary>
	/// <param name="frameIndex">Starting frame number</param>
	/// <param name="numConcatenatedFrames">How many frame collections to load</param>
	/// <param name="channelGuids">Which channel guids load from</param>
	Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids);
}
