/*
 * Drives the file manager's start-up through WelviTixBuilder against a temporary data directory
 * and checks the RepositoryManager it returns. Calling StartAsync twice in one test stands for
 * restarting the program over the same directory. This lets the tests check what persists between
 * starts: Repositories.db, each repository's own database named after the application, the
 * selected repository and the file system migration flag.
 */
using Evrelix.FileManager;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using Microsoft.Data.Sqlite;

namespace FileManager.Tests;

/// <summary>
/// Each test works in its own temporary data directory.
/// </summary>
public abstract class DataDirectoryTest : IDisposable
{
    protected const string AppName = "Trigno Discover";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own new folder here.
    /// </summary>
    protected readonly string Dir = Directory.CreateTempSubdirectory("evrelix-fm-").FullName;

    /// <summary>
    /// Both callbacks passed to the builder ignore their argument. The tests use only the
    /// repository manager from the returned pair.
    /// </summary>
    protected async Task<(IDynamicDbContextFactory<FileManagementContext> Files, RepositoryManager Repos)> StartAsync()
        => await new WelviTixBuilder(new ApplicationVersion("1.0", ApplicationType.TrignoDiscover), _ => { }, _ => { }, Dir, AppName)
            .BuildAsync();

    public void Dispose()
    {
        // Pooled SQLite connections keep the database files open, and they must be released before
        // the folder can be deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(Dir, true);
    }
}

public class RepositoryTests : DataDirectoryTest
{
    [Fact]
    public async Task FirstStartCreatesDefaultRepository_SecondStartFindsIt()
    {
        var (_, repos) = await StartAsync();

        // A first start over an empty directory creates Repositories.db and a single repository
        // named "Default", selects it, and gives it its own database file named after the
        // application.
        Assert.True(File.Exists(Path.Combine(Dir, "Repositories.db")));
        var repo = Assert.Single(await repos.GetRepositoriesAsync());
        Assert.Equal("Default", repo.Name);
        Assert.Equal(repo, repos.SelectedRepository);
        Assert.True(File.Exists(Path.Combine(repo.DirectoryPath, AppName + ".db")));
        Assert.False(await repos.HasFileSystemBeenMigratedAsync());

        // A second start over the same directory finds the existing repository instead of creating
        // another one.
        var (_, again) = await StartAsync();
        Assert.Equal(repo, Assert.Single(await again.GetRepositoriesAsync()));
    }

    [Fact]
    public async Task StartWithoutRepositoriesDb_FindsExistingRepositoryFolder()
    {
        var (_, first) = await StartAsync();
        var repo = first.SelectedRepository;
        // The pools are cleared so that Repositories.db can be deleted. The next start must then
        // find the repository from its folder alone, keeping both its Guid and its path.
        SqliteConnection.ClearAllPools();
        File.Delete(Path.Combine(Dir, "Repositories.db"));

        var (_, second) = await StartAsync();

        Assert.Equal(repo.Guid, second.SelectedRepository.Guid);
        Assert.Equal(repo.DirectoryPath, second.SelectedRepository.DirectoryPath);
    }

    [Fact]
    public async Task CreateOpenRenameAndDeleteRepositories()
    {
        var (_, repos) = await StartAsync();
        await repos.CreateRepositoryAsync("Lab", Path.Combine(Dir, "lab"), "gait lab");
        var lab = (await repos.GetRepositoriesAsync()).Single(r => r.Name == "Lab");

        await repos.OpenRepositoryAsync(lab);
        Assert.Equal(lab, repos.SelectedRepository);
        Assert.True(File.Exists(Path.Combine(lab.DirectoryPath, AppName + ".db")));

        var moved = Path.Combine(Dir, "lab2");
        // Updating the selected repository with a new path moves its database into the new folder,
        // removes the old folder, and changes the name on the selected repository.
        await repos.UpdateRepositoryAsync(lab, "Lab 2", moved, "moved");
        Assert.Equal("Lab 2", repos.SelectedRepository.Name);
        Assert.True(File.Exists(Path.Combine(moved, AppName + ".db")));
        Assert.False(Directory.Exists(lab.DirectoryPath));
        // A target folder that is not empty is refused.
        await Assert.ThrowsAsync<ArgumentException>(() =>
            repos.UpdateRepositoryAsync(repos.SelectedRepository, "Lab 2", Dir, "moved"));

        // The selected repository, its folder already gone (the recycle bin is Windows-only), is
        // deleted: another one is selected.
        SqliteConnection.ClearAllPools();
        Directory.Delete(moved, true);
        await repos.DeleteRepositoryAsync(repos.SelectedRepository);
        // After the deletion only "Default" remains, and it becomes the selected repository.
        var left = Assert.Single(await repos.GetRepositoriesAsync());
        Assert.Equal(left, repos.SelectedRepository);

        // The migration flag was false after the first start, and once set it reads back as true.
        await repos.SetFileSystemMigrationStatusToTrueAsync();
        Assert.True(await repos.HasFileSystemBeenMigratedAsync());
    }
}
