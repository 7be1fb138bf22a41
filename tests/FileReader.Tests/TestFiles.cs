/*
 * Builds small trial files in the temp directory under random names for the reader tests.
 * WriteShpf first assembles the component and channel records in a memory stream, because the
 * header needs their total byte length. It then writes the header, those records and the frames,
 * with frames outer and components inner. WriteHpf builds four sections and pads each to one
 * 65536-byte chunk before writing them in order. The shared Guids and Sample let tests compare
 * read values with what was written.
 */
using System.Text;

namespace FileReader.Tests;

/// <summary>
/// Writes small trial files byte by byte in the layouts the project's writers document.
/// </summary>
internal static class TestFiles
{
    /// <summary>
    /// These are created once per test run and are static, so the writer and the assertions see the
    /// same values.
    /// </summary>
    public static readonly Guid ComponentGuid = Guid.NewGuid();
    public static readonly Guid FixedChannel = Guid.NewGuid();
    public static readonly Guid VariableChannel = Guid.NewGuid();
    /// <summary>
    /// Local kind. It is written as UTC ticks and compared again after reading.
    /// </summary>
    public static readonly DateTime RecordDate = new(2024, 5, 6, 7, 8, 9, DateTimeKind.Local);

    public static string TempPath(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);

    /// <summary>
    /// Value of sample s of frame f: fixed channel f*10+s, variable channel 100+f*10+s, the
    /// variable channel holding f+1 samples in frame f.
    /// </summary>
    public static double Sample(Guid channel, int frame, int sample) => (channel == VariableChannel ? 100 : 0) + frame * 10 + sample;

    /// <summary>
    /// A shpf file: one component (or several with the same sensor id), a fixed channel of 2
    /// samples a frame at 100 Hz and optionally a variable channel.
    /// </summary>
    public static string WriteShpf(long version = 7, int frames = 3, bool withVariableChannel = false, ushort startTriggerOffset = 0xffff, int components = 1)
    {
        // Fixed then variable. Each frame's samples are written in this same order.
        var channels = withVariableChannel ? new[] { FixedChannel, VariableChannel } : new[] { FixedChannel };
        var component = new MemoryStream();
        var cw = new BinaryWriter(component);
        var name = Encoding.UTF8.GetBytes("Sensor 1");
        var firmware = Encoding.UTF8.GetBytes("1.2");
        for (int c = 0; c < components; c++)
        {
            // Record length including this int itself: 4 + 16 (Guid) + 20 (five ints) + 4 (four
            // bytes) = 44, plus name and firmware. With "Sensor 1" and "1.2" that makes 55.
            cw.Write(44 + name.Length + firmware.Length);
            // Only the first component gets ComponentGuid, and any others get fresh Guids.
            cw.Write((c == 0 ? ComponentGuid : Guid.NewGuid()).ToByteArray());
            // 42 is the sensor id the tests assert. The last int is the channel count of one
            // component.
            cw.Write(42); cw.Write(14); cw.Write(3); cw.Write(1); cw.Write(channels.Length);
            // The lengths are single bytes, so names longer than 255 bytes would not fit.
            cw.Write((byte)1); cw.Write((byte)0); cw.Write((byte)name.Length); cw.Write((byte)firmware.Length);
            cw.Write(name); cw.Write(firmware);
        }
        // The channel list is repeated per component, so every component carries the same channel
        // Guids.
        foreach (var channel in Enumerable.Repeat(channels, components).SelectMany(c => c))
        {
            var channelName = Encoding.UTF8.GetBytes(channel == FixedChannel ? "EMG" : "Force");
            var internalName = Encoding.UTF8.GetBytes("ch");
            // The fixed fields sum to 70 bytes, length int included. With "EMG" and "ch" the
            // record is 75.
            cw.Write(70 + channelName.Length + internalName.Length);
            cw.Write(channel.ToByteArray());
            cw.Write((byte)1); cw.Write(0.0); cw.Write((byte)1); cw.Write((byte)0);
            // 100.0 is the sample rate the tests assert, and -5.5 and 5.5 are the range.
            cw.Write(1); cw.Write(2); cw.Write(-5.5); cw.Write(5.5); cw.Write(100.0);
            cw.Write((byte)0b11);
            // The fixed channel has 2 samples per frame. The variable one stores -1 here and gives
            // its count inside each frame.
            cw.Write(channel == FixedChannel ? 2 : -1);
            cw.Write((byte)channelName.Length); cw.Write((byte)internalName.Length);
            cw.Write(channelName); cw.Write(internalName);
        }
        // Flush before reading Length and ToArray, so every record byte is counted.
        cw.Flush();

        var path = TempPath(".shpf");
        using var w = new BinaryWriter(File.Create(path));
        w.Write((byte)1); w.Write((byte)'Q'); w.Write((byte)'6');
        w.Write(16L); w.Write(3L); w.Write(70); w.Write(new byte[9]);
        // The version is written as a long and the frame count as an int.
        w.Write(version); w.Write((byte)1); w.Write(frames);
        w.Write(startTriggerOffset); w.Write((ushort)0xffff);
        // The flag byte differs depending on whether a start trigger offset other than 0xffff was
        // given.
        w.Write((byte)(startTriggerOffset != 0xffff ? 0b1101 : 0b100));
        // The record block size, the component count and the total channel count over all
        // components.
        w.Write((int)component.Length); w.Write(components); w.Write(channels.Length * components);
        w.Write(RecordDate.ToUniversalTime().Ticks);
        w.Write(component.ToArray());
        for (int f = 0; f < frames; f++)
        for (int c = 0; c < components; c++)
        {
            // Each component's fixed channel gets Sample values for the frame, whatever the
            // component's index.
            w.Write(Sample(FixedChannel, f, 0)); w.Write(Sample(FixedChannel, f, 1));
            if (withVariableChannel)
            {
                // Before its samples, the variable channel takes a ushort and a byte count of f+1.
                // The cast wraps past 255.
                w.Write((ushort)0); w.Write((byte)(f + 1));
                for (int s = 0; s <= f; s++) w.Write(Sample(VariableChannel, f, s));
            }
        }
        return path;
    }

