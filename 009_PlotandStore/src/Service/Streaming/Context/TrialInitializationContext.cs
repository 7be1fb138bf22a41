/*
 * Gathers what a new trial needs before it is stored: the repository manager, trial name, matching
 * application version row, tags and comments. CreateInstanceAsync is the only way to build one,
 * and it looks up the application version first. AttachToContextAsync then tags the trial, sets
 * its comments and adds it to the context, and only after that is Trial set.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using EldaDex.API.StreamContext.DataStream;
using EldaDex.FileManagement;
using EldaDex.Models;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Utility;

namespace Plot_and_Store.Service.Streaming.Context;

internal class TrialInitializationContext : ITrialInitializationContext
{
    public RepositoryManager RepoManager { get; }
    public string TrialName { get; }
    public ApplicationVersion ApplicationVersion { get; }
    public Trial? Trial { get; private set; }

    private readonly FileManagementContext _context;
    private readonly IEnumerable<TagDto> _tags;
    private readonly string _comments;

    private TrialInitializationContext(RepositoryManager repoManager, FileManagementContext context, string trialName, ApplicationVersion applicationVersion, IEnumerable<TagDto> tags, string comments)
    {
        RepoManager = repoManager;
        _context = context;
        TrialName = trialName;
        ApplicationVersion = applicationVersion;
        _tags = tags;
        _comments = comments;

    }

    public static async Task<TrialInitializationContext> CreateInstanceAsync(RepositoryManager repoManager, FileManagementContext context, string trialName, IEnumerable<TagDto> tags, string comments)
    {
        // SingleOrDefaultAsync gives null when no TrignoDiscover row has the current version
        // string and throws when several rows do. The version's ShpfFiles are loaded along with
        // it.
        var applicationVersion = await context.ApplicationVersions
            .Include(v => v.ShpfFiles)
            .SingleOrDefaultAsync(v => v.ApplicationType == Evrelix.FileManager.FileManagement.Enums.ApplicationType.TrignoDiscover &&
                                            v.Version == ApplicationConstants.AppVersionString);
        return new TrialInitializationContext(repoManager, context, trialName, applicationVersion, tags, comments);
    }

    public async Task AttachToContextAsync(Trial trial)
    {
        foreach (var tag in _tags)
        {
            var trialTag = await _context.FindOrCreateTagAsync(tag.Type, tag.Name);
            trial.AddTag(trialTag);
        }

        trial.Comments = _comments;

        // The trial is only added to the context here; nothing is saved in this method.
        await _context.Trials.AddAsync(trial);
        Trial = trial;
    }
}
