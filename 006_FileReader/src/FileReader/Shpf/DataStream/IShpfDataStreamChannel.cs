namespace FileReader.Shpf.DataStream;

/// <summary>
/// Channel used by the DataStream to Index it's Data Stream.
/// </summary>
public interface IShpfDataStreamChannel
{
    /// <summary>
    /// The unique identifier of this channel.
    /// </summary>
    Guid Guid { get; }
    /// <summary>
    /// The number of samples in one wave.
    /// </summary>
    int SamplesPerFrame { get; }
    /// <summary>
    /// Whether this channel is variable and does not have static timing.
    /// </summary>
    bool IsVariableChannel { get; }
}
