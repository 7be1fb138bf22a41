/*
 * Creates the JSON storage, loads the settings once at construction, and publishes one key binding
 * view model to both the plotter and the control utility.
 */
using EldaDex.Settings.Models;
using EldaDex.Settings.Storage;
using EldaDex.Settings.ViewModels;
using Evrelix.Plotter.ViewModel.Controls;
using FileUtility.File_System;
using System.IO;
using TrignoControlUtility_API.ViewModel;

namespace EldaDex.Settings;

/// <summary>
/// Loads the application settings from settings.json in the application data directory and saves them back.
/// </summary>
public class SettingsManager
{
    private readonly ISettingsStorage _storage;

    public SettingsManager(ProjectInformation projectInformation)
    {
        _storage = new JsonSettingsStorage(Path.Combine(projectInformation.AppDataDirectory, "settings.json"));
        // The directory has to exist before the file is read here or saved later.
        _storage.TryInitialize();
        Settings = _storage.ReadSettings();

        // The view model reads Settings lazily through this manager, so Settings must already be
        // loaded at this point.
        KeyActionViewModel = new BindingViewModel(this);
        // Both static slots get the same instance, so the plotter and the control utility share
        // one set of bindings.
        KeyConfiguration.Instance = KeyActionViewModel;
        TcuKeyConfiguration.Instance = KeyActionViewModel;
    }

    public SettingsModel Settings { get; }

    public BindingViewModel KeyActionViewModel { get; }

    public void SaveSettings()
    {
        _storage.SaveSettings(Settings);
    }
}
