/*
 * A trial filter rule driven by tags picked in a tag manager. The constructor gives the
 * SelectedTags collection to a CollectionTabTagService, and the supplied factory builds the
 * TagManager around that service. The TagManager therefore works against the same collection
 * instance that ApplyFilter reads.
 */
using Evrelix.FileManager.FileManagement.Model;
using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Service.Tags;
using Plot_and_Store.ViewModel.Tags;
using System.Collections.ObjectModel;

namespace Plot_and_Store.Utility.Filters;
public class TagFilterRule : PropertyChangedBase, IFilterRule<Trial>
{
    public ObservableCollection<TagDto> SelectedTags { get; } = new ObservableCollection<TagDto>();

    public TagFilterRule(string labelText, Func<ITagService, TagManagerViewModel> tagManagerFactory)
    {
        LabelText = labelText;

        ITagService collectionTabTagService = new CollectionTabTagService(SelectedTags);
        TagManager = tagManagerFactory(collectionTabTagService);
    }

    public string LabelText { get; }
    public TagManagerViewModel TagManager { get; }

    public IQueryable<Trial> ApplyFilter(IQueryable<Trial> query)
    {
        if (SelectedTags.Count == 0)
        {
            return query;
        }

        // The array holds tag IDs. A trial passes if it carries at least one of them, so selecting
        // tags 3 and 7 keeps a trial tagged 7 and 9.
        int[] filteredTrialIds = SelectedTags.Select(t => t.TagId).ToArray();
        return query.Where(trial => trial.Tags.Count(t => filteredTrialIds.Contains(t.TagId)) > 0);
    }

    public void ClearFilter()
    {
        SelectedTags.Clear();
    }
}
