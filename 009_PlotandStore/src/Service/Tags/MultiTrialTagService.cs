/*
 * Applies and removes a tag across a set of trials in the database and mirrors the result in a
 * shared collection of applied tags. The constructor seeds that collection with the tags that all
 * the given trials share, matched by tag id. Each apply or remove opens one context, changes each
 * trial that needs it, and saves. It then refreshes that trial's DTO from the saved entity before
 * updating the collection.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Model.TrialSelection;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Plot_and_Store.Service.Tags
{
    public class MultiTrialTagService : ITagService
    {
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly IEnumerable<TrialDto> _trials;
        private readonly ObservableCollection<TagDto> _appliedTags;

        public MultiTrialTagService(IDynamicDbContextFactory<FileManagementContext> contextFactory,
                                    IEnumerable<TrialDto> trials,
                                    ObservableCollection<TagDto> appliedTags)
        {
            _contextFactory = contextFactory;
            _trials = trials;
            _appliedTags = appliedTags;

            // The collection is not cleared first, so any tags it already holds stay beside the
            // common ones.
            foreach (TagDto tagDto in FindCommonTags(trials))
            {
                _appliedTags.Add(tagDto);
            }
        }

        public void ApplyTag(TagDto tag)
        {
            using var context = _contextFactory.CreateDbContext();
            foreach (var trial in _trials)
            {
                Trial dbTrial = GetDbTrial(context, trial);
                Tag dbTag = GetDbTag(context, tag);
                // Trials that already carry the tag are skipped. Both entities come from the same
                // tracking context, so EF Core returns the same Tag instance for the same key, and
                // Contains finds it by reference.
                if (!dbTrial.Tags.Contains(dbTag))
                {
                    dbTrial.AddTag(dbTag);
                    // Saving per trial means trials handled earlier in the loop stay changed if a
                    // later lookup throws.
                    context.SaveChanges();
                    trial.UpdateTagsFromModel(dbTrial);
                }
            }

            _appliedTags.Add(tag);
        }

        public void RemoveTag(TagDto tag)
        {
            using var context = _contextFactory.CreateDbContext();
            foreach (var trial in _trials)
            {
                Trial dbTrial = GetDbTrial(context, trial);
                Tag dbTag = GetDbTag(context, tag);
                if (dbTrial.Tags.Contains(dbTag))
                {
                    dbTrial.RemoveTag(dbTag);
                    context.SaveChanges();
                    trial.UpdateTagsFromModel(dbTrial);
                }
            }

            _appliedTags.Remove(tag);
        }

        private Trial GetDbTrial(FileManagementContext context, TrialDto trial)
        {
            // Tags are loaded with the trial so the Contains checks and UpdateTagsFromModel see
            // its full tag list; SingleOrDefault also throws if more than one trial matches the
            // id.
            return context.Trials.Include(t => t.Tags).SingleOrDefault(t => t.TrialId == trial.TrialId)
                ?? throw new InvalidOperationException($"Could not find a trial with trial id '{trial.TrialId}'");
        }

        private Tag GetDbTag(FileManagementContext context, TagDto tag)
        {
            return context.Tags.SingleOrDefault(t => t.TagId == tag.TagId)
                ?? throw new InvalidOperationException($"Could not find a tag with tag id '{tag.TagId}'");
        }

        private IEnumerable<TagDto> FindCommonTags(IEnumerable<TrialDto> trials)
        {
            // The first trial's tags seed the candidate list, and each trial then strips the tags
            // it lacks; the first trial compared against itself changes nothing.
            var intersection = new List<TagDto>(trials.FirstOrDefault().Tags);
            var comparer = new TagDtoComparer();
            foreach (TrialDto trial in trials)
            {
                if (intersection.Count == 0)
                    break;

                for (int i = 0; i < intersection.Count; i++)
                {
                    if (!trial.Tags.Contains(intersection[i], comparer))
                    {
                        intersection.RemoveAt(i);
                        // Stepping back keeps the index on the element that slid into the removed
                        // slot. For example, with [A,B,C] and a trial holding A and C, B is
                        // removed at index 1, and C, now at index 1, is checked next.
                        i--;
                    }
                }
            }
            return intersection;
        }

        private class TagDtoComparer : IEqualityComparer<TagDto>
        {
            public bool Equals([AllowNull] TagDto x, [AllowNull] TagDto y)
            {
                // Tags match by id alone, and the hash uses the same id so equal tags always hash
                // alike.
                return x.TagId == y.TagId;
            }

            public int GetHashCode([DisallowNull] TagDto obj)
            {
                return obj.TagId;
            }
        }
    }
}
