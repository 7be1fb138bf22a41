/*
 * Picks the class used to deserialize the settings file from the version number read from the
 * JSON, so each stored version is read with its own layout.
 */
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Models;
using System.Text.Json;

namespace EldaDex.Settings.Json.SettingsVersions
{
    internal class SettingsJsonConverter : VersionedJsonReadConverter<SettingsModel>
    {
        protected override VersionedJsonModel<SettingsModel> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
        {
            switch (modelVersion)
            {
                // Only version 5 is readable; any other number throws the base class's
                // unknown-version exception.
                case 5:
                    return JsonSerializer.Deserialize<SettingsV5>(ref reader, options);
                default:
                    throw GetUnknownVersionException(modelVersion);
            }
        }
    }
}
