/*
 * Read-only pair of a tag type and a tag name, set once at construction.
 */
namespace FileReader.Other.Tags;

public class TrialTag
{
    public TrialTag(TagType type, string name)
    {
        Type = type;
        Name = name;
    }
    public TagType Type { get; }
    public string Name { get; }
}
