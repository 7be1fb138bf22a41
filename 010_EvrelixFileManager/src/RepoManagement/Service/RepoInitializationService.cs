/*
 * Prepares one repository's file database. It builds SQLite options for a file named after the
 * application inside the repository folder, creates the folder, applies pending migrations and
 * makes sure the running application version is recorded. Callers hand the returned options to the
 * file context factory, so later contexts open that same database.
 */
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.FileSystem;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.RepoManagement.Service
{
    internal class RepoInitializationService
    {
        private readonly ApplicationVersion _currentAppVersion;
        private readonly string _appName;
        private readonly FileSystemActions _fileSystem;

        public RepoInitializationService(ApplicationVersion currentAppVersion, string appName, FileSystemActions fileSystem)
        {
            _currentAppVersion = currentAppVersion;
            _appName = appName;
            _fileSystem = fileSystem;
        }

        public async Task<DbContextOptions<FileManagementContext>> InitializeRepositoryAsync(FileContextFactory fileContextFactory, DbContextOptions<FileManagementContext> baseOptions, string dbParentPath)
        {
            // For appName "MyApp" and folder D, the data source is D joined with "MyApp.db".
            var connectionString = new SqliteConnectionStringBuilder
            {
                DataSource = Path.Combine(dbParentPath, GetDbName())
            }.ConnectionString;

            var optionsBuilder = new DbContextOptionsBuilder<FileManagementContext>(baseOptions);
            optionsBuilder.UseSqlite(connectionString);

            // The folder is created before the first connection because SQLite creates the
            // database file but not missing parent folders.
            _fileSystem.CreateDirectoryIfNotExists(dbParentPath);

            using var context = fileContextFactory.CreateDbContext(optionsBuilder.Options);
            await context.Database.MigrateAsync();
            await EnsureCurrentApplicationVersionExists(context, _currentAppVersion);

            return optionsBuilder.Options;
        }

        public string GetDbName()
        {
            return _appName + ".db";
        }

        private static async Task EnsureCurrentApplicationVersionExists(FileManagementContext context, ApplicationVersion currentAppVersion)
        {
            // SingleOrDefaultAsync throws if the same version and application type already appear
            // more than once. If the pair is missing, the given instance itself is added and
            // saved.
            var appVer = await context.ApplicationVersions
                .SingleOrDefaultAsync(a => a.Version == currentAppVersion.Version && a.ApplicationType == currentAppVersion.ApplicationType);

            if (appVer == null)
            {
                await context.AddAsync(currentAppVersion);
                await context.SaveChangesAsync();
            }
        }
    }
}
