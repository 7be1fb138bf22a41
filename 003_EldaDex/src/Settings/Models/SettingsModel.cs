using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Enums;
using EldaDex.Settings.Json.PlotterSettingsVersions;
using System;
using System.Text.Json.Serialization;

namespace EldaDex.Settings.Models;

/// <summary>
/// The application settings as held in memory and written to the settings file (version 5).
/// </summary>
public class SettingsModel : IVersionedModel
{
    /// <summary>
    /// Defaults, used when the settings file is missing or cannot be read.
    /// </summary>
    public SettingsModel() : this(new PlotterSettingsV1().ConvertToLatestModelVersion(), new KeyBindingSettingsV1().ConvertToLatestModelVersion(),
        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), false, Language.System) { }

    public SettingsModel(PlotterSettingsModel plotterSettings, KeyBindingSettingsModel keyBindingSettings, string exportDefaultFolderPath, bool lightModeEnabled, Language language)
    {
        PlotterSettings = plotterSettings;
        KeyBindingSettings = keyBindingSettings;
        ExportDefaultFolderPath = exportDefaultFolderPath;
        LightModeEnabled = lightModeEnabled;
        Language = language;
    }

    [JsonPropertyOrder(-1)]
    public int Version { get; } = 5;
    public string ExportDefaultFolderPath { get; set; }
    public bool LightModeEnabled { get; set; }
    public PlotterSettingsModel PlotterSettings { get; set; }
    public KeyBindingSettingsModel KeyBindingSettings { get; set; }
    public Language Language { get; set; }
}
