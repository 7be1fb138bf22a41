/*
 * Asks for confirmation before deleting one repository, then removes it through the repository
 * manager. The base delete overlay shows the item name and confirmation text supplied here.
 * Failures are logged as errors and shown as a localized message.
 */
using Evrelix.FileManager.RepoManagement;
using Evrelix.FileManager.RepoManagement.Model;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.ViewModel.Overlay.Abstract;

namespace Plot_and_Store.ViewModel.Settings.Repository;

public class DeleteRepoOverlayViewModel : DeleteItemOverlayBase
{
    private readonly ILogger<DeleteRepoOverlayViewModel> _logger;
    private readonly RepositoryManager _repoManager;
    private readonly RepoDto _repo;

    public DeleteRepoOverlayViewModel(
        ILogger<DeleteRepoOverlayViewModel> logger,
        RepositoryManager repoManager,
        IOverlayContent nextOverlay,
        RepoDto repo) : base(Resources.Repository, nextOverlay)
    {
        _logger = logger;
        _repoManager = repoManager;
        // A null repository is rejected at construction, so the name lookup and later deletion can
        // rely on it.
        _repo = repo ?? throw new ArgumentNullException(nameof(repo));
        // The confirmation list always holds exactly one name, the repository's own.
        ItemNames = new[] { _repo.Name };
        DeleteConfirmationMessage = Resources.AreYouSureYouWantToDeleteThisRepository;
    }

    public override string DeleteConfirmationMessage { get; }

    public override IEnumerable<string> ItemNames { get; }

    protected override async Task DeleteItemAsync()
    {
        // The original DTO is passed so the manager deletes exactly the repository that was shown
        // for confirmation.
        await _repoManager.DeleteRepositoryAsync(_repo);
        _logger.LogInformation("Deleted database {@repo}", _repo);
    }

    /// <summary>
    /// Logging happens before the message is set, and it records the whole repository object for
    /// diagnosis.
    /// </summary>
    protected override void HandleDeleteException(Exception ex)
    {
        _logger.LogError(ex, "Could not delete database {@repo}", _repo);
        SetErrorMessage(Resources.CouldNotDeleteRepository);
    }
}
