/*
 * Base for stored-model classes: each one records its version number and can convert itself to the
 * current model type.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaDex.API.Configuration.Json
{
    internal abstract class VersionedJsonModel<TLatestModel> : IVersionedModel
    {
        public VersionedJsonModel(int version)
        {
            Version = version;
        }

        public int Version { get; }

        internal abstract TLatestModel ConvertToLatestModelVersion();
    }
}
