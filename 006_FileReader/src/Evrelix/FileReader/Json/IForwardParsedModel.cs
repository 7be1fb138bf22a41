using FileReader.Json;

namespace Evrelix.FileReader.Json;

/// <summary>
/// A parsed model from the JSON file, yet to be validated
/// </summary>
public interface IForwardParsedModel<out T>
{
    /// <summary>
    /// Get the parsed model
    /// </summary>
    T Value { get; }
    
    /// <summary>
    /// Determines whether the model is of the current version
    /// </summary>
    bool CurrentVersion { get; }
}
