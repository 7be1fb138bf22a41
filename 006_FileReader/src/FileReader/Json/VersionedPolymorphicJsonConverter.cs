using System.Text.Json;
using System.Text.Json.Serialization;

namespace FileReader.Json
{
    /// <summary>
    /// Similar to the `VersionedJsonReadConverter`, but works with a base model.  A version and a discriminator
    /// is required to tell us which derived (or base)model to use for deserialization.
    /// </summary>
    /// <typeparam name="TLatestBaseModel">
    /// The name of the latest model version.  Version models are converted to the latest model version.
    /// </typeparam>
    internal abstract class VersionedPolymorphicJsonConverter<TLatestBaseModel> : JsonConverter<TLatestBaseModel>
    {
        /// <summary>
        /// Returns a versioned model, based on the version model.
        /// </summary>
        /// <remarks>
        /// Implementations will have access to the reader and options, and should use this to deserialize
        /// the json into the correct versioned model.
        /// </remarks>
        /// <param name="reader">A json reader - note that when passed, the required token is the StartObject</param>
        /// <param name="options">Options that are used to deserialzie the json</param>
        /// <param name="modelVersion">A detected version of the model found in the json data</param>
        /// <param name="discriminator">The discriminator of the model</param>
        /// <returns>A versioned model</returns>
        protected abstract VersionedPolymorphicJsonModel<TLatestBaseModel> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion,
            int discriminator);

        /// <summary>
        /// Version and discriminator are peeked from a copy, leaving the reader on StartObject for
        /// the real deserialization.
        /// </summary>
        public override TLatestBaseModel Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            (int modelVersion, int discriminator) = ReadVersion(ref reader);
            return GetVersionedModel(ref reader, options, modelVersion, discriminator)
                .ConvertToLatestModelVersion();
        }

        public override void Write(
            Utf8JsonWriter writer,
            TLatestBaseModel value,
            JsonSerializerOptions options)
        {
            // Writing is not implemented - file writing is always done with the latest model
            throw new NotImplementedException();
        }

        protected static JsonException GetUnknownVersionException(int modelVersion, int discriminator)
        {
            return new JsonException($"Could not get model: version = '{modelVersion}', discriminator = '{discriminator}'");
        }

        /// <summary>
        /// The object must start with "Version" and then "Discriminator", in that order, both
        /// numeric.
        /// </summary>
        private static (int version, int discriminator) ReadVersion(ref Utf8JsonReader reader)
        {
            // a clone is required so the original reader can read from start token type again
            // if necessary for deserialization to a versioned model
            Utf8JsonReader readerClone = reader;
            if (readerClone.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException();
            }

            // The copy is passed by ref, so each check moves it forward onto the value token that
            // GetInt32 reads next.
            VerifyNextProperty(ref readerClone, "Version", JsonTokenType.Number);
            int version = readerClone.GetInt32();

            VerifyNextProperty(ref readerClone, "Discriminator", JsonTokenType.Number);
            int discriminator = readerClone.GetInt32();

            return (version, discriminator);
        }

        private static void VerifyNextProperty(ref Utf8JsonReader reader, string propertyName, JsonTokenType tokenType)
        {
            // Advances to the next property name; a missing name, for example at EndObject,
            // throws.
            reader.Read();
            if (reader.TokenType != JsonTokenType.PropertyName)
                throw new JsonException();
            else if ((reader.GetString() ?? string.Empty) != propertyName)
                throw new JsonException($"Could not read Json: '{propertyName}' is not the next property");

            reader.Read();
            if (reader.TokenType != tokenType)
                throw new JsonException($"Could not read Json: Value of '{propertyName}' is not a '{tokenType}'");
        }
    }
}
