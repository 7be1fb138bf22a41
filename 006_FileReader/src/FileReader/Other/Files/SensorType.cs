namespace FileReader.Other.Files;

/// <summary>
/// The sensor type numbers the tabbed text import gives its components; the numbers follow the
/// calibration module's sensor types, which this part cannot reference.
/// </summary>
internal static class SensorType
{
    public const int Galileo = 17;

    /// <summary>
    /// A plain Trigno channel has no sensor type number of its own, so the type is left unset.
    /// </summary>
    public const int Trigno = 0;
}
