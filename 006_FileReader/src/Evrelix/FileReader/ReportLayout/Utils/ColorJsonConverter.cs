/*
 * Serializes System.Drawing.Color as a single JSON number holding its packed ARGB value and reads
 * it back the same way, so opaque red round-trips as -65536.
 */
using System.Drawing;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Utils
{
    /// <summary>
    /// Converts a Color to/from its ARGB integer value in JSON
    /// </summary>
    internal class ColorJsonConverter : JsonConverter<Color>
    {
        public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // GetInt32 throws if the token is not a number that fits in an Int32.
            return Color.FromArgb(reader.GetInt32());
        }

        public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.ToArgb());
        }
    }
}
