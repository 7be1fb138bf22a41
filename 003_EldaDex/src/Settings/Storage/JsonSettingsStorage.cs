/*
 * Stores the settings in one indented JSON file. It creates the file's directory when needed and
 * reads the file through converters that choose a model for each stored version.
 */
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Json.PlotterSettingsVersions;
using EldaDex.Settings.Json.SettingsVersions;
using EldaDex.Settings.Models;
using EldaDex.Utility;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Text.Json;

namespace EldaDex.Settings.Storage;

/// <summary>
/// Keeps the settings in one JSON file, read through the versioned readers.
/// </summary>
internal class JsonSettingsStorage : ISettingsStorage
{
    private readonly string _filePath;

    public JsonSettingsStorage(string filePath)
    {
        _filePath = filePath;
    }

    public void TryInitialize()
    {
        var directory = Path.GetDirectoryName(_filePath);
        // GetDirectoryName gives an empty result for a bare file name and null for a root, and in
        // either case nothing is created.
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) Directory.CreateDirectory(directory);
    }

    public SettingsModel ReadSettings()
    {
        // Options are built anew for each read. The three converters let the top-level settings
        // and the nested plotter and key binding sections each be read by their own version.
        var serializationOptions = new JsonSerializerOptions();
        serializationOptions.Converters.Add(new PlotterSettingsJsonConverter());
        serializationOptions.Converters.Add(new KeyBindingSettingsJsonConverter());
        serializationOptions.Converters.Add(new SettingsJsonConverter());

        var logger = DebugLog.LoggerFactory.CreateLogger<Utf8JsonFileReader<SettingsModel>>();
        return new Utf8JsonFileReader<SettingsModel>(logger, _filePath, serializationOptions).Read();
    }

    public void SaveSettings(SettingsModel model)
    {
        new Utf8JsonFileWriter<SettingsModel>(_filePath, useIndentedFormatting: true).Write(model);
    }
}
