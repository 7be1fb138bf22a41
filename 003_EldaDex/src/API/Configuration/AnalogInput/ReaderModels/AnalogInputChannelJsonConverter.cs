/*
 * Turns a stored channel object into an AnalogInputChannel according to its Version value. The
 * base class reads the number and this method picks the matching model.
 */
using EldaDex.API.AnalogInputs;
using EldaDex.API.Configuration.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaDex.API.Configuration.AnalogInput.ReaderModels
{
    internal class AnalogInputChannelJsonConverter : VersionedJsonReadConverter<AnalogInputChannel>
    {
        protected override VersionedJsonModel<AnalogInputChannel> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion
        )
        {
            // Only version 1 is known; any other number, such as 2, raises a JsonException.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<AnalogInputChannelV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
