using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using FileReader.Other.Tags;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Tags;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plot_and_Store.Service.TrialSelection
{
    /// <summary>
    /// A service that handles the CRUD operations on the Tags.
    /// Throws Exceptions if the service receives 
    /// - calls to update or delete a tag that doesn't exist
    /// - calls to create a tag that already exists
    /// </summary>
    public class TagCRUDService : IAddItemService<TagDto>,
                                  IDeleteItemService<TagDto>,
                                  IEditItemService<TagDto>,
                                  IGetItemsService<TagDto>
    {
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;

        private static string NewTagBaseName => Plot_and_Store.Properties.Resources.NewTag;

        public TagCRUDService(IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// Picks the first free name of the form base, "base 2", "base 3" and so on among Other
        /// tags, then stores it through AddAsync.
        /// </summary>
        public async Task<TagDto> CreateNewTag()
        {
            var newTagName = NewTagBaseName;
            var newTagType = TagType.Other;

            using var context = _contextFactory.CreateDbContext();

            // Only Other tags whose name contains the base name can clash, so the candidate query
            // is narrowed to those; it is re-run against the database on each loop pass.
            var preExistingTagsOfSameType = context.Tags.Where(tag => tag.Type == newTagType
                                                                   && tag.Name.Contains(NewTagBaseName));

            var number = 1;
            // Starts at the bare base name; if taken, the next try is number 2, e.g. "New Tag" and
            // "New Tag 2" taken gives "New Tag 3".
            while (preExistingTagsOfSameType.Any(tag => tag.Name == newTagName))
            {
                number++;
                newTagName = $"{NewTagBaseName} {number}";
            }

            var newTagDto = new TagDto(newTagName, newTagType);
            return await AddAsync(newTagDto);
        }

        /// <summary>
        /// Throws InvalidOperationException if a tag with the same name and type exists; the
        /// returned DTO is built after saving so it carries the generated TagId.
        /// </summary>
        public async Task<TagDto> AddAsync(TagDto tagDto)
        {
            using var context = _contextFactory.CreateDbContext();

            await EnsureNoDuplicates(context.Tags, tagDto);

            var tag = new Tag(tagDto.Type, tagDto.Name);
            await context.AddAsync(tag);
            await context.SaveChangesAsync();

            return new TagDto(tag);
        }

        public async Task DeleteAsync(TagDto tagDto)
        {
            using var context = _contextFactory.CreateDbContext();

            var tag = await GetByIdAsync(context, tagDto.TagId);
            context.Tags.Remove(tag);

            await context.SaveChangesAsync();
        }

        /// <summary>
        /// The duplicate check excludes the tag itself, so saving a tag with its name unchanged
        /// does not throw.
        /// </summary>
        public async Task UpdateAsync(TagDto tagDto)
        {
            using var context = _contextFactory.CreateDbContext();
            var otherTags = context.Tags.Where(tag => tag.TagId != tagDto.TagId);
            await EnsureNoDuplicates(otherTags, tagDto);

            var tag = await GetByIdAsync(context, tagDto.TagId);
            tag.Type = tagDto.Type;
            tag.UpdateName(tagDto.Name);

            await context.SaveChangesAsync();
        }

        public async Task<IEnumerable<TagDto>> GetItemsAsync()
        {
            using var context = _contextFactory.CreateDbContext();

            return await context.Tags.Select(t => new TagDto(t))
                                     .ToArrayAsync();
        }

        /// <summary>
        /// FindAsync looks in the context first, then the database; a missing id becomes
        /// InvalidOperationException.
        /// </summary>
        private async Task<Tag> GetByIdAsync(FileManagementContext context, int tagId)
        {
            return await context.Tags.FindAsync(tagId)
                ?? throw new InvalidOperationException($"Could not find tag with id {tagId}");
        }

        /// <summary>
        /// A duplicate means the same name and the same type; equal names with different types are
        /// allowed.
        /// </summary>
        private async Task EnsureNoDuplicates(IQueryable<Tag> tags, TagDto tagDto)
        {
            if (await tags.AnyAsync(t => t.Name == tagDto.Name && t.Type == tagDto.Type))
            {
                throw new InvalidOperationException($"Cannot create the tag {tagDto.Name}({tagDto.Type}). The tag already exists.");
            }
        }
    }
}
