/*
 * Tracks the catalogue of repositories and which one is open, and keeps the file context factory
 * pointed at the open repository's database. CreateInstanceAsync opens the repository recorded in
 * the single EvrelixApplication row before it returns the manager, so SelectedRepository is set
 * from then on. Each public operation opens its own short-lived RepoManagementContext. Opening a
 * repository, deleting the selected one or moving it reruns RepoInitializationService on the
 * repository folder and hands the resulting options to the file context factory.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement.Context;
using Evrelix.FileManager.RepoManagement.Model;
using Evrelix.FileManager.RepoManagement.Service;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualBasic.FileIO;

namespace Evrelix.FileManager.RepoManagement
{
    public class RepositoryManager
    {
        private readonly RepoInitializationService _initalizationService;
        private readonly RepoContextFactory _repoContextFactory;
        private readonly FileContextFactory _fileContextFactory;
        private readonly DbContextOptions<FileManagementContext> _baseOptions;
        /// <summary>
        /// Cached snapshot of the open repository; OpenRepositoryAsync compares it by id to skip
        /// reopening.
        /// </summary>
        private RepoDto? _selectedRepository;

        private RepositoryManager(RepoInitializationService initalizationService, RepoContextFactory repoContextFactory, FileContextFactory fileContextFactory, DbContextOptions<FileManagementContext> baseOptions, string dataDirectory)
        {
            _initalizationService = initalizationService;
            _repoContextFactory = repoContextFactory;
            _fileContextFactory = fileContextFactory;
            _baseOptions = baseOptions;
            DataDirectory = dataDirectory;
        }

        /// <summary>
        /// Constructors cannot await, so the constructor is private and this factory finishes the
        /// asynchronous opening before any caller gets the instance.
        /// </summary>
        internal static async Task<RepositoryManager> CreateInstanceAsync(RepoInitializationService initalizationService, RepoContextFactory repoContextFactory, FileContextFactory fileContextFactory, DbContextOptions<FileManagementContext> baseOptions, string dataDirectory)
        {
            RepositoryManager instance = new(initalizationService, repoContextFactory, fileContextFactory, baseOptions, dataDirectory);
            await instance.InitializeAsync();
            
            return instance;
        }

        private async Task InitializeAsync()
        {
            using var context = _repoContextFactory.CreateDbContext();
            var app = await GetAppAsync(context);
            await OpenSelectedRepositoryAsync(app);
        }


        public RepoDto? SelectedRepository
        {
            get => _selectedRepository;
            private set => _selectedRepository = value;
        }

        public string DataDirectory { get; }

        // Validation Methods
        public bool IsValidRepositoryLocation(string directoryPath)
        {
            // A missing folder counts as valid, and an existing one only when it holds no files
            // and no subfolders; a folder holding a single file returns false.
            if (!Directory.Exists(directoryPath)) return true;
            
            var directory = new DirectoryInfo(directoryPath);
            var subDirs = directory.GetDirectories();
            var files = directory.GetFiles();

            return subDirs.Length == 0 && files.Length == 0;
        }

        public string GetTrialDirectoryPath(Trial trial)
        {
            // Relies on SelectedRepository, which is set once CreateInstanceAsync has returned.
            return GetTrialDirectoryPath(trial, SelectedRepository!.DirectoryPath);
        }

        public string GetTrialDirectoryPath(Trial trial, string parentDirectory)
        {
            // Each trial gets a subfolder named by its Guid in the default 36-character hyphenated
            // text.
            return Path.Combine(parentDirectory, trial.Guid.ToString());
        }

        public async Task<IEnumerable<RepoDto>> GetRepositoriesAsync()
        {
            using var context = _repoContextFactory.CreateDbContext();
            return await context.Repositories.Select(r => new RepoDto(r)).ToArrayAsync();
        }

        public async Task CreateRepositoryAsync(string repoName, string repoDir, string? description)
        {
            using RepoManagementContext context = _repoContextFactory.CreateDbContext();
            // Only the row is added here; the folder and database file are created when the
            // repository is first opened.
            var repo = new Repository(Guid.NewGuid(), repoName, repoDir) { Description = description };
            await context.Repositories.AddAsync(repo);
            await context.SaveChangesAsync();
        }

        public async Task DeleteRepositoryAsync(RepoDto dto)
        {
            using RepoManagementContext context = _repoContextFactory.CreateDbContext();
            var app = await GetAppAsync(context);

            var deletedSelectedRepo = false;
            // Deleting the selected repository first moves the selection elsewhere, so the
            // application row never points at a removed repository.
            if (app.SelectedRepository.RepositoryId == dto.RepositoryId)
            {
                //Ensure evrelix always has at least repo
                if (await context.Repositories.CountAsync() == 1)
                {
                    // A count of 1 means only the repository being deleted exists, so a fresh
                    // "Default" repository in a new Guid-named folder under DataDirectory replaces
                    // it; its folder and database are created when it is opened below.
                    var defaultRepoGuid = Guid.NewGuid();
                    var defaultRepoDir = Path.Combine(DataDirectory, defaultRepoGuid.ToString());
                    var defaultRepository = new Repository(defaultRepoGuid, "Default", defaultRepoDir);
                    context.Repositories.Add(defaultRepository);
                    app.SelectedRepository = defaultRepository;
                }
                else
                {
                    app.SelectedRepository = await context.Repositories.FirstAsync(r => r.RepositoryId != dto.RepositoryId);
                }

                deletedSelectedRepo = true;
            }

            // SingleAsync throws if the id is not in the database, before anything is saved.
            var repo = await context.Repositories.SingleAsync(r => r.RepositoryId == dto.RepositoryId);
            context.Repositories.Remove(repo);
            // One save commits the removal, any new default repository and the changed selection
            // together.
            await context.SaveChangesAsync();

            // Reopening runs after the save because OpenRepositoryAsync looks the new selection up
            // by id in its own context. The new id differs from the cached one, so the call does
            // not stop early.
            if (deletedSelectedRepo) await OpenSelectedRepositoryAsync(app);

            // The folder is removed only after the database change is committed, so a failed or
            // cancelled deletion leaves the row already gone.
            if (Directory.Exists(dto.DirectoryPath))
            {
                // Pooled connections keep the database file open, as in UpdateRepositoryAsync.
                SqliteConnection.ClearAllPools();
                // Sends the folder to the recycle bin and shows the shell's progress and
                // confirmation dialogs.
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(dto.DirectoryPath,
                    UIOption.AllDialogs,
                    RecycleOption.SendToRecycleBin);
            }
        }

        public async Task UpdateRepositoryAsync(RepoDto repo, string name, string directoryPath, string description)
        {
            using RepoManagementContext context = _repoContextFactory.CreateDbContext();
            var dbRepo = await context.Repositories.FindAsync(repo.RepositoryId)!;
            
            dbRepo.Name = name;
            dbRepo.Description = description;

            var didMoveDirectory = false;
            var oldDirPath = dbRepo.DirectoryPath;
            // The folder is only checked and moved when the path changes; a rename alone just
            // updates the row.
            if (dbRepo.DirectoryPath != directoryPath)
            {
                if (!IsValidRepositoryLocation(directoryPath))
                {
                    throw new ArgumentException("directoryPath must be an empty or non-existant directory.", nameof(directoryPath));
                }

                // If the old folder does not exist, only the recorded path changes and nothing is
                // moved.
                if (Directory.Exists(dbRepo.DirectoryPath))
                {
                    // Directory.Move needs a destination that does not exist. The check above
                    // guarantees any existing target is empty, so the non-recursive delete
                    // succeeds.
                    if (Directory.Exists(directoryPath)) Directory.Delete(directoryPath);
                    // Pooled connections keep the database file open, and Windows refuses to move a
                    // folder with a file open in it.
                    SqliteConnection.ClearAllPools();
                    Directory.Move(dbRepo.DirectoryPath, directoryPath);
                    didMoveDirectory = true;
                }
                
                dbRepo.DirectoryPath = directoryPath;
            }

            try
            {
                await context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                // Moves the folder back so disk and database agree again before the failure is
                // rethrown inside an ApplicationException.
                if (didMoveDirectory) Directory.Move(directoryPath, oldDirPath);
                throw new ApplicationException("Failed to update repository", e);
            }

            // Refreshes the cached DTO so callers see the new name and path of the open
            // repository, and points its file contexts at the new path as opening does.
            if (repo.RepositoryId == SelectedRepository!.RepositoryId)
            {
                SelectedRepository = new(dbRepo);
                // Only a path change needs reinitialising; a new name or description leaves the
                // database location as it was.
                if (dbRepo.DirectoryPath != oldDirPath)
                    _fileContextFactory.SetContextOptions(await _initalizationService.InitializeRepositoryAsync(_fileContextFactory, _baseOptions, dbRepo.DirectoryPath));
            }
        }

        /// <exception cref="ArgumentNullException">Thrown when dto is null</exception>
        public async Task OpenRepositoryAsync(RepoDto dto)
        {
            if (dto == null)
            {
                throw new ArgumentNullException(nameof(dto), "dto cannot be null");
            }

            // Opening the repository that is already open does nothing, so no migration or save
            // happens.
            if (SelectedRepository != null && SelectedRepository.RepositoryId == dto.RepositoryId)
            {
                return;
            }

            SelectedRepository = dto;

            using RepoManagementContext context = _repoContextFactory.CreateDbContext();
            var openedRepo = await context.Repositories.SingleAsync(r => r.RepositoryId == dto.RepositoryId);

            (await GetAppAsync(context)).SelectedRepository = openedRepo;
            await context.SaveChangesAsync();

            // Migrates the repository's database and records the current application version
            // before the factory is switched to it, so file contexts made afterwards target a
            // ready database.
            var options = await _initalizationService.InitializeRepositoryAsync(_fileContextFactory, _baseOptions, openedRepo.DirectoryPath);
            _fileContextFactory.SetContextOptions(options);
        }

        public async Task<bool> HasFileSystemBeenMigratedAsync()
        {
            using var fileContext = _repoContextFactory.CreateDbContext();
            var app = await GetAppAsync(fileContext);
            return app.HasFileSystemBeenMigrated;
        }

        public async Task SetFileSystemMigrationStatusToTrueAsync()
        {
            using var fileContext = _repoContextFactory.CreateDbContext();
            var app = await GetAppAsync(fileContext);
            // The flag is one-way: a second call throws ArgumentException from the setter, before
            // anything is saved.
            app.HasFileSystemBeenMigrated = true;
            await fileContext.SaveChangesAsync();
        }

        #region Private Helpers

        private async Task OpenSelectedRepositoryAsync(EvrelixApplication app)
        {
            // Goes through OpenRepositoryAsync, so nothing happens when that repository is already
            // the cached selection.
            await OpenRepositoryAsync(new RepoDto(app.SelectedRepository));
        }

        private static async Task<EvrelixApplication> GetAppAsync(RepoManagementContext context)
        {
            // SingleAsync throws unless exactly one application row exists, and WelviTixBuilder
            // creates that row during startup. Include loads the selected repository with the row,
            // which callers read by id.
            return await context.EvrelixApplications.Include(a => a.SelectedRepository).SingleAsync();
        }

        #endregion

    }
}
