/*
 * Deletes trials by removing each trial's directory on disk and then its database row, keeping the
 * row of any trial whose directory is still there. Rows of successful deletions are saved before
 * any failure is reported. Failures are gathered into one AggregateException naming the affected
 * trials.
 */
using System.IO;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Properties;
using Evrelix.FileManager.RepoManagement;

namespace Plot_and_Store.Service.TrialMetaData
{
    public class DeleteTrialService
    {
        private readonly RepositoryManager _repoManager;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;

        public DeleteTrialService(RepositoryManager repoManager, IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _repoManager = repoManager;
            _contextFactory = contextFactory;
        }

        public async Task DeleteTrialAsync(IEnumerable<TrialDto> trialDtos)
        {
            using var context = _contextFactory.CreateDbContext();
            var errors = new List<(TrialDto, Exception)>();
            bool allSucceeded = true;

            foreach (var trialDto in trialDtos)
            {
                var trial = await context.Trials.FindAsync(trialDto.TrialId);
                (bool deleted, Exception? exception) = DeleteDirectoryIfExists(_repoManager.GetTrialDirectoryPath(trial));
                allSucceeded &= deleted;

                if (deleted)
                    context.Trials.Remove(trial);
                else if (exception != null)
                    errors.Add((trialDto, exception));
            }

            await context.SaveChangesAsync();

            if (!allSucceeded)
            {
                string message = Resources.HandleDeleteException_CouldNotDeleteTrial;
                // Skip(1).Any() is true when more than one trial was requested. For example, with
                // three trials and one failure, the all-trials message is used, followed by the
                // failed trial's name.
                if (trialDtos.Skip(1).Any())
                    message = Resources.CouldNotDeleteAllTrials;
                message += ": " + string.Join(", ", errors.Select(pair => pair.Item1.Name));
                throw new AggregateException(message, errors.Select(pair => pair.Item2));
            }
        }

        private (bool, Exception?) DeleteDirectoryIfExists(string directoryPath)
        {
            Exception? exception = null;
            if (Directory.Exists(directoryPath))
            {
                // The directory is moved to a unique name first, so when the move fails with an
                // IOException, such as while a file inside is held open, nothing under the
                // original path has been deleted.
                var tempName = directoryPath + Guid.NewGuid().ToString();
                try
                {
                    Directory.Move(directoryPath, tempName);
                }
                catch (IOException ex)
                {
                    exception = ex;
                }
                finally
                {
                    if (Directory.Exists(tempName))
                        Directory.Delete(tempName, true);
                }
            }
            // Success is judged by whether the original path is gone, not by whether the temporary
            // directory was removed.
            return (!Directory.Exists(directoryPath), exception);
        }
    }
}
