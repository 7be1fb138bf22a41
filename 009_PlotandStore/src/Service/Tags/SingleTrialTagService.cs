/*
 * Applies or removes one tag on a single trial in the database and then refreshes that trial's DTO
 * from the saved entity. Each call uses its own short-lived context and saves at once. It calls
 * AddTag or RemoveTag directly, without first checking whether the trial already has the tag.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Model.TrialSelection;

namespace Plot_and_Store.Service.Tags
{
    public class SingleTrialTagService : ITagService
    {
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly TrialDto _trial;

        public SingleTrialTagService(IDynamicDbContextFactory<FileManagementContext> contextFactory,
                                     TrialDto trial)
        {
            _contextFactory = contextFactory;
            _trial = trial;
        }

        public void ApplyTag(TagDto tag)
        {
            using var context = _contextFactory.CreateDbContext();
            Trial dbTrial = GetDbTrial(context, _trial);
            Tag dbTag = GetDbTag(context, tag);
            dbTrial.AddTag(dbTag);
            context.SaveChanges();
            // The DTO is refreshed only after SaveChanges returns, so a failed save leaves it
            // showing the old tags.
            _trial.UpdateTagsFromModel(dbTrial);
        }

        public void RemoveTag(TagDto tag)
        {
            using var context = _contextFactory.CreateDbContext();
            Trial dbTrial = GetDbTrial(context, _trial);
            Tag dbTag = GetDbTag(context, tag);
            dbTrial.RemoveTag(dbTag);
            context.SaveChanges();
            _trial.UpdateTagsFromModel(dbTrial);
        }

        private Trial GetDbTrial(FileManagementContext context, TrialDto trial)
        {
            // Including Tags loads the trial's current tags, so AddTag, RemoveTag and
            // UpdateTagsFromModel work on its full tag collection.
            return context.Trials.Include(t => t.Tags).SingleOrDefault(t => t.TrialId == trial.TrialId)
                ?? throw new InvalidOperationException($"Could not find a trial with trial id '{trial.TrialId}'");
        }

        private Tag GetDbTag(FileManagementContext context, TagDto tag)
        {
            return context.Tags.SingleOrDefault(t => t.TagId == tag.TagId)
                ?? throw new InvalidOperationException($"Could not find a tag with tag id '{tag.TagId}'");
        }
    }
}
