using System.Threading.Tasks;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Plot_and_Store.Service.FileSystemMigration
{
    /// <summary>
    /// Service which manages all logic pertaining to the automatic file system migration process
    /// </summary>
    public class AutoFileSystemMigrationService
    {
        /// <summary>
        /// Logger for the <see cref="AutoFileSystemMigrationService"/>.
        /// </summary>
        private readonly ILogger<AutoFileSystemMigrationService> _logger;

        /// <summary>
        /// Repository Manager for accessing the design time context
        /// </summary>
        private readonly RepositoryManager _repoManager;
        private readonly Evrelix.FileManager.Context.IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> _contextFactory;

        /// <summary>
        /// Create a new instance of the <see cref="AutoFileSystemMigrationService"/>.
        /// </summary>
        /// <param name="logger">Logger to be used by this instance.</param>
        /// <param name="repoManager">The design time repository manager.</param>
        /// <param name="contextFactory">
        /// Factory for the file management database context that this <see cref="AutoFileSystemMigrationService"/> checks.
        /// </param>
        public AutoFileSystemMigrationService(ILogger<AutoFileSystemMigrationService> logger, 
                                              RepositoryManager repoManager,
                                              Evrelix.FileManager.Context.IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> contextFactory)
        {
            _logger = logger;
            _repoManager = repoManager;
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// Has the file system already been migrated?
        /// </summary>
        /// <returns><see langword="true"/> if the file system has already been migrated</returns>
        public async Task<bool> HasFileSystemBeenMigratedAsync()
        {
            // The repository flag is checked first, so the database is only queried when the flag
            // says the migration has not happened.
            bool designTimeCheck = await _repoManager.HasFileSystemBeenMigratedAsync();
            if (designTimeCheck == true)
            {
                return true;
            }

            // Any trial in the database means an import has already happened, even when the
            // repository flag was never set.
            using var context = _contextFactory.CreateDbContext();
            bool anyTrials = await context.Trials.AnyAsync();
            if (anyTrials == true)
            {
                _logger.LogInformation("Repo db state is not up to date: file system has already been migrated. Updating repo db state to match file system migration state.");
                // The flag is written back so later calls return from the first check without
                // opening a context.
                await SetFileSystemMigrationStatusToTrueAsync();
                return true;
            }
            else
            {
                // An empty Trials table means false, even if old-layout folders exist on disk.
                return false;
            }
        }

        /// <summary>
        /// Should only be called after all .shpfs from previous versions 
        /// have been successfully imported in the new system
        /// </summary>
        public async Task SetFileSystemMigrationStatusToTrueAsync()
        {
            await _repoManager.SetFileSystemMigrationStatusToTrueAsync();
        }
    }
}
