/*
 * Looks up tags by search text and by exact name, opening a short-lived database context for each
 * call. GetFirstTagsAsync puts case-insensitive exact matches first, then fills any remaining
 * slots with names that contain the search text. Each group is sorted by name.
 */
using System.Linq.Expressions;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.Context;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Tags;

namespace Plot_and_Store.Service.Tags
{
    public class TagManagerService
    {
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        public TagManagerService(IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<IEnumerable<TagDto>> GetFirstTagsAsync(string searchString, int count)
        {
            using var context = _contextFactory.CreateDbContext();
            if (string.IsNullOrEmpty(searchString))
            {
                // A null or empty search returns up to count of the most recently used tags
                // instead.
                return await context.Tags.OrderByDescending(t => t.LastUsedDate).Take(count).Select(t => new TagDto(t)).ToArrayAsync();
            }
            var equivalentTags = await RunQuery(t => t.Name.ToLower() == searchString.ToLower());
            // Example: with count 5 and 2 exact matches, up to 3 containing matches are added;
            // with 5 or more exact matches, only the first 5 are returned. A count of 0 returns an
            // empty result here.
            if (equivalentTags.Count() >= count)
            {
                return equivalentTags.Take(count).Select(t => new TagDto(t)).ToArray();
            }
            var fullCount = new List<Tag>(equivalentTags);
            // Exact matches are excluded so they are not added a second time.
            var similarTags = await RunQuery(t => t.Name.ToLower().Contains(searchString.ToLower()) && t.Name.ToLower() != searchString.ToLower());
            fullCount.AddRange(similarTags.Take(count - fullCount.Count).ToArray());
            return fullCount.Select(t => new TagDto(t)).ToArray();

            // Captures the using-scoped context, so every call must be awaited before the method
            // returns and the context is disposed.
            async Task<IEnumerable<Tag>> RunQuery(Expression<Func<Tag, bool>> query)
            {
                return await context.Tags.Where(query).OrderBy(t => t.Name).ToArrayAsync();
            }
        }

        /// <summary>
        /// Unlike the search, Name is compared without lowercasing; the array may be empty or may
        /// hold several tags with the same name.
        /// </summary>
        public IEnumerable<TagDto> GetTagByName(string name) 
        {
            using var context = _contextFactory.CreateDbContext();
            return context.Tags.Where(t => t.Name == name).Select(t => new TagDto(t)).ToArray();
        }
    }
}
