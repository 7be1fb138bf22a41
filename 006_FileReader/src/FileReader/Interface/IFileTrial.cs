using FileReader.Shpf.DataStream;

namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading a trial in a file.
/// </summary>
public interface IFileTrial : IDisposable
{
    /// <summary>
    /// Gets the Output <see cref="IDataStream"/> which streams all of the channels read from this trial.
    /// </summary>
    IDataStream DataStream { get; }

    /// <summary>
    /// Gets whether Start Trigger is enabled for this trial.
    /// </summary>
    bool IsStartTriggerEnabled { get; }

    /// <summary>
    /// Gets whether Stop Trigger is enabled for this trial.
    /// </summary>
    bool IsStopTriggerEnabled { get; }

    /// <summary>
    /// Gets the Date that this trial was recorded.
    /// </summary>
    DateTime RecordDate { get; }

    /// <summary>
    /// Gets how long the variables "part of" the trigger are allowed to wait before being sent. This is 0 if Start Trigger is disabled.
    /// </summary>
    ushort StartTriggerOffset { get; }

    /// <summary>
    /// Gets how long the variables "part of" the trigger are allowed to wait before being sent. This is 0 if Stop Trigger is disabled.
    /// </summary>
    ushort StopTriggerOffset { get; }

    /// <summary>
    /// Gets how long the trial takes to stream.
    /// </summary>
    double CollectionLength { get; }

    /// <summary>
    /// Gets the <see cref="FileComponent"/> that were recorded in a file. Example: Trigno IM EMG, Trigno Accelerometer, Trigno Gyro, Trigno Magnetometer
    /// </summary>
    IEnumerable<IFileComponent> FileComponents { get; }

}
