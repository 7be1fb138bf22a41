/*
 * Fixtures for the FileUtility tests: fixed-rate test channels, a sensor component, and trials
 * that are either written as SHPF and read back or held in memory. TestTrial.WriteShpf builds 20
 * frames of predictable ramp values, writes them with ShpfWriter and returns the path, which
 * TestTrial.Read then turns into a FileTrial. TestTrial.InMemory skips the file and wraps frames
 * from a callback in a MemoryDataStream.
 */
using FileReader;
using FileReader.Interface;
using FileReader.Shpf;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models;
using FileUtility;
using FileUtility.File_Writers;

namespace FileUtility.Tests;

/// <summary>
/// Every member apart from identity, name and rate is constant (Fixed timing, volts, a range of -1
/// to 1), and derived test records re-implement single IFileChannel members to vary them.
/// </summary>
record TestChannel(Guid Guid, string Name, double SampleRate, int SamplesPerFrame) : IFileChannel
{
    public ChannelOrigin Origin => default;
    public byte LocalChannelNumber => 0;
    public ChannelType ChannelType => ChannelType.EMG;
    public double InitialOffset => 0;
    public ChannelTiming ChannelTiming => ChannelTiming.Fixed;
    public Unit Units => Unit.VOLTS;
    public double RangeMin => -1;
    public double RangeMax => 1;
    public bool DisplayChannel => true;
    public bool LogThisChannel => true;
    public string InternalName => Name;
}

record TestComponent(string Name, IEnumerable<IFileChannel> FileChannels) : IFileComponent
{
    /// <summary>
    /// Each instance gets its own new Guid, while the sensor values below are constants.
    /// </summary>
    public Guid Guid { get; } = Guid.NewGuid();
    public int SensorId => 7;
    public int Type => 2;
    public int ModeId => 5;
    public int SensorNumber => 1;
    public ComponentSource Source => ComponentSource.Rf;
    public byte DIOSettings => 0;
    public string Firmware => "1.0";
}

/// <summary>A trial held in memory, at 0.0135 s a frame.</summary>
record MemoryTrial(IDataStream DataStream, IEnumerable<IFileComponent> FileComponents, bool IsStartTriggerEnabled, ushort StartTriggerOffset, bool IsStopTriggerEnabled) : IFileTrial
{
    public DateTime RecordDate => default;
    public ushort StopTriggerOffset => 0;
    /// <summary>
    /// Length in seconds is frames × 0.0135, so 20 frames give 0.27 s.
    /// </summary>
    public double CollectionLength => DataStream.TotalNumFrames * 0.0135;
    /// <summary>
    /// There is nothing to release, because the data lives in memory.
    /// </summary>
    public void Dispose() { }
}

/// <summary>
/// A trial of one sensor with an EMG channel at 2 samples per frame (200 Hz) and an ACC channel at
/// accSamplesPerFrame (100 Hz each): frame f holds EMG 2f, 2f + 1 and ACC 10f, 10f + 5. Written as
/// SHPF by ShpfWriter.
/// </summary>
static class TestTrial
{
    /// <summary>
    /// Static ids stay the same across every trial built in one run, so tests can index any frame
    /// with them.
    /// </summary>
    public static readonly Guid Emg = Guid.NewGuid();
    public static readonly Guid Acc = Guid.NewGuid();
    public const int Frames = 20;

    /// <summary>
    /// The triggers are enabled only when their offset is above 0, and each call writes to a new
    /// temporary .shpf file.
    /// </summary>
    public static string WriteShpf(ushort startTrigger = 0, ushort stopTrigger = 0, int accSamplesPerFrame = 1)
    {
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.shpf");
        var component = new TestComponent("Sensor 1", [
            new TestChannel(Emg, "EMG 1", 200, 2),
            new TestChannel(Acc, "ACC X", 100 * accSamplesPerFrame, accSamplesPerFrame)]);
        // Frame f holds EMG 2f and 2f + 1; ACC holds 10f + 5k for k from 0 to accSamplesPerFrame -
        // 1.
        var frames = Enumerable.Range(0, Frames).Select(f => new Dictionary<Guid, (ushort, List<double>)>
        {
            [Emg] = (0, [2 * f, 2 * f + 1]),
            [Acc] = (0, Enumerable.Range(0, accSamplesPerFrame).Select(k => 10d * f + 5 * k).ToList()),
        }).ToArray();
        var parameters = new ShpfFileParameters(EvrelixApplication.TrignoDiscover, 1,
            isStartTriggerEnabled: startTrigger > 0, isStopTriggerEnabled: stopTrigger > 0);
        // The frames are passed as the single entry of an outer array, matching the single
        // component passed alongside.
        parameters.GenerateShpf(new ShpfWriter(_ => { }, parameters, path), [frames], [component], startTrigger, stopTrigger);
        return path;
    }

    /// <summary>
    /// Reads the first trial in the file and builds a FileTrial, which callers dispose with using.
    /// </summary>
    public static FileTrial Read(string path) =>
        new ShpfReader(new FileReadingStream(path)).ReadFile(false).First()
            .InformationTransfer(new FileTrial.TrialBuilder()).Build();

    /// <summary>A trial of one sensor with these channels, whose frames are built by frame.</summary>
    public static MemoryTrial InMemory(int frames, IEnumerable<IFileChannel> channels,
        Func<int, Dictionary<Guid, (ushort, List<double>)>> frame, ushort startTrigger = 0, bool stopTrigger = false) =>
        new(new MemoryDataStream(Enumerable.Range(0, frames).Select(frame).ToArray(), frames, frames, 1),
            [new TestComponent("Sensor 1", channels)], startTrigger > 0, startTrigger, stopTrigger);
}
