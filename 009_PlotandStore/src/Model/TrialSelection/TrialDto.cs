using System;
using System.Collections.Generic;
using System.Linq;
using Evrelix.FileManager.FileManagement.Model;
using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Utility.Comparers;
using TagType = FileReader.Other.Tags.TagType;

namespace Plot_and_Store.Model.TrialSelection;

/// <summary>
/// Bindable summary of one trial. The identity, date and length are fixed at construction;
/// everything else can be refreshed from a newer Trial with the same id.
/// </summary>
public class TrialDto : PropertyChangedBase
{
    private const int ONE_HOUR_IN_SECONDS = 3_600;

    private static readonly NumericStringComparer _numericStringComparer = new() { NumbersBeforeLetters = true };

    private string _name;
    private string _comments;
    private int _componentCount;
    private int _channelCount;
    private IEnumerable<TagDto> _tags;
    private IEnumerable<ComponentDto> _components;

    public TagGroupModel Projects { get; } = new();
    public TagGroupModel Subjects { get; } = new();
    public TagGroupModel OtherTags { get; } = new();

    public TrialDto(Trial trial)
    {
        TrialId = trial.TrialId;
        CollectionDate = trial.CollectionDate;
        CollectionLengthDouble = trial.CollectionLength; 
        // A negative length is shown as "?". Hours do not wrap at 24, so 90061.5 seconds
        // shows as "25:01:01.50".
        CollectionLengthString = ConvertToTimeString(CollectionLengthDouble);

        UpdateFromModel(trial);
    }

    public int TrialId { get; }

    public string Name
    {
        get => _name;
        private set => SetProperty(ref _name, value);
    }

    public string Comments
    {
        get => _comments;
        private set => SetProperty(ref _comments, value);
    }

    public DateTime CollectionDate { get; }
    public double CollectionLengthDouble { get; }
    public string CollectionLengthString { get; }

    public int ComponentCount
    {
        get => _componentCount;
        private set => SetProperty(ref _componentCount, value);
    }

    public int ChannelCount
    {
        get => _channelCount;
        private set => SetProperty(ref _channelCount, value);
    }

    public IEnumerable<ComponentDto> Components
    {
        get => _components;
        private set => SetProperty(ref _components, value);
    }

    public IEnumerable<TagDto> Tags
    {
        get => _tags;
        private set => SetProperty(ref _tags, value);
    }

    public void UpdateFromModel(Trial trial)
    {
        // This should never happen. If it does the there is a potential memory leak because the
        // old model is not getting disposed.
        if (trial.TrialId != TrialId)
        {
            throw new ArgumentException("The provided trial does not match this model's trial");
        }

        Name = trial.Name;
        Comments = trial.Comments;
        // These counts from the model are provisional and are overwritten below when the shpf
        // files are available.
        ComponentCount = trial.ComponentCount;
        ChannelCount = trial.ChannelCount;

        // Shpf files should never be null, but the plotting service is NOT updated in lock-step
        // with everything else, so getting a null value isn't out of the question
        if (trial.ShpfFiles != null)
        {
            Components = trial.ShpfFiles
                .SelectMany(s => s.Components)
                .Select(c => new ComponentDto(c))
                .OrderBy(c => c.Name, _numericStringComparer)
                .ToArray();
            // Counts are recomputed from the filtered channels, so hidden or unlogged channels are
            // not counted. DefaultIfEmpty makes an empty trial sum to 0.
            ComponentCount = Components.Count();
            ChannelCount = Components.Select(comp => comp.Channels.Count()).DefaultIfEmpty().Sum();
        }

        // Tags should never be null, but the plotting service is NOT updated in lock-step with
        // everything else, so getting a null value isn't out of the question
        if (trial.Tags != null)
        {
            UpdateTagsFromModel(trial);
        }
    }

    /// <summary>
    /// Tags are sorted by id so the first tag shown in each group stays stable between refreshes.
    /// Every tag is also kept in the combined Tags list.
    /// </summary>
    public void UpdateTagsFromModel(Trial trial)
    {
        var allTags = new List<TagDto>();
        var projectTags = new List<TagDto>();
        var subjectTags = new List<TagDto>();
        var otherTags = new List<TagDto>();
        foreach (var tag in trial.Tags.OrderBy(t => t.TagId))
        {
            var dto = new TagDto(tag);
            allTags.Add(dto);

            switch (tag.Type)
            {
                case TagType.Project:
                    projectTags.Add(dto);
                    break;
                case TagType.Subject:
                    subjectTags.Add(dto);
                    break;
                default:
                    otherTags.Add(dto);
                    break;
            }
        }

        // New lists are assigned on every call, which makes each TagGroupModel recompute its
        // display text.
        Tags = allTags;
        Projects.Tags = projectTags;
        Subjects.Tags = subjectTags;
        OtherTags.Tags = otherTags;
    }

    private static string ConvertToTimeString(double timeInSeconds)
    {
        if (timeInSeconds < 0)
        {
            return "?";
        }

        var time = TimeSpan.FromSeconds(timeInSeconds);
        return ((int)time.TotalHours).ToString("00") + time.ToString("\\:mm\\:ss\\.ff");
    }
}
