using System.Text.Json.Serialization;

namespace FileReader.Json
{
    /// <summary>
    /// A versioned model used for deserialization with the <c>protected VersionedJsonReadConverter</c> automatically
    /// determines how to deserialize the json file based on the version number.  The deserialized objects are versioned
    /// models and must be converted into a latest model version.
    /// </summary>
    /// <typeparam name="TLatestModel">The latest version of the model that this class is compatible with.</typeparam>
    public abstract class VersionedJsonModel<TLatestModel>
    {
        /// <summary>
        /// Converts this versioned model into the latest model version.
        /// </summary>
        /// <returns>That latest version of the model.</returns>
        internal abstract TLatestModel ConvertToLatestModelVersion();

        /// <summary>
        /// Derived models pass their fixed version constant, so the value reflects the class rather
        /// than the JSON.
        /// </summary>
        public VersionedJsonModel(int version)
        {
            Version = version;
        }

        /// <summary>
        /// The json version.  This is a key property used to determine which type of serialization attempt to use
        /// to get a versioned model.
        /// </summary>
        [JsonPropertyOrder(-1)]
        public int Version { get; private set; }
    }
}
