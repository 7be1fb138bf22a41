namespace FileReader.Other.Tags;

/// <summary>
/// The hardcoded types a tag can have
/// </summary>
public enum TagType
{
    /// <summary>
    /// Members have implicit values, so only append new members to keep the numbers stable.
    /// </summary>
    Error,
    Other, 
    Project, 
    Subject
}
