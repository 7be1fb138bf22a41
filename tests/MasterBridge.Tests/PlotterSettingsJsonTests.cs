/*
 * Writes plotter settings with the JSON file writer and reads them back through
 * PlotterSettingsJsonConverter, expecting the same values and Version 1. It also checks that
 * absent properties take the version 1 defaults. A wrong version, a version that is not the first
 * property, or a version given as a string must make reading throw JsonException.
 */
using System.Text.Json;
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Json.PlotterSettingsVersions;
using EldaDex.Settings.Models;

namespace MasterBridge.Tests;

public class PlotterSettingsJsonTests
{
    /// <summary>
    /// The converter is registered once, and every read in these tests shares it.
    /// </summary>
    private static readonly JsonSerializerOptions ReadOptions = new() { Converters = { new PlotterSettingsJsonConverter() } };

    private static PlotterSettingsModel Read(string json) => JsonSerializer.Deserialize<PlotterSettingsModel>(json, ReadOptions);

    [Fact]
    public void Saved_plotter_settings_read_back_unchanged()
    {
        var path = Path.GetTempFileName();
        // Apart from IsLowVRAM, each value differs from the version 1 defaults checked in the next
        // test, so a read that fell back to defaults would fail.
        var saved = new PlotterSettingsModel(1234, 5, 0.4, 0.25, false, true, true);

        new Utf8JsonFileWriter<PlotterSettingsModel>(path, useIndentedFormatting: true).Write(saved);
        var read = Read(File.ReadAllText(path));
        // The temp file is deleted before the asserts, so a failing assert does not leave it
        // behind.
        File.Delete(path);

        Assert.Equal(1, read.Version);
        Assert.Equal((1234, 5, 0.4, 0.25, false, true, true),
            (read.MaxPlotMemoryMegabytes, read.LiveDataCacheSizeMinutes, read.MaxVisibleWindowSizeRelativeToDataWindow, read.LoadThresholdPercent, read.AreLivePlotsEnabled, read.IsLowVRAM, read.ShouldForceDirectX9));
    }

    [Fact]
    public void Missing_values_take_the_version_1_defaults()
    {
        // Only IsLowVRAM is given, so the expected tuple shows every other property at its default
        // with IsLowVRAM kept true.
        var read = Read("""{ "Version": 1, "IsLowVRAM": true }""");

        Assert.Equal((4000, -1, 0.7, 0.1, true, true, false),
            (read.MaxPlotMemoryMegabytes, read.LiveDataCacheSizeMinutes, read.MaxVisibleWindowSizeRelativeToDataWindow, read.LoadThresholdPercent, read.AreLivePlotsEnabled, read.IsLowVRAM, read.ShouldForceDirectX9));
    }

    /// <summary>
    /// The second case holds a valid version placed after another property, so Version must come
    /// first to be accepted.
    /// </summary>
    [Theory]
    [InlineData("""{ "Version": 2, "IsLowVRAM": true }""")]
    [InlineData("""{ "IsLowVRAM": true, "Version": 1 }""")]
    [InlineData("""{ "Version": "1" }""")]
    public void Unknown_or_misplaced_versions_are_refused(string json)
    {
        Assert.Throws<JsonException>(() => Read(json));
    }
}
