/*
 * Wraps the given list of trial tags; the list is kept, not copied.
 */
namespace FileReader.Other.Tags;

public class TagFile
{
    public TagFile(List<TrialTag> tags)
    {
        Tags = tags;
    }
    public List<TrialTag> Tags { get; }
}
