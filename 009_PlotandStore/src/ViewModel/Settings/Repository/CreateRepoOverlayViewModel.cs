/*
 * Creates a new repository from the name, folder and description held in the shared create/edit
 * base. The folder is made on disk first when missing. Failures show a localized error and are
 * logged as warnings.
 */
using System.IO;
using Evrelix.FileManager.RepoManagement;
using Evrelix.FileManager.RepoManagement.Model;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Settings.Repository;

internal class CreateRepoOverlayViewModel : CreateEditRepoOverlayViewModelBase
{
    private readonly ILogger<CreateRepoOverlayViewModel> _logger;
    private readonly RepositoryManager _repoManager;

    public CreateRepoOverlayViewModel(
        ILogger<CreateRepoOverlayViewModel> logger,
        RepositoryManager repoManager,
        string path,
        IOverlayContent nextOverlay,
        string text) :
        base(repoManager, nextOverlay, path, text)
    {
        _logger = logger;
        _repoManager = repoManager;
    }

    public override string Title { get; } = Resources.CreateRepository;

    protected override async Task SaveChangesAsync()
    {
        // Creating the directory first means the repository manager always gets a folder that
        // exists. CreateDirectory also builds any missing parent folders.
        if (!Directory.Exists(DirectoryPath))
        {
            Directory.CreateDirectory(DirectoryPath);
        }
        await _repoManager.CreateRepositoryAsync(RepositoryName, DirectoryPath, Description);

        _logger.LogInformation("Created new database {@newRepo}", RepositoryName);
    }

    /// <summary>
    /// The user sees a generic localized message, while the exception itself goes only to the log.
    /// </summary>
    protected override void HandleSaveException(Exception ex)
    {
        SetErrorMessage(Resources.CouldNotCreateRepository);
        _logger.LogWarning(ex, "Could not create a new database");
    }
}
