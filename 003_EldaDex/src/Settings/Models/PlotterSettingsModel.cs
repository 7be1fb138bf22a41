/*
 * Holds the plotter settings as plain properties. System.Text.Json writes them to the settings
 * file, and the rest of the application reads and changes them in place.
 */
using EldaDex.API.Configuration.Json;
using System.Text.Json.Serialization;

namespace EldaDex.Settings.Models;

/// <summary>
/// Plotter settings (stored as plotter settings version 1).
/// </summary>
public class PlotterSettingsModel : IVersionedModel
{
    /// <summary>
    /// Every value is passed by position, and several share a type (two ints, two doubles, three
    /// bools), so swapped arguments still compile.
    /// </summary>
    public PlotterSettingsModel(int maxPlotMemoryMegabytes, int liveDataCacheSizeMinutes, double maxVisibleWindowSizeRelativeToDataWindow, double loadThresholdPercent, bool areLivePlotsEnabled, bool isLowVRAM, bool shouldForceDirectX9)
    {
        MaxPlotMemoryMegabytes = maxPlotMemoryMegabytes;
        LiveDataCacheSizeMinutes = liveDataCacheSizeMinutes;
        MaxVisibleWindowSizeRelativeToDataWindow = maxVisibleWindowSizeRelativeToDataWindow;
        LoadThresholdPercent = loadThresholdPercent;
        AreLivePlotsEnabled = areLivePlotsEnabled;
        IsLowVRAM = isLowVRAM;
        ShouldForceDirectX9 = shouldForceDirectX9;
    }

    /// <summary>
    /// Order -1 puts Version ahead of the properties left at the default order, so it is the first
    /// field written.
    /// </summary>
    [JsonPropertyOrder(-1)]
    public int Version { get; } = 1;
    public int MaxPlotMemoryMegabytes { get; set; }
    public int LiveDataCacheSizeMinutes { get; set; }
    public double MaxVisibleWindowSizeRelativeToDataWindow { get; set; }
    public double LoadThresholdPercent { get; set; }
    public bool AreLivePlotsEnabled { get; set; }
    public bool IsLowVRAM { get; set; }
    public bool ShouldForceDirectX9 { get; set; }
}
