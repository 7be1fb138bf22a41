/*
 * Turns a stored configuration object into an AnalogInputConfiguration by reading its Version
 * first and then deserializing the matching model. Version 1 is the only one known.
 */
using EldaDex.API.AnalogInputs;
using EldaDex.API.Configuration.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaDex.API.Configuration.AnalogInput.ReaderModels
{
    internal class AnalogInputConfigurationJsonConverter : VersionedJsonReadConverter<AnalogInputConfiguration>
    {
        protected override VersionedJsonModel<AnalogInputConfiguration> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion
        )
        {
            // Deserializing the V1 type rather than the configuration type keeps this converter
            // from being invoked again for the same object.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<AnalogInputConfigurationV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
