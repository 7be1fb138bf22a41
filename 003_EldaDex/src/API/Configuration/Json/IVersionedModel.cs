/*
 * Gives JSON models a Version that System.Text.Json writes before properties of default order.
 */
using System.Text.Json.Serialization;

namespace EldaDex.API.Configuration.Json;

internal interface IVersionedModel
{
    [JsonPropertyOrder(-1)]
    int Version { get; }
}
