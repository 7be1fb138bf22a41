/*
 * Edits an existing repository through the shared create/edit base. The form is pre-filled with
 * the repository's name and description and starts at its current folder. Saving passes the
 * original DTO plus the edited values to the repository manager. Failures show a localized message
 * and are logged.
 */
using Evrelix.FileManager.RepoManagement;
using Evrelix.FileManager.RepoManagement.Model;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Settings.Repository;

internal class EditRepoOverlayViewModel : CreateEditRepoOverlayViewModelBase
{
    private readonly ILogger<EditRepoOverlayViewModel> _logger;
    private readonly RepositoryManager _repoManager;
    private readonly RepoDto _repo;

    public EditRepoOverlayViewModel(
        ILogger<EditRepoOverlayViewModel> logger,
        RepositoryManager repoManager,
        IOverlayContent nextOverlay,
        RepoDto repo) :
        base(repoManager, nextOverlay, repo.DirectoryPath, Resources.Save, repo.DirectoryPath)
    {
        _logger = logger;
        _repoManager = repoManager;
        _repo = repo;

        // The name and description are assigned after the base constructor has run, so they
        // replace whatever defaults the base set.
        RepositoryName = _repo.Name;
        Description = _repo.Description;
    }

    public override string Title { get; } = Resources.EditRepository;

    protected override async Task SaveChangesAsync()
    {
        // The original DTO identifies which repository to change, while the other three arguments
        // carry the edited values.
        await _repoManager.UpdateRepositoryAsync(_repo, RepositoryName, DirectoryPath, Description);
        _logger.LogInformation("Updated database {@repo}", RepositoryName);
    }

    protected override void HandleSaveException(Exception ex)
    {
        SetErrorMessage(Resources.CouldNotUpdateRepository);
        _logger.LogWarning(ex, "Could not update database");
    }
}
