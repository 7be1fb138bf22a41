/*
 * Exposes the current stream time as a double.
 */
namespace EldaDex.API.Utility;

public interface IStreamClock
{
    double StreamTime { get; }
}
