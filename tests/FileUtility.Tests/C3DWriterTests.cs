/*
 * Writes a test trial as a C3D file and checks raw bytes at the offsets the C3D header layout
 * defines, where each 16-bit word n sits at byte 2(n - 1). The first test traces the header fields
 * and one frame of interleaved analog floats. The second checks the first header event time for a
 * recording longer than 65535 frames.
 */
using Evrelix.FileUtility.File_Writers.Interface;
using FileReader.Interface;

namespace FileUtility.Tests;

public class C3DWriterTests
{
    /// <summary>
    /// Supplies the writer's inputs: a return sample rate, no event markers and the trial to
    /// export.
    /// </summary>
    record C3DParameters(double ReturnSampleRate, IEnumerable<IFileEventMarker> EventMarkers, IFileTrial Trial) : IC3DFileParameters;

    [Fact]
    public void WritesHeaderAndInterleavedAnalogFrames()
    {
        using var trial = TestTrial.Read(TestTrial.WriteShpf(accSamplesPerFrame: 2));
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.c3d");

        // The constructor alone produces the file, which is read straight afterwards; the progress
        // callback is ignored.
        new C3DWriter(_ => { }, path, new C3DParameters(200, [], trial));

        var bytes = File.ReadAllBytes(path);
        ushort Word(int at) => BitConverter.ToUInt16(bytes, at);
        // Byte 1 holds the C3D key value 0x50.
        Assert.Equal(0x50, bytes[1]);
        Assert.Equal(4, Word(4));                      // 2 samples x 2 channels per frame
        Assert.Equal(1, Word(6));                      // first frame
        Assert.Equal(TestTrial.Frames, Word(8));       // last frame
        Assert.Equal(2, Word(18));                     // analog samples per frame
        Assert.Equal(1 / 0.0135f, BitConverter.ToSingle(bytes, 20), 3);
        // Word 9 is the 1-based number of the 512-byte block where data starts; with no 3D points,
        // each frame is 2 samples × 2 channels × 4 bytes = 16 bytes, so frame 19 begins 19 * 16
        // bytes in.
        var data = (Word(16) - 1) * 512;
        var frame19 = Enumerable.Range(0, 4).Select(i => BitConverter.ToSingle(bytes, data + 19 * 16 + 4 * i));
        Assert.Equal([38f, 190f, 39f, 195f], frame19); // EMG and ACC interleaved per sample
    }

    [Fact]
    public void StopEventOfARecordingPast65535FramesIsAtItsLastFrame()
    {
        // 65537 frames is more than a 16-bit header word can hold.
        const int frames = 65537;
        var trial = TestTrial.InMemory(frames, [new TestChannel(TestTrial.Emg, "EMG 1", 200, 2)],
            _ => new() { [TestTrial.Emg] = (0, [0, 0]) }, stopTrigger: true);
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.c3d");

        new C3DWriter(_ => { }, path, new C3DParameters(200, [], trial));

        var bytes = File.ReadAllBytes(path);
        // Byte 304 is header word 153, the first event time; the stop event lands at the last
        // frame, 65536 × 0.0135 s.
        Assert.Equal((frames - 1) * 0.0135f, BitConverter.ToSingle(bytes, 304), 2); // first event time
    }
}
