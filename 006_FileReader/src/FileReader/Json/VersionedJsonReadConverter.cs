using System.Text.Json;
using System.Text.Json.Serialization;

namespace FileReader.Json
{
    /// <summary>
    /// A converter that reads Json, using versioning to determine which model to use before converting
    /// that model to the latest version.
    /// </summary>
    /// <typeparam name="TLatestModel">
    /// The name of the latest model version.  Version models are converted to the latest model version.
    /// </typeparam>
    internal abstract class VersionedJsonReadConverter<TLatestModel> : JsonConverter<TLatestModel>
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
        /// <returns>A versioned model</returns>
        protected abstract VersionedJsonModel<TLatestModel> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion);

        public override TLatestModel Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // The version is peeked on a struct copy, so GetVersionedModel still sees StartObject.
            int modelVersion = ReadVersion(ref reader);
            return GetVersionedModel(ref reader, options, modelVersion).ConvertToLatestModelVersion();
        }

        public override void Write(
            Utf8JsonWriter writer,
            TLatestModel value,
            JsonSerializerOptions options)
        {
            // Writing is not implemented - file writing is always done with the latest model
            throw new NotImplementedException();
        }

        protected JsonException GetUnknownVersionException(int modelVersion)
        {
            return new JsonException($"Unknown model version: '{modelVersion}'");
        }

        /// <summary>
        /// Requires an object whose first property is exactly "Version" (case-sensitive) with a
        /// numeric value; anything else throws.
        /// </summary>
        private static int ReadVersion(ref Utf8JsonReader reader)
        {
            // a clone is required so the original reader can read from start token type again
            // if necessary for deserialization to a versioned model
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
            const string expectedPropertyName = "Version";
            if (propertyName != expectedPropertyName)
            {
                throw new JsonException("Could not read Json: 'Version' is not the first property");
            }

            readerClone.Read();
            if (readerClone.TokenType != JsonTokenType.Number)
            {
                throw new JsonException("Could not read Json: Value of 'Version' is not a number");
            }

            // A non-integer or out-of-range number makes GetInt32 throw.
            return readerClone.GetInt32();
        }
    }
}
