/*
 * Maps plot time in seconds to and from concatenated frame indices, each spanning
 * frameConcatenationLength frames of 0.0135 s.
 */
namespace Evrelix.Plotter.Utility.Data;

internal class FrameTimeToIndexConverter
{
    private const double FRAME_INTERVAL = 0.0135; // Seconds

    private readonly double _concatenatedFrameInterval;

    public FrameTimeToIndexConverter(int frameConcatenationLength)
    {
        _concatenatedFrameInterval = frameConcatenationLength * FRAME_INTERVAL;
    }

    public int GetConcatenatedFrameIndex(double time)
    {
        // Truncates; with length 10 (0.135 s per index), 1.0 s gives index 7.
        return (int)(time / _concatenatedFrameInterval);
    }

    public double GetFrameStartTime(int concatenatedFrameIndex)
    {
        return concatenatedFrameIndex * _concatenatedFrameInterval;
    }
}
