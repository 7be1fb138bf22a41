namespace EldaDex.Plotter.Utility;

public enum PlotterDataSource
{
    /// <summary>
    /// Whether plot data comes from SolmeLix or from a custom source.
    /// </summary>
    SolmeLix,
    Custom
}