    /// <summary>
    /// An hpf file of one component "Sensor 1" with channels "EMG" and "ACC" at 148.148 Hz
    /// (2 samples a frame), holding 4 samples each.
    /// </summary>
    public static string WriteHpf()
    {
        const int chunk = 65536;
        // Resizes each section to exactly one chunk, filling the rest with zeros.
        byte[] Pad(MemoryStream s) { var b = s.ToArray(); Array.Resize(ref b, chunk); return b; }
        // The "Sensor 1: " prefix in the name is what groups both channels into one component.
        string Channel(string name, int index) =>
            $"<ChannelInformation><Name>Sensor 1: {name}</Name><InternalName>{name}</InternalName><Unit>VOLTS</Unit>"
            + $"<DataIndex>{index}</DataIndex><RangeMin>-5.5</RangeMin><RangeMax>5.5</RangeMax>"
            + "<PerChannelSampleRate>148.148</PerChannelSampleRate><StartTrigger>None</StartTrigger><StopTrigger>None</StopTrigger></ChannelInformation>";

        var header = new MemoryStream(); var hw = new BinaryWriter(header);
        hw.Write(4096L); hw.Write((long)chunk); hw.Write(Encoding.ASCII.GetBytes("datx")); hw.Write(65537L); hw.Write(3L * chunk);
        hw.Write(Encoding.ASCII.GetBytes("<HeaderInfoV1><RecordingDate>2024/05/06 7:08:09.0000000</RecordingDate></HeaderInfoV1>"));
        var channels = new MemoryStream(); var chw = new BinaryWriter(channels);
        chw.Write(8192L); chw.Write((long)chunk); chw.Write(0); chw.Write(2);
        chw.Write(Encoding.ASCII.GetBytes("<ChannelInformationData>" + Channel("EMG", 0) + Channel("ACC", 1) + "</ChannelInformationData>"));
        var data = new MemoryStream(); var dw = new BinaryWriter(data);
        dw.Write(12288L); dw.Write((long)chunk); dw.Write(0); dw.Write(0L); dw.Write(2);
        dw.Write(48); dw.Write(16); dw.Write(64); dw.Write(16);
        // The first four floats belong to EMG and the last four to ACC.
        foreach (var v in new[] { 1f, 2f, 3f, 4f, -1f, -2f, -3f, -4f }) dw.Write(v);
        var index = new MemoryStream(); var iw = new BinaryWriter(index);
        // Three entries of five longs follow. Their last values, 0, 65536 and 131072, are where
        // the header, channel and data sections start once padded.
        iw.Write(24576L); iw.Write(0L); iw.Write(3L);
        iw.Write(-1L); iw.Write(-1L); iw.Write(4096L); iw.Write(0L); iw.Write(0L);
        iw.Write(-1L); iw.Write(-1L); iw.Write(8192L); iw.Write(0L); iw.Write((long)chunk);
        iw.Write(0L); iw.Write(4L); iw.Write(12288L); iw.Write(0L); iw.Write(2L * chunk);

        var path = TempPath(".hpf");
        using var w = new BinaryWriter(File.Create(path));
        // The sections land at 0, 65536, 131072 and 196608 in this order.
        w.Write(Pad(header)); w.Write(Pad(channels)); w.Write(Pad(data)); w.Write(Pad(index));
        return path;
    }
}
