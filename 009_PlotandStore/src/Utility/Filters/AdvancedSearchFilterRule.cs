/*
 * A trial filter rule for the expandable advanced-search panel, holding bound criteria for
 * component name, channel name, comment text and triggered collection. ApplyFilter adds one Where
 * clause to the trial query for each filled criterion, so the criteria combine with AND, but only
 * while the panel is expanded. The owner supplies the search command, so pressing Search runs
 * whatever refresh that command performs.
 */
using Evrelix.FileManager.FileManagement.Model;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.Linq;
using System.Windows.Input;

namespace Plot_and_Store.Utility.Filters;
public class AdvancedSearchFilterRule : PropertyChangedBase, IFilterRule<Trial>
{
    public AdvancedSearchFilterRule(string labelText, ICommand searchCommand)
    {
        LabelText = labelText;
        SearchCommand = searchCommand;

        ToggleExpandedSearch = new DelegateCommand(ToggleAdvancedSearch);
    }
    public ICommand ToggleExpandedSearch { get; }

    private bool _isExpanded = false;
    public bool IsExpanded
    {
        get => _isExpanded;
        set => SetProperty(ref _isExpanded, value);
    }

    private string? _componentName = null;
    public string? ComponentName
    {
        get => _componentName;
        set => SetProperty(ref _componentName, value);
    }

    private string? _channelName = null;
    public string? ChannelName
    {
        get => _channelName;
        set => SetProperty(ref _channelName, value);
    }

    private string? _commentsContain = null;
    public string? CommentsContain
    {
        get => _commentsContain;
        set => SetProperty(ref _commentsContain, value);
    }

    private bool _triggeredCollection = false;
    public bool TriggeredCollection
    {
        get => _triggeredCollection;
        set => SetProperty(ref _triggeredCollection, value);
    }

    public ICommand SearchCommand { get; }

    public string LabelText { get; }

    private void ToggleAdvancedSearch(object arg)
    {
        IsExpanded = !IsExpanded;
    }
    public void ClearFilter()
    {
        TriggeredCollection = false;
        ChannelName = "";
        ComponentName = "";
        CommentsContain = "";
    }

    public IQueryable<Trial> ApplyFilter(IQueryable<Trial> query)
    {
        // A collapsed panel ignores every criterion, even ones that are still filled in, and
        // ClearFilter leaves IsExpanded as it is.
        if (!IsExpanded)
        {
            return query;
        }

        // Null and empty text both mean no constraint, which is why ClearFilter can reset the
        // fields to empty strings. Matching ignores case because both sides are lowercased. A
        // trial passes if any component in any of its ShpfFiles has a name containing the text, so
        // "amp" matches a component named "PreAmp".
        if (ComponentName!=null && ComponentName.Length > 0)
        {
            query = query
                .Where(trial => trial.ShpfFiles
                    .Any(file => file.Components
                        .Any(comp => comp.Name
                            .ToLower().Contains(ComponentName.ToLower()))));
        }
        // This applies the same any-file, any-component rule one level deeper: one matching
        // channel anywhere in the trial is enough.
        if (ChannelName != null && ChannelName.Length > 0)
        {
            query = query
                .Where(trial => trial.ShpfFiles
                    .Any(file => file.Components
                        .Any(comp => comp.Channels
                            .Any(chan => chan.Name.ToLower()
                                .Contains(ChannelName.ToLower())))));
        }
        if (CommentsContain != null && CommentsContain.Length > 0)
        {
            query = query.Where(t => t.Comments.ToLower().Contains(CommentsContain.ToLower()));
        }
        // Keeps every trigger setting other than None (immediate).
        if (TriggeredCollection)
        {
            query = query.Where(t => t.TriggerSetting != Evrelix.FileManager.FileManagement.Enums.TriggerSetting.None);
        }
        return query;
    }
}
