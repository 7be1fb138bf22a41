using FileReader.Shpf.Enums;
using FileUtility;
using FileUtility.File_Writers;
using FileUtility.Tests;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileManager.Tests;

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
        var component = new TestComponent("Sensor 1", [new TestChannel(Emg, "EMG 1", 200, 2)]);
        var frames = Enumerable.Range(0, Frames).Select(f => new Dictionary<Guid, (ushort, List<double>)>
        {
            [Emg] = (0, [2 * f, 2 * f + 1]),
        }).ToArray();
        var parameters = new ShpfFileParameters(EvrelixApplication.TrignoDiscover, 1, isStartTriggerEnabled: false);
        parameters.GenerateShpf(new ShpfWriter(_ => { }, parameters, path), [frames], [component], 0, 0);
        return path;
    }
}
