/*
 * Initializes settings storage, reads a SettingsModel and saves one back.
 */
using EldaDex.Settings.Models;

namespace EldaDex.Settings.Storage;

internal interface ISettingsStorage
{
    void TryInitialize();

    SettingsModel ReadSettings();

    void SaveSettings(SettingsModel model);
}
