namespace EldaDex.Utility.Extensions;

/// <summary>
/// An extension class for the <see cref="TimeSpan"/> class that provides additional methods for working with concatenated frames
/// </summary>
internal static class TimeSpanExtensions
{
    private const double TRIGNO_FRAME_INTERVAL = 0.0135; // units are in seconds
    
    public static int GetNumConcatenatedFrames(this TimeSpan time, int frameConcatenationLength)
    {
        // 0.0135 is how many seconds each frame is usually held for when streaming
        double frames = time.TotalSeconds / (frameConcatenationLength * TRIGNO_FRAME_INTERVAL);
        // Ceiling counts a partial frame as a whole one. Example: 1 second with length 4 gives 1 /
        // 0.054 = 18.5, returned as 19.
        return (int)Math.Ceiling(frames);
    }
}
