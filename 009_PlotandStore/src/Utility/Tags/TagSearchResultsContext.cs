/*
 * Pairs the TagManagerViewModel that started a tag search with the tags that search returned.
 */
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Utility.Tasks;
using Plot_and_Store.ViewModel.Tags;

namespace Plot_and_Store.Utility.Tags;
public class TagSearchResultsContext : TaskResultContext<TagManagerViewModel, IEnumerable<TagDto>>
{
    public TagSearchResultsContext(TagManagerViewModel originalContext, IEnumerable<TagDto> result) : base(originalContext, result) { }
}
