/*
 * Supplies the repository manager, trial name and application version for setting up a trial, and
 * attaches a Trial to the context asynchronously.
 */
using System.Threading.Tasks;

using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;

namespace EldaDex.API.StreamContext.DataStream;

public interface ITrialInitializationContext
{
    RepositoryManager RepoManager { get; }
    string TrialName { get; }
    ApplicationVersion ApplicationVersion { get; }
    Task AttachToContextAsync(Trial trial);
}
