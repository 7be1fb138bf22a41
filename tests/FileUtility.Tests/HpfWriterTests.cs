/*
 * Exports a trial to HPF with HPFWriter, reads the file back with HpfReader and compares channels,
 * units, sample rates and sample values. The tests cover the legacy rate-preserving mode, a custom
 * link resampling rate, and microvolt channels of two channel types. Test channels change single
 * IFileChannel members by re-implementing the interface on records derived from TestChannel.
 */
using Evrelix.FileUtility.File_Writers.Interface;
using FileReader;
using FileReader.Hpf;
using FileReader.Interface;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models;
using FileUtility.File_Writers;

namespace FileUtility.Tests;

public class HpfWriterTests
{
    record HpfParameters(int ShpfVersion, IFileTrial Trial) : IHpfFileParameters;

    /// <summary>Writes the trial as HPF and reads the file back.</summary>
    static FileTrial WriteAndRead(IFileTrial trial, HPFWriter.LinkResampling linkSampling, double linkFreq = 0)
    {
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.hpf");
        // The 7 is passed as the SHPF version in the parameters; the progress callback is ignored.
        new HPFWriter(_ => { }, path, new HpfParameters(7, trial), linkSampling, linkFreq);
        // Only the first trial in the file is read, then built into a FileTrial that the caller
        // disposes.
        return new HpfReader(new FileReadingStream(path)).ReadFile(false).First()
            .InformationTransfer(new FileTrial.TrialBuilder()).Build();
    }

    [Fact]
    public void WrittenHpfReadsBackWithChannelsUnitsAndSamples()
    {
        using var trial = TestTrial.Read(TestTrial.WriteShpf());
        using var hpf = WriteAndRead(trial, HPFWriter.LinkResampling.LegacyMaintainSampleRates);
        var channels = hpf.FileComponents.Single().FileChannels.ToList();
        Assert.Equal(["EMG 1", "ACC X"], channels.Select(c => c.Name));
        // The ACC channel uses the default of one sample per frame, hence 100 Hz, and the legacy
        // mode keeps both rates unchanged.
        Assert.Equal([200d, 100d], channels.Select(c => c.SampleRate));
        Assert.Equal(Unit.VOLTS, channels[0].Units);
        // 200 Hz is 3 samples per 0.0135 s frame, so the 40 EMG samples fill 13 whole frames.
        var emg = BuilderUtility.ReadAllFrames(hpf).SelectMany(f => f[channels[0].Guid].samples);
        // The source ramp runs 0 to 39, so the final sample, 39, is not read back.
        Assert.Equal(Enumerable.Range(0, 39).Select(i => (double)i), emg);
    }

    /// <summary>
    /// Listing IFileChannel again lets this record re-implement ChannelTiming, so code that goes
    /// through the interface sees LinkTiming instead of TestChannel's Fixed.
    /// </summary>
    record LinkTestChannel(Guid Guid) : TestChannel(Guid, "Link", 74, 1), IFileChannel
    {
        ChannelTiming IFileChannel.ChannelTiming => ChannelTiming.LinkTiming;
    }

    [Fact]
    public void CustomLinkRateWritesSecondsTimesRateSamples()
    {
        var link = Guid.NewGuid();
        // Each of the 20 frames holds one link sample equal to its frame number.
        var trial = TestTrial.InMemory(TestTrial.Frames, [new LinkTestChannel(link)], f => new() { [link] = (0, [f]) });

        using var hpf = WriteAndRead(trial, HPFWriter.LinkResampling.Linear_Custom, 200);
        // 0.27 s at 200 Hz is 54 samples, read back at 3 samples per 0.0135 s frame as 18 frames.
        Assert.Equal(18, hpf.DataStream.TotalNumFrames);
    }

    /// <summary>
    /// The name is the channel type's text; ChannelType and Units are re-implemented through
    /// IFileChannel so that both channels report microvolts.
    /// </summary>
    record MicrovoltTestChannel(Guid Guid, ChannelType Type) : TestChannel(Guid, Type.ToString(), 74, 1), IFileChannel
    {
        ChannelType IFileChannel.ChannelType => Type;
        Unit IFileChannel.Units => Unit.Microvolt;
    }

    [Fact]
    public void MicrovoltSamplesAreWrittenInTheUnitTheyAreLabelledWith()
    {
        var emg16 = Guid.NewGuid();
        var emg32 = Guid.NewGuid();
        // Both channels carry 1,000,000 µV in every frame.
        var trial = TestTrial.InMemory(TestTrial.Frames,
            [new MicrovoltTestChannel(emg16, ChannelType.EvrelixChannel16bit), new MicrovoltTestChannel(emg32, ChannelType.EvrelixChannel32bit)],
            f => new() { [emg16] = (0, [1000000]), [emg32] = (0, [1000000]) });

        using var hpf = WriteAndRead(trial, HPFWriter.LinkResampling.LegacyMaintainSampleRates);
        var channels = hpf.FileComponents.Single().FileChannels.ToList();
        var first = BuilderUtility.ReadAllFrames(hpf).First();
        // The 16-bit channel is labelled V, the 32-bit channel keeps its microvolts.
        Assert.Equal(1d, first[channels[0].Guid].samples.Single());
        Assert.Equal(Unit.Microvolt, channels[1].Units);
        Assert.Equal(1000000d, first[channels[1].Guid].samples.Single());
    }
}
