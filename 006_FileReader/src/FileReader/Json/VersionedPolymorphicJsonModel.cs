using System.Text.Json.Serialization;

namespace FileReader.Json
{
    /// <summary>
    /// A versioned model used for deserialization with the <c>protected VersionedPolymorphicJsonConverter</c>
    /// automatically determines how to deserialize the json file based on the version number.
    /// The deserialized objects are versioned models and must be converted into a latest model version.
    /// The discriminator is also used to determne the type of model this version model refers to.
    /// </summary>
    /// <typeparam name="TLatestModel">The latest version of the model that this class is compatible with.</typeparam>
    public abstract class VersionedPolymorphicJsonModel<TLatestModel>
    {
        /// <summary>
        /// Converts this versioned model into the latest model version.
        /// </summary>
        /// <returns>That latest version of the model.</returns>
        internal abstract TLatestModel ConvertToLatestModelVersion();

        /// <summary>
        /// Derived models fix both values through constants, much like VersionedJsonModel.
        /// </summary>
        public VersionedPolymorphicJsonModel(int version, int discriminator)
        {
            Version = version;
            Discriminator = discriminator;
        }

        /// <summary>
        /// The json version.  This is a key property used to determine which type of serialization attempt to use
        /// to get a versioned model.
        /// </summary>
        [JsonPropertyOrder(-2)]
        public int Version { get; private set; }

        /// <summary>
        /// The discriminator determines which model type to use for conversion.
        /// </summary>
        [JsonPropertyOrder(-1)]
        public int Discriminator { get; private set; }
    }
}
