/*
 * Groups tags of one kind for a trial-list cell. Whenever the list is replaced, it derives a label
 * from the first tag, a comma-separated tooltip and a count of the remaining tags.
 */
using System.Collections.Generic;
using System.Linq;
using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Tags;

namespace Plot_and_Store.Model.TrialSelection;

public class TagGroupModel : PropertyChangedBase
{
    private List<TagDto> _tags;

    public List<TagDto> Tags
    {
        get => _tags;
        set
        {
            // The derived strings are recomputed only when a different list is assigned, and the
            // list must not be null. For tags A, B and C they become "A", "A, B, C" and " + 2".
            if (SetPropertyQuiet(ref _tags, value))
            {
                DisplayText = GetDisplayText(Tags);
                ToolTip = GetToolTip(Tags);
                AdditionalTags = GetAdditionalTags(Tags);
            }
        }
    }

    private string _displayText;

    public string DisplayText
    {
        get => _displayText;
        private set => SetProperty(ref _displayText, value);
    }

    private string _toolTip;

    public string ToolTip
    {
        get => _toolTip;
        private set => SetProperty(ref _toolTip, value);
    }

    private string _additionalTags;

    public string AdditionalTags
    {
        get => _additionalTags;
        private set => SetProperty(ref _additionalTags, value);
    }

    private static string GetDisplayText(List<TagDto> tags)
    {
        if (tags.Count == 0)
        {
            return "";
        }

        return tags[0].Name;
    }

    private static string GetToolTip(List<TagDto> tags)
    {
        if (tags.Count == 0)
        {
            // An empty list gives a null tooltip, unlike the empty strings returned by the other
            // two methods.
            return null;
        }

        var names = tags.Select(t => t.Name).ToArray();
        return string.Join(", ", names);
    }

    private static string GetAdditionalTags(List<TagDto> tags)
    {
        var retVal = "";
        var totalTags = tags.Count;
        if (totalTags > 1)
        {
            retVal += $" + {totalTags - 1}";
        }

        return retVal;
    }
}
