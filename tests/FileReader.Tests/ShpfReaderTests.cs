/*
 * Tests the shpf, hpf and tabbed text readers against files built by TestFiles. Open takes the
 * reader's single trial, passes its information into a TrialBuilder and builds a FileTrial. Even
 * with metadataOnly set, samples can still be read afterwards through the trial's DataStream.
 */
using FileReader.Exceptions;
using FileReader.Hpf;
using FileReader.Other;
using FileReader.Shpf;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models;
using static FileReader.Tests.TestFiles;

namespace FileReader.Tests;

public class ShpfReaderTests
{
    /// <summary>
    /// Single makes any reader that yields zero or several trials fail the test.
    /// </summary>
    private static FileTrial Open(IFileReader reader, bool metadataOnly) =>
        reader.ReadFile(metadataOnly).Single().InformationTransfer(new FileTrial.TrialBuilder()).Build();

    [Fact]
    public void OpensShpfTrialWithMetadataComponentsChannelsAndSamples()
    {
        using var reader = new ShpfReader(new FileReadingStream(WriteShpf()));
        var trial = Open(reader, metadataOnly: false);

        // DateTime equality compares ticks only. The file stores UTC ticks of a local time, so the
        // reader must give back that same local time.
        Assert.Equal(RecordDate, trial.RecordDate);
        Assert.False(trial.IsStartTriggerEnabled);
        // WriteShpf writes 3 frames by default.
        Assert.Equal(3, trial.TotalNumFrames);
        var component = Assert.Single(trial.Components);
        // These values mirror the ones WriteShpf writes into the component and channel records.
        Assert.Equal((ComponentGuid, 42, "Sensor 1", "1.2", ComponentSource.Rf), (component.Guid, component.SensorId, component.Name, component.Firmware, component.Source));
        var channel = Assert.Single(component.Channels);
        Assert.Equal((FixedChannel, "EMG", ChannelType.EMG, Unit.MILLIVOLTS, 100.0, true), (channel.Guid, channel.Name, channel.ChannelType, channel.Units, channel.SampleRate, channel.DisplayChannel));
        // Two samples per frame over three frames, each valued f*10+s, give 0, 1, 10, 11, 20, 21.
        Assert.Equal(new[] { 0.0, 1, 10, 11, 20, 21 }, channel.GetYData(trial.DataStream));
    }

    [Fact]
    public void ReadsFramesAtRandomFromFixedAndVariableChannels()
    {
        using var reader = new ShpfReader(new FileReadingStream(WriteShpf(frames: 250, withVariableChannel: true)));
        var stream = Open(reader, metadataOnly: true).DataStream;

        // The frames are visited out of order to check random access into the data.
        foreach (var frame in new[] { 230, 5, 120 })
        {
            // GetData(frame, 1) returns a list of one frame, keyed by channel Guid.
            var data = stream.GetData(frame, 1)[0];
            Assert.Equal(Sample(FixedChannel, frame, 1), data[FixedChannel].samples[1]);
            // WriteShpf stores the variable channel's count as a byte (f+1), which the modulo
            // mirrors. With 250 frames it never wraps. Frame 5 yields six samples, 150 through
            // 155.
            Assert.Equal(Enumerable.Range(0, frame % 256 + 1).Select(s => Sample(VariableChannel, frame, s)), data[VariableChannel].samples);
        }
    }

    [Fact]
    public void ConvertsFramesToTimeValuePairsFromTheStartTrigger()
    {
        // The start trigger offset is set to 500 in place of the 0xffff default.
        using var reader = new ShpfReader(new FileReadingStream(WriteShpf(startTriggerOffset: 500)));
        var trial = Open(reader, metadataOnly: false);

        var xy = trial.GetChannelXyData(FixedChannel.ToString());

        Assert.True(trial.IsStartTriggerEnabled);
        Assert.Equal(500, trial.StartTriggerOffset);
        // The y data is unaffected by the trigger offset.
        Assert.Equal(new[] { 0.0, 1, 10, 11, 20, 21 }, xy.yData);
        // The expected times step by 0.01 s, the 100 Hz rate, and start at -0.0005. Sample 5 is
        // therefore 0.05 - 0.0005 = 0.0495.
        Assert.Equal(-0.0005, xy.xData[0], 9);
        Assert.Equal(0.0495, xy.xData[5], 9);
    }

