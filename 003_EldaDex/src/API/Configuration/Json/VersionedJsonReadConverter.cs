/*
 * Base JSON converter for reading versioned models. It reads the Version number at the start of an
 * object, asks the subclass for the model class of that version, and converts the result to the
 * current type.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaDex.API.Configuration.Json
{
    internal abstract class VersionedJsonReadConverter<TLatestModel> : JsonConverter<TLatestModel>
    {
        protected abstract VersionedJsonModel<TLatestModel> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion
        );

        public override TLatestModel Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options
        )
        {
            // ReadVersion works on a copy, so the caller's reader still sits on the object start
            // and the chosen model reads the whole object, Version included.
            int modelVersion = ReadVersion(ref reader);
            var versionedModel = GetVersionedModel(ref reader, options, modelVersion);
            return versionedModel.ConvertToLatestModelVersion();
        }

        public override void Write(Utf8JsonWriter writer, TLatestModel value, JsonSerializerOptions options)
        {
            throw new NotImplementedException();
        }

        protected JsonException GetUnknownVersionException(int modelVersion)
        {
            return new($"Unknown model version: '{modelVersion}'");
        }

        /// <summary>
        /// Requires Version to be the first property and to hold a number. For
        /// {"Version":1,"Name":"x"} it returns 1, while {"Name":"x","Version":1} throws.
        /// </summary>
        private static int ReadVersion(ref Utf8JsonReader reader)
        {
            // Utf8JsonReader is a struct, so this assignment copies its position, and advancing
            // the copy leaves the caller's reader unchanged.
            Utf8JsonReader localReader = reader;

            if (localReader.TokenType != JsonTokenType.StartObject) {
                throw new JsonException();
            }

            localReader.Read();
            if (localReader.TokenType != JsonTokenType.PropertyName) {
                throw new JsonException();
            }

            string propertyName = localReader.GetString() ?? string.Empty;
            if (propertyName != "Version") {
                throw new JsonException($"Could not read Json: 'Version' is not the first property");
            }

            localReader.Read();
            if (localReader.TokenType != JsonTokenType.Number)
            {
                throw new JsonException($"Could not read Json: Value of 'Version' is not a number");
            }

            return localReader.GetInt32();
        }
    }
}
