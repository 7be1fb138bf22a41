/*
 * Version 5 of the top-level settings JSON, which holds the plotter and key binding models
 * directly and maps one-to-one onto SettingsModel. Both constructors stamp version 5 through the
 * base class: the parameterless one leaves properties for the serializer to set, the other fills
 * them from given values.
 */
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Enums;
using EldaDex.Settings.Models;
using System.Text.Json;

namespace EldaDex.Settings.Json.SettingsVersions
{
    internal class SettingsV5 : VersionedJsonModel<SettingsModel>
    {
        private const int VERSION = 5;

        public SettingsV5() : base(VERSION) { }

        public SettingsV5(PlotterSettingsModel plotterSettings, KeyBindingSettingsModel keyBindingSettings, string exportDefaultFolderPath, bool lightModeEnabled, Language language) : this()
        {
            PlotterSettings = plotterSettings;
            KeyBindingSettings = keyBindingSettings;
            ExportDefaultFolderPath = exportDefaultFolderPath;
            LightModeEnabled = lightModeEnabled;
            Language = language;
        }

        public string ExportDefaultFolderPath { get; set; }
        public bool LightModeEnabled { get; set; }
        public PlotterSettingsModel PlotterSettings { get; set; }
        public KeyBindingSettingsModel KeyBindingSettings { get; set; }
        public Language Language { get; set; }

        internal override SettingsModel ConvertToLatestModelVersion()
        {
            // Values go over unchanged; since nothing here sets defaults, a property absent from
            // the JSON arrives as null, false or the Language enum's zero value.
            return new SettingsModel(PlotterSettings, KeyBindingSettings, ExportDefaultFolderPath, LightModeEnabled, Language);
        }
    }
}