    [Fact]
    public void OlderVersionsGetTheSameGuidsOnEveryRead()
    {
        // Version 4 files do not supply the channel Guid the reader returns. The test checks that
        // the value differs from the written Guid but is the same on every read.
        var path = WriteShpf(version: 4);
        Guid Read() { using var reader = new ShpfReader(new FileReadingStream(path)); return Open(reader, true).Components[0].Channels[0].Guid; }

        Assert.Equal(Read(), Read());
        Assert.NotEqual(FixedChannel, Read());
    }

    [Fact]
    public void OlderVersionsTellApartComponentsSharingASensorId()
    {
        // WriteShpf gives both components sensor id 42 and the same channel Guid.
        using var reader = new ShpfReader(new FileReadingStream(WriteShpf(version: 4, components: 2)));
        var trial = Open(reader, metadataOnly: false);

        var channels = trial.Components.Select(c => c.Channels.Single()).ToList();
        Assert.Equal(2, channels.Select(c => c.Guid).Distinct().Count());
        // Every component's channel gets the same fixed samples, because WriteShpf writes
        // identical values per component in each frame.
        Assert.All(channels, c => Assert.Equal(new[] { 0.0, 1, 10, 11, 20, 21 }, c.GetYData(trial.DataStream)));
    }

    [Fact]
    public void RejectsUnsupportedVersionsAndTruncatedFiles()
    {
        // Version 2 is refused even when only metadata is requested.
        using (var reader = new ShpfReader(new FileReadingStream(WriteShpf(version: 2))))
            Assert.Throws<UnsupportedVersionException>(() => reader.ReadFile(true));

        var truncated = WriteShpf();
        // The file is cut to its first 30 bytes.
        File.WriteAllBytes(truncated, File.ReadAllBytes(truncated)[..30]);
        using (var reader = new ShpfReader(new FileReadingStream(truncated)))
            Assert.Throws<FileReadingException>(() => reader.ReadFile(true));

        var notShpf = TempPath(".shpf");
        File.WriteAllText(notShpf, "plain text, not a trial");
        using (var reader = new ShpfReader(new FileReadingStream(notShpf)))
            Assert.Throws<FileReadingException>(() => reader.ReadFile(true));
    }

    [Fact]
    public void OpensHpfTrialGroupingChannelsByComponentName()
    {
        using var reader = new HpfReader(new FileReadingStream(WriteHpf()));
        var trial = Open(reader, metadataOnly: false);

        var component = Assert.Single(trial.Components);
        Assert.Equal("Sensor 1", component.Name);
        // A channel named "Sensor 1: EMG" becomes channel "EMG" of component "Sensor 1", in
        // DataIndex order.
        Assert.Equal(new[] { "EMG", "ACC" }, component.Channels.Select(c => c.Name));
        // Four samples at two samples per frame give two frames.
        Assert.Equal(2, trial.TotalNumFrames);
        // ACC has DataIndex 1, and its values are the last four floats WriteHpf writes.
        Assert.Equal(new[] { -1.0, -2, -3, -4 }, component.Channels[1].GetYData(trial.DataStream));
        Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), trial.RecordDate);
    }

    [Fact]
    public void ImportsTabbedTextIntoGroupedComponents()
    {
        var columns = new[] { "X", "RFDI1", "RFDI2", "RFDI3", "RFDI4", "LFDI1", "LFDI2", "LFDI3", "LFDI4", "LTA1", "LTA2", "LTA3", "LTA4", "Knee" };
        // Thirty rows, where cell c of row r holds r*100+c, so the Knee column (c = 13) holds 13,
        // 113 and so on up to 2913.
        var rows = Enumerable.Range(0, 30).Select(r => string.Join('\t', columns.Select((_, c) => (r * 100 + c).ToString())));
        var path = TempPath(".txt");
        // The data rows follow a title, three header lines, the column line and an empty line.
        File.WriteAllLines(path, new[] { "demo", "h1", "h2", "h3", string.Join('\t', columns), "" }.Concat(rows));

        using var reader = new TabbedTextReader(path);
        var trial = Open(reader, metadataOnly: false);

        // The numbered columns sharing a prefix are expected as one component per prefix, in the
        // order shown.
        Assert.Equal(new[] { "RFD Galileo", "LFD Galileo", "LTA Galileo", "Time", "Knee" }, trial.Components.Select(c => c.Name));
        Assert.Equal(2, trial.TotalNumFrames);
        var knee = trial.Components[4].Channels[0].GetYData(trial.DataStream);
        // 54 samples is two frames of 27. Only 30 were written, so the trailing ones read as 0.
        Assert.Equal(54, knee.Length);
        Assert.Equal((13, 2913, 0), (knee[0], knee[29], knee[53]));
    }
}
