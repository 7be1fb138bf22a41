using FileReader.Interface;
using FileReader.Shpf.Enums;
using FileUtility;
using FileUtility.File_Writers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileManager.Tests;

record TestChannel(Guid Guid, string Name) : IFileChannel
{
    public double SampleRate => 200;
    public int SamplesPerFrame => 2;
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
    public Guid Guid { get; } = Guid.NewGuid();
    public int SensorId => 7;
    public int Type => 2;
    public int ModeId => 5;
    public int SensorNumber => 1;
    public ComponentSource Source => ComponentSource.Rf;
    public byte DIOSettings => 0;
    public string Firmware => "1.0";
}

/// <summary>
/// Writes, with 005's ShpfWriter, a trial of one sensor with one EMG channel: frame f holds the
/// samples 2f and 2f + 1.
/// </summary>
static class TestShpf
{
    public static readonly Guid Emg = Guid.NewGuid();
    public const int Frames = 10;

    public static string Write(string directory, string name = "walk")
    {
        var path = Path.Combine(directory, name + ".shpf");
        var component = new TestComponent("Sensor 1", [new TestChannel(Emg, "EMG 1")]);
        var frames = Enumerable.Range(0, Frames).Select(f => new Dictionary<Guid, (ushort, List<double>)>
        {
            [Emg] = (0, [2 * f, 2 * f + 1]),
        }).ToArray();
        var parameters = new ShpfFileParameters(EvrelixApplication.TrignoDiscover, 1, isStartTriggerEnabled: false);
        parameters.GenerateShpf(new ShpfWriter(_ => { }, parameters, path), [frames], [component], 0, 0);
        return path;
    }
}
