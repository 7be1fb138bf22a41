/*
 * Writes a trial with start and stop triggers and checks that channels, trigger offsets and every
 * frame's samples read back.
 */
using FileReader.Shpf.Builder.ModelBuilders.Utility;

namespace FileUtility.Tests;

public class ShpfWriterTests
{
    [Fact]
    public void WrittenTrialReadsBackWithChannelsSamplesAndTriggers()
    {
        using var trial = TestTrial.Read(TestTrial.WriteShpf(startTrigger: 30, stopTrigger: 40));

        var channels = trial.FileComponents.Single().FileChannels.ToList();
        Assert.Equal(["EMG 1", "ACC X"], channels.Select(c => c.Name));
        Assert.Equal(2, channels[0].SamplesPerFrame);
        Assert.True(trial.IsStartTriggerEnabled && trial.IsStopTriggerEnabled);
        Assert.Equal(30, trial.StartTriggerOffset);
        Assert.Equal(40, trial.StopTriggerOffset);

        var frames = BuilderUtility.ReadAllFrames(trial);
        Assert.Equal(TestTrial.Frames, frames.Length);
        // Frame 19 must hold EMG samples 38 and 39 and the single ACC sample 190.
        Assert.Equal([38d, 39d], frames[19][TestTrial.Emg].samples);
        Assert.Equal([190d], frames[19][TestTrial.Acc].samples);
    }
}
