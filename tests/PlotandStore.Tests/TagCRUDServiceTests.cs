/*
 * Tests TagCRUDService against a real SQLite database, which the builder creates in a fresh
 * temporary directory for each test instance. New tags are named from Resources.NewTag, with a
 * number appended from 2 onward. A duplicate of the same name and type is refused, and renames and
 * deletes reach the stored items. Dispose clears SQLite connection pools before it removes the
 * directory.
 */
using Evrelix.FileManager;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.FileManagement.Model;
using FileReader.Other.Tags;
using Microsoft.Data.Sqlite;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.TrialSelection;

namespace PlotandStore.Tests;

/// <summary>
/// The tag manager's create, rename and delete, on a database made by the file manager in a
/// temporary data directory.
/// </summary>
public class TagCRUDServiceTests : IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own directory and database.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("evrelix-tags-").FullName;

    private async Task<IDynamicDbContextFactory<FileManagementContext>> StartAsync()
    {
        // Only the first element of the builder's result, the context factory, is kept, and both
        // callbacks do nothing.
        var (files, _) = await new WelviTixBuilder(new ApplicationVersion("1.0", ApplicationType.TrignoDiscover), _ => { }, _ => { }, _dir, "Trigno Discover")
            .BuildAsync();
        return files;
    }

    public void Dispose()
    {
        // Pooled connections can keep the database file open, so the pools are cleared first to
        // let the directory be deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    [Fact]
    public async Task NewTagsGetTheFirstFreeNumberedName()
    {
        var service = new TagCRUDService(await StartAsync());

        var first = await service.CreateNewTag();
        var second = await service.CreateNewTag();

        Assert.Equal(Resources.NewTag, first.Name);
        // The second tag gets the suffix 2, not 1, because the first tag holds the bare name.
        Assert.Equal($"{Resources.NewTag} 2", second.Name);
        // Tags created this way are of type Other.
        Assert.Equal(TagType.Other, second.Type);
        Assert.Equal(2, (await service.GetItemsAsync()).Count());
    }

    [Fact]
    public async Task DuplicatesAreRefused_SameNameOfAnotherTypeIsNot()
    {
        var service = new TagCRUDService(await StartAsync());
        var tag = await service.AddAsync(new TagDto("Knee", TagType.Subject));

        await Assert.ThrowsAsync<InvalidOperationException>(() => service.AddAsync(new TagDto("Knee", TagType.Subject)));
        // The same name with a different type is accepted, so names must be unique only within a
        // type.
        await service.AddAsync(new TagDto("Knee", TagType.Project));
        // Saving a tag under its own name is no duplicate.
        await service.UpdateAsync(tag);
    }

    [Fact]
    public async Task RenameAndDelete_MissingTagThrows()
    {
        var service = new TagCRUDService(await StartAsync());
        var tag = await service.AddAsync(new TagDto("Hip", TagType.Other));

        tag.Name = "Ankle";
        await service.UpdateAsync(tag);
        Assert.Equal("Ankle", Assert.Single(await service.GetItemsAsync()).Name);

        await service.DeleteAsync(tag);
        Assert.Empty(await service.GetItemsAsync());
        // Deleting a tag that is already gone throws rather than doing nothing.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.DeleteAsync(tag));
    }
}
