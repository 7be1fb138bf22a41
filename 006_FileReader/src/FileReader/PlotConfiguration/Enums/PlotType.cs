namespace FileReader.PlotConfiguration.Enums;

/// <summary>
/// Enum for plot types
/// </summary>
public enum PlotType
{
    /// <summary>
    /// Members have implicit values, so inserting or reordering members changes the meaning of
    /// stored numbers.
    /// </summary>
    Line,
    HorizontalBarChart,
    VerticalBarChart,
    BigNumber,
    Heatmap
}
