/*
 * Integration tests that import a generated shpf trial into a repository and then check the result
 * through the database, the repository's trial directory, the exporter and the file reader. Each
 * test gets a context factory and a repository manager from StartAsync and writes its files under
 * Dir. ImportAsync is the shared import path. It picks the import transaction by file extension
 * and commits only after the trial has been saved. The assembly attribute in TestShpf.cs turns off
 * test parallelization, so these tests run one after another.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Exporters;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Importers;
using Evrelix.FileManager.FileManagement.Importers.Abstract;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.Reader;
using Evrelix.FileManager.RepoManagement;
using FileReader.Exceptions;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Models;
using Microsoft.EntityFrameworkCore;

namespace FileManager.Tests;

public class TrialFileTests : DataDirectoryTest
{
    /// <summary>
    /// Imports the way the program does: execute, add the trials, save, commit.
    /// </summary>
    private static async Task<Trial> ImportAsync(IDynamicDbContextFactory<FileManagementContext> files, RepositoryManager repos, string path)
    {
        // The transaction works on this same context. Both are disposed when the method returns,
        // after Commit.
        using var context = files.CreateDbContext();
        using ImportTransactionBase import = path.EndsWith(".shpf")
            ? new ShpfImportTransaction(context, path, repos)
            : new DotEvrelixImportTransaction(context, path, repos);
        // The import must yield exactly one trial, or the test fails before anything is added to
        // the context.
        var trial = Assert.Single(await import.ExecuteAsync());
        // The trial is added and saved before Commit. If SaveChangesAsync throws, Commit is never
        // reached.
        await context.Trials.AddAsync(trial);
        await context.SaveChangesAsync();
        import.Commit();
        // This is the instance that was saved, so callers can use its Guid and TrialId.
        return trial;
    }

    /// <summary>
    /// Checks the shape TestShpf.Write produces: one component with the single channel "EMG 1" and
    /// ten frames. Frame f holds 2f and 2f + 1, so frame 9 holds 18 and 19.
    /// </summary>
    private static void AssertEmgSamples(FileTrial trial)
    {
        Assert.Equal("EMG 1", trial.FileComponents.Single().FileChannels.Single().Name);
        var frames = BuilderUtility.ReadAllFrames(trial);
        Assert.Equal(TestShpf.Frames, frames.Length);
        Assert.Equal([18d, 19d], frames[9][TestShpf.Emg].samples);
    }

    [Fact]
    public async Task ImportedShpfIsStoredAsTrialWithItsFile_AndReadsBack()
    {
        var (files, repos) = await StartAsync();

        var imported = await ImportAsync(files, repos, TestShpf.Write(Dir));

        using var context = files.CreateDbContext();
        // The stored name "walk" matches the default name given to the written "walk.shpf".
        var trial = await context.Trials.IncludeAllDependentModels().SingleAsync();
        Assert.Equal("walk", trial.Name);
        Assert.Equal(imported.Guid, trial.Guid);
        // Whatever the source file is called, the stored copy is named "main.shpf" inside the
        // trial's directory.
        Assert.Equal("main.shpf", trial.ShpfFiles.Single().FileName);
        var trialDir = repos.GetTrialDirectoryPath(trial);
        Assert.True(File.Exists(Path.Combine(trialDir, "main.shpf")));

        // Reopens the stored trial from its directory: the reader informs a TrialBuilder, and
        // Build yields a FileTrial that is disposed at the end of the test.
        using var read = trial.GetReaderAndFileInformer(trialDir).InformationTransfer(new FileTrial.TrialBuilder()).Build();
        Assert.Equal("walk", read.Name);
        AssertEmgSamples(read);
    }

    [Fact]
    public async Task ExportedTrialsImportIntoAnotherRepository()
    {
        var (files, repos) = await StartAsync();
        var trial = await ImportAsync(files, repos, TestShpf.Write(Dir));
        var evrelix = Path.Combine(Dir, "export.evrelix");

        await new DotEvrelixExporter(files, repos).ExportAsync(evrelix, [trial.TrialId]);
        await repos.CreateRepositoryAsync("Other", Path.Combine(Dir, "other"), "");
        // Opening "Other" points the factory's contexts at the new repository, so the second
        // import and the query below see only that repository.
        await repos.OpenRepositoryAsync((await repos.GetRepositoriesAsync()).Single(r => r.Name == "Other"));
        var copy = await ImportAsync(files, repos, evrelix);

        using var context = files.CreateDbContext();
        // SingleAsync succeeds because the newly opened repository holds only the imported copy.
        var stored = await context.Trials.Include(t => t.ShpfFiles).SingleAsync();
        Assert.Equal("walk", stored.Name);
        // The re-imported trial gets a new Guid instead of keeping the exported one.
        Assert.NotEqual(trial.Guid, stored.Guid);
        // The copy's file lies under the new repository's directory, in a folder named by its
        // Guid.
        Assert.True(File.Exists(Path.Combine(Dir, "other", copy.Guid.ToString(), "main.shpf")));
    }

    [Fact]
    public async Task EvrelixFileReaderReadsShpfAndEvrelix()
    {
        var (files, repos) = await StartAsync();
        var shpf = TestShpf.Write(Dir);
        var trial = await ImportAsync(files, repos, shpf);
        var evrelix = Path.Combine(Dir, "export.evrelix");
        await new DotEvrelixExporter(files, repos).ExportAsync(evrelix, [trial.TrialId]);

        // EvrelixFileReader accepts both a raw shpf and an exported .evrelix. The first reader is
        // disposed in its own block before the second is opened.
        using (var shpfReader = new EvrelixFileReader(shpf))
        {
            AssertEmgSamples(shpfReader.ParsedTrial);
        }
        using var evrelixReader = new EvrelixFileReader(evrelix);
        Assert.Equal("walk", evrelixReader.ParsedTrial.Name);
        AssertEmgSamples(evrelixReader.ParsedTrial);
    }

    [Fact]
    public async Task MovingTheOpenRepository_ItsTrialsAreQueriedAtTheNewPath()
    {
        var (files, repos) = await StartAsync();
        var imported = await ImportAsync(files, repos, TestShpf.Write(Dir));
        var moved = Path.Combine(Dir, "moved");

        // Moves the selected repository to a new directory and keeps its name "Default".
        await repos.UpdateRepositoryAsync(repos.SelectedRepository, "Default", moved, "");

        using var context = files.CreateDbContext();
        var trial = await context.Trials.SingleAsync();
        Assert.Equal(imported.Guid, trial.Guid);
        // Contexts created after the move connect to a database whose data source lies under the
        // new directory, and the imported trial is still found there.
        Assert.StartsWith(moved, context.Database.GetDbConnection().DataSource);
    }

    [Fact]
    public async Task BadFilesAreRejected()
    {
        var (files, repos) = await StartAsync();
        var bad = Path.Combine(Dir, "bad.shpf");
        // A file of 100 zero bytes with an shpf extension.
        File.WriteAllBytes(bad, new byte[100]);

        // A path with an unsupported extension, never created, must raise FileReadingException.
        Assert.Throws<FileReadingException>(() => new EvrelixFileReader(Path.Combine(Dir, "notes.doc")));
        // ThrowsAnyAsync accepts any exception type the failed import raises.
        await Assert.ThrowsAnyAsync<Exception>(() => ImportAsync(files, repos, bad));
        // The failed import must leave no trial directory behind in the repository.
        Assert.Empty(Directory.GetDirectories(repos.SelectedRepository.DirectoryPath));
    }

    [Fact]
    public async Task ComponentLoadedWithoutItsChannels_InformsWithNoChannels()
    {
        var (files, repos) = await StartAsync();
        await ImportAsync(files, repos, TestShpf.Write(Dir));

        using var context = files.CreateDbContext();
        // Loaded without Include, so the Channels navigation stays null.
        var component = await context.Components.FirstAsync();
        var builder = new Component.DbComponentBuilder();
        // Inform must still fill the builder, copying the component's Guid and creating no channel
        // builders.
        component.Inform(builder);

        Assert.Null(component.Channels);
        Assert.Equal(component.Guid, builder.shpfComponentDataBuilder.Guid);
        Assert.Empty(builder._channelBuilders);
    }
}
