using System.Text.Json.Serialization;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Utils
{
    /// <summary>
    /// Converts a tuple of two values of the same type to/from a JSON array
    /// </summary>
    public class SameTypeTupleJsonConverter<T> : JsonConverter<(T, T)>
    {
        /// <summary>
        /// Only the first two array items are used and any extra items are ignored. An array with
        /// fewer than two items throws.
        /// </summary>
        public override (T, T) Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The supplied options are passed on, so the items are read with the same settings as written.
            var values = JsonSerializer.Deserialize<List<T>>(ref reader, options);
            return (values[0], values[1]);
        }

        public override void Write(Utf8JsonWriter writer, (T, T) value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, new List<T> { value.Item1, value.Item2 }, options);
        }
    }
}
