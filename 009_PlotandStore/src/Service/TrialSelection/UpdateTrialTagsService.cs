/*
 * Reads tags and applies a trial's chosen tags. UpdateTagsAsync loads the trial with its tags and
 * removes each stored tag whose id is not in the applied list. It then adds each applied tag that
 * is not already stored, looks it up by id, and saves once.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Tags;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plot_and_Store.Service.TrialSelection
{
    public class UpdateTrialTagsService
    {
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;

        public UpdateTrialTagsService(IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<IEnumerable<TagDto>> GetTagsAsync()
        {
            using var context = _contextFactory.CreateDbContext();

            return await context.Tags.Select(t => new TagDto(t))
                                     .ToArrayAsync();
        }

        public async Task<IEnumerable<TagDto>> GetTagsForTrialAsync(int trialId)
        {
            using var context = _contextFactory.CreateDbContext();

            // SingleAsync throws if no trial has the id.
            var trial = await context.Trials.Include(t => t.Tags)
                                            .SingleAsync(t => t.TrialId == trialId);

            return trial.Tags.Select(t => new TagDto(t)).ToArray();
        }

        public async Task UpdateTagsAsync(int trialId, IEnumerable<TagDto> appliedTags)
        {
            using var context = _contextFactory.CreateDbContext();
            var trial = await context.Trials.Include(t => t.Tags)
                                      .SingleAsync(t => t.TrialId == trialId);

            // The snapshot keeps RemoveTag from changing the collection being iterated. The add
            // pass also compares against the tags as they were before any removal.
            var trialDbTags = trial.Tags.ToArray();
            foreach (var tag in trialDbTags)
            {
                if (appliedTags.Count(t => t.TagId == tag.TagId) == 0)
                {
                    trial.RemoveTag(tag);
                }
            }

            foreach (var tag in appliedTags)
            {
                if (trialDbTags.Count(t => t.TagId == tag.TagId) == 0)
                {
                    // Tags are matched by TagId only. The tag entity comes from the context
                    // through FindAsync rather than from the DTO.
                    trial.AddTag(await context.Tags.FindAsync(tag.TagId));
                }
            }
            await context.SaveChangesAsync();
        }
    }
}
