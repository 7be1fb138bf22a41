/*
 * Reads a metrics table file by looking at its leading version number, choosing the matching
 * versioned model, and converting that model to the current MetricsTableFile. ReadVersion works on
 * a copy of the reader, so the original still sits on the StartObject token when GetVersionedModel
 * deserializes the whole object. Unlike VersionedJsonReadConverter, this converter accepts a first
 * property named either FileVersion or Version.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using FileReader.Json;
using FileReader.MetricsTable.Models;
using FileReader.MetricsTable.Models.FileVersions;

namespace FileReader.MetricsTable.JsonConverter
{
    internal class MetricsTableFileConverter : JsonConverter<MetricsTableFile>
    {
        private const string V1_VERSION_FIELD_NAME = "FileVersion";

        public override MetricsTableFile Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            int modelVersion = ReadVersion(ref reader);
            return GetVersionedModel(ref reader, options, modelVersion).ConvertToLatestModelVersion();
        }

        public override void Write(
            Utf8JsonWriter writer,
            MetricsTableFile value,
            JsonSerializerOptions options)
        {
            // Only reading is supported; writing a MetricsTableFile through this converter throws.
            throw new NotImplementedException();
        }

        private static VersionedJsonModel<MetricsTableFile> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // Version 1 is the only known version; for example, {"FileVersion": 2, ...} throws a
            // JsonException that names version 2.
            switch (modelVersion)
            {
                case 1:
                    return JsonSerializer.Deserialize<MetricsTableFileV1>(ref reader, options)!;
                default:
                    throw GetUnknownVersionException(modelVersion);
            }
        }

        private static JsonException GetUnknownVersionException(int modelVersion)
        {
            return new JsonException($"Unknown model version: '{modelVersion}'");
        }

        private static int ReadVersion(ref Utf8JsonReader reader)
        {
            // Utf8JsonReader is a struct, so this assignment copies it; moving the copy forward
            // leaves the caller's reader on StartObject for the full deserialize.
            Utf8JsonReader readerClone = reader;
            if (readerClone.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException();
            }

            readerClone.Read();
            if (readerClone.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            string? propertyName = readerClone.GetString();
            string? expectedPropertyName = propertyName == V1_VERSION_FIELD_NAME || propertyName == "Version"
                ? propertyName
                : null;
            if (expectedPropertyName == null)
            {
                throw new JsonException("Could not read Json: 'Version' or 'FileVersion' is not the first property");
            }

            readerClone.Read();
            if (readerClone.TokenType != JsonTokenType.Number)
            {
                throw new JsonException("Could not read Json: Value of 'Version' or 'FileVersion' is not a number");
            }

            // GetInt32 throws if the number is fractional or outside the int range.
            return readerClone.GetInt32();
        }
    }
}
