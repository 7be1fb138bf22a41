/*
 * Starts the file manager. It creates the repository catalogue database in the data directory,
 * migrates it and makes sure it holds exactly one application row with a selected repository. It
 * then builds the RepositoryManager, which opens that repository. BuildAsync returns the file
 * context factory together with the manager, and the factory points at a database only once the
 * manager has opened a repository. When no application row exists, a default repository is taken
 * from the catalogue, adopted from a matching folder on disk, or created new.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.FileSystem;
using Evrelix.FileManager.RepoManagement;
using Evrelix.FileManager.RepoManagement.Context;
using Evrelix.FileManager.RepoManagement.Model;
using Evrelix.FileManager.RepoManagement.Service;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager
{
    public class WelviTixBuilder
    {
        private readonly ApplicationVersion _currentAppVersion;
        private readonly DbContextOptions<RepoManagementContext> _baseRepoContextOptions;
        private readonly DbContextOptions<FileManagementContext> _baseFileContextOptions;
        private readonly string _dataDirectory;
        private readonly string _appName;
        private readonly RepoInitializationService _repoInitService;

        /// <summary>
        /// Both option delegates are applied once here; the SQLite connections are layered on top
        /// of these base options later.
        /// </summary>
        public WelviTixBuilder(ApplicationVersion currentAppVersion, Action<DbContextOptionsBuilder<RepoManagementContext>> applyRepoDbOptions, Action<DbContextOptionsBuilder<FileManagementContext>> applyFileDbOptions, string dataDirectory, string appName)
        {
            _currentAppVersion = currentAppVersion;
            _baseRepoContextOptions = GetOptions(applyRepoDbOptions);
            _baseFileContextOptions = GetOptions(applyFileDbOptions);
            _dataDirectory = dataDirectory;
            _appName = appName;
            _repoInitService = new RepoInitializationService(_currentAppVersion, _appName, new FileSystemActions());
        }

        public async Task<(IDynamicDbContextFactory<FileManagementContext>, RepositoryManager)> BuildAsync()
        {
            var fileContextFactory = new FileContextFactory();
            // The catalogue must be ready first, because creating the manager reads the
            // application row from it.
            var repoContextFactory = await InitializeRepoContextFactoryAsync(fileContextFactory);
            var repoManager = await RepositoryManager.CreateInstanceAsync(_repoInitService, repoContextFactory, fileContextFactory, _baseFileContextOptions, _dataDirectory);

            return (fileContextFactory, repoManager);
        }

        private async Task<bool> DoesEvrelixAppExistAsync(RepoManagementContext context)
        {
            // The rows are counted rather than checked for existence, so more than one row is
            // reported as an error instead of being ignored.
            return (await context.EvrelixApplications.CountAsync()) switch
            {
                0 => false,
                1 => true,
                _ => throw new InvalidOperationException("Cannot have multiple instances of EvrelixApplication in the database"),
            };
        }

        private async Task<Repository> GetDefaultRepoAsync(RepoManagementContext context, FileContextFactory fileContextFactory)
        {
            // A repository already in the catalogue wins, and the one with the lowest id is taken.
            var defaultRepoDir = await context.Repositories.OrderBy(r => r.RepositoryId).FirstOrDefaultAsync();
            if (defaultRepoDir != null)
            {
                return defaultRepoDir;
            }

            var databaseName = _repoInitService.GetDbName();
            // Otherwise the first subfolder of the data directory is adopted whose name parses as
            // a Guid and that holds a file named like the repository database, and that Guid
            // becomes its identity.
            var foundRepo = Directory.EnumerateDirectories(_dataDirectory)
                .Where(p => Guid.TryParse(GetDbName(p), out _))
                .Where(p => Directory.GetFiles(p).FirstOrDefault(p => GetDbName(p) == databaseName) != null)
                .FirstOrDefault();

            if (foundRepo != null)
            {
                defaultRepoDir = new Repository(Guid.Parse(GetDbName(foundRepo)), "Default", foundRepo);
                // The repository is added but not saved; the caller saves it together with the
                // application row. Its database is migrated later, when the manager opens it.
                context.Repositories.Add(defaultRepoDir);
                return defaultRepoDir;
            }

            // With nothing to adopt, a new Guid-named folder is initialised right away and
            // registered.
            var repoGuid = Guid.NewGuid();
            var repoDir = Path.Combine(_dataDirectory, repoGuid.ToString());
            await _repoInitService.InitializeRepositoryAsync(fileContextFactory, _baseFileContextOptions, repoDir);
            defaultRepoDir = new Repository(repoGuid, "Default", repoDir);
            context.Repositories.Add(defaultRepoDir);
            return defaultRepoDir;
        }



        private async Task<RepoContextFactory> InitializeRepoContextFactoryAsync(FileContextFactory fileContextFactory)
        {
            // The catalogue is the file Repositories.db directly inside the data directory.
            var databaseSourceDir = Path.Combine(_dataDirectory, "Repositories.db");
            var connectionStringBuilder = new SqliteConnectionStringBuilder { DataSource = databaseSourceDir };

            var repoContextFactory = new RepoContextFactory(_baseRepoContextOptions,
                    options => options.UseSqlite(connectionStringBuilder.ConnectionString));
            using (var context = repoContextFactory.CreateDbContext())
            {
                // Migrating first makes sure the tables exist before they are counted.
                await context.Database.MigrateAsync();

                if (!await DoesEvrelixAppExistAsync(context))
                {
                    var defaultRepoDir = await GetDefaultRepoAsync(context, fileContextFactory);
                    var evrelixApp = new EvrelixApplication(defaultRepoDir);

                    await context.EvrelixApplications.AddAsync(evrelixApp);
                    await context.SaveChangesAsync();
                }


                return repoContextFactory;
            }
        }


        #region Helpers

        /// <summary>
        /// Returns the text after the last directory separator, e.g. "C:\data\x.db" gives "x.db"; a
        /// path with no separator comes back whole.
        /// </summary>
        private static string GetDbName(string path)
        {
            var dbName = path;
            // Splitting on a backslash as well as the platform separator handles Windows-style
            // paths on any platform.
            var index = path.LastIndexOfAny(['\\', Path.DirectorySeparatorChar]) + 1;
            return dbName[index..];
        }

        private static DbContextOptions<T> GetOptions<T>(Action<DbContextOptionsBuilder<T>> applyOptions)
            where T : DbContext
        {
            var optionsBuilder = new DbContextOptionsBuilder<T>();
            applyOptions(optionsBuilder);

            return optionsBuilder.Options;
        }

        #endregion
    }
}
