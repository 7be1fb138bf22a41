/*
 * Keeps tags in an in-memory collection without touching a database, so changes only alter the
 * collection passed in, or a private one when none is given.
 */
using Plot_and_Store.Model.Tags;
using System.Collections.ObjectModel;

namespace Plot_and_Store.Service.Tags
{
    public class CollectionTabTagService : ITagService
    {
        private readonly ObservableCollection<TagDto> _appliedTags;

        public CollectionTabTagService(ObservableCollection<TagDto>? appliedTags = null)
        {
            _appliedTags = appliedTags ?? new ObservableCollection<TagDto>();
        }

        public void ApplyTag(TagDto tag)
        {
            // Duplicates are judged by name and type rather than by reference, so an equal tag is
            // not added twice.
            bool tagExists = _appliedTags.Any(addedTag => addedTag.Name == tag.Name && addedTag.Type == tag.Type);
            if (!tagExists)
            {
                _appliedTags.Add(tag);
            }
        }

        public void RemoveTag(TagDto tag)
        {
            _appliedTags.Remove(tag);
        }
    }
}
