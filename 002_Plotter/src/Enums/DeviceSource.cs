namespace Plotter.Enums;

/// <summary>
/// Values of IPlotterComponent.DeviceSource, which is held as a byte.
/// </summary>
public static class DeviceSource
{
    /// <summary>
    /// A component streaming live data; threshold detection leaves it out.
    /// </summary>
    public const byte Live = 1;

    /// <summary>
    /// A component whose values come from a parameter source.
    /// </summary>
    public const byte Params = 2;
}
