/*
 * Chooses how to read plotter settings JSON from the version number the base reader supplies:
 * version 1 is deserialized as PlotterSettingsV1, and any other number throws the base class's
 * unknown-version exception.
 */
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Models;
using System.Text.Json;

namespace EldaDex.Settings.Json.PlotterSettingsVersions
{
    internal class PlotterSettingsJsonConverter : VersionedJsonReadConverter<PlotterSettingsModel>
    {
        protected override VersionedJsonModel<PlotterSettingsModel> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
        {
            switch (modelVersion)
            {
                case 1:
                    return JsonSerializer.Deserialize<PlotterSettingsV1>(ref reader, options);
                default:
                    throw GetUnknownVersionException(modelVersion);
            }
        }
    }
}
