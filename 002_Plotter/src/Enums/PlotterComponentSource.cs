namespace Plotter.Enums;

// <summary>
// This is used to identify how a component is managed (via RF, via Link, simulated data, etc.)
// </summary>
public enum PlotterComponentSource : byte
{
    /// <summary>
    /// Stored as a byte; Unknown is the default value.
    /// </summary>
    Unknown,
    Rf,
    Link,
    Simulated,
    Composite
}
