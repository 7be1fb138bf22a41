/*
 * Chooses how to read key binding settings JSON from the version number the base reader supplies:
 * version 1 is deserialized as KeyBindingSettingsV1, and any other number throws the base class's
 * unknown-version exception.
 */
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Models;
using System.Text.Json;

namespace EldaDex.Settings.Json.PlotterSettingsVersions
{
    internal class KeyBindingSettingsJsonConverter : VersionedJsonReadConverter<KeyBindingSettingsModel>
    {
        protected override VersionedJsonModel<KeyBindingSettingsModel> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
        {
            switch (modelVersion)
            {
                case 1:
                    return JsonSerializer.Deserialize<KeyBindingSettingsV1>(ref reader, options);
                default:
                    throw GetUnknownVersionException(modelVersion);
            }
        }
    }
}
