/*
 * Version 1 layout of the plotter settings JSON, whose properties start at fixed values and are
 * passed in constructor order to the current PlotterSettingsModel.
 */
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Models;

namespace EldaDex.Settings.Json.PlotterSettingsVersions
{
    internal class PlotterSettingsV1 : VersionedJsonModel<PlotterSettingsModel>
    {
        private const int VERSION = 1;

        public PlotterSettingsV1() : base(VERSION) { }

        /// <summary>
        /// A property missing from the JSON keeps the value set here; for example, no
        /// MaxPlotMemoryMegabytes gives 4000.
        /// </summary>
        public int MaxPlotMemoryMegabytes { get; set; } = 4000;
        public int LiveDataCacheSizeMinutes { get; set; } = -1;
        public double MaxVisibleWindowSizeRelativeToDataWindow { get; set; } = 0.7;
        public double LoadThresholdPercent { get; set; } = 0.1;

        public bool AreLivePlotsEnabled { get; set; } = true;
        public bool IsLowVRAM { get; set; } = false;
        public bool ShouldForceDirectX9 { get; set; } = false;

        internal override PlotterSettingsModel ConvertToLatestModelVersion()
        {
            // Argument order must match the PlotterSettingsModel constructor; the int, double and
            // bool groups share types, so a swap within a group would still compile.
            return new PlotterSettingsModel(MaxPlotMemoryMegabytes, LiveDataCacheSizeMinutes, MaxVisibleWindowSizeRelativeToDataWindow, LoadThresholdPercent, AreLivePlotsEnabled, IsLowVRAM, ShouldForceDirectX9);
        }
    }
}
