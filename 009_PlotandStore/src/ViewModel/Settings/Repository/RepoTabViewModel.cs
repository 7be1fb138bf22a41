/*
 * Runs the repository settings tab. It lists the repositories loaded asynchronously from the
 * repository manager and keeps the user's selection apart from the repository the manager actually
 * has open. Every change of selection re-evaluates the open, edit and delete commands and rebuilds
 * the read-only detail fields. Opening works on a background task and then announces the new
 * applied repository. Create, edit and delete get their overlay from the factory and hand it to
 * listeners through CloseRequested. Load reloads the list and resets the selection to the applied
 * repository.
 */
using Evrelix.FileManager.RepoManagement;
using Evrelix.FileManager.RepoManagement.Model;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Settings.Fields;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Settings.Repository;

public class RepoTabViewModel : PropertyChangedBase, ISettingsTab
{
    private readonly ILogger<RepoTabViewModel> _logger;
    private readonly RepositoryManager _repoManager;
    private readonly RepoTabDependencyFactory _dependencyFactory;

    /// <summary>
    /// Wraps the current repository fetch, and each reload replaces it with a new wrapper.
    /// </summary>
    private IxdaVik.NotifyTaskCompletion<IEnumerable<RepoDto>> _loadRepositoriesTask;
    private RepoDto? _selectedRepo;
    private List<ReadOnlyFieldViewModel> _fields;

    public RepoTabViewModel(ILogger<RepoTabViewModel> logger, RepositoryManager repoManager, RepoTabDependencyFactory dependencyFactory)
    {
        _logger = logger;
        _repoManager = repoManager;
        _dependencyFactory = dependencyFactory;

        // The first selection is the repository already open in the manager. The detail fields
        // below read from it, so the manager must have one open at construction.
        _selectedRepo = _repoManager.SelectedRepository;
        // Opening is an async command gated on a selection, and its failures go to
        // HandleRepoUpdateException.
        UpdateSelectedRepoCommand = new AsyncCommand(OnUpdateSelectedRepo, CanUpdateSelectedRepo, HandleRepoUpdateException);
        UpdateSelectedRepoButtonContent = new ButtonContent(UpdateSelectedRepoCommand, Resources.OpenRepository);
        DeleteSelectedRepoCommand = new DelegateCommand(OnDeleteSelectedRepo, CanDeleteSelectedRepo);
        EditSelectedRepoCommand = new DelegateCommand(OnEditSelectedRepo, CanEditSelectedRepo);
        CreateRepoCommand = new DelegateCommand(OnCreateRepo);

        _fields = new List<ReadOnlyFieldViewModel>();
        // Only the Path field passes true as the third argument; the name and description fields
        // pass false.
        _fields.Add(new ReadOnlyFieldViewModel(Resources.RepositoryName, _selectedRepo!.Name, false));
        _fields.Add(new ReadOnlyFieldViewModel(Resources.Path, _selectedRepo!.DirectoryPath, true));
        _fields.Add(new ReadOnlyFieldViewModel(Resources.Description, _selectedRepo!.Description, false));
        this.Fields = _fields;
    }

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public IxdaVik.NotifyTaskCompletion<IEnumerable<RepoDto>> LoadRepositoriesTask
    {
        get => _loadRepositoriesTask;
        private set => SetProperty(ref _loadRepositoriesTask, value);
    }

    public RepoDto? SelectedRepo
    {
        get => _selectedRepo;
        set
        {
            // Commands and fields are refreshed only when SetProperty reports an actual change.
            if (SetProperty(ref _selectedRepo, value))
            {
                UpdateCommands();
            }
        }
    }

    public List<ReadOnlyFieldViewModel> Fields
    {
        get => _fields; 
        set => SetProperty(ref _fields, value);
    }

    /// <summary>
    /// Read live from the manager with no backing field, so a change must be announced by hand, as
    /// OnUpdateSelectedRepo does.
    /// </summary>
    public RepoDto? AppliedRepo => _repoManager.SelectedRepository;

    public string TabName => Resources.RepositoryUppercase;

    public ButtonContent UpdateSelectedRepoButtonContent { get; }

    public AsyncCommand UpdateSelectedRepoCommand { get; }

    public ICommand CreateRepoCommand { get; }

    public DelegateCommand DeleteSelectedRepoCommand { get; }

    public DelegateCommand EditSelectedRepoCommand { get; }

    public void Load()
    {
        // Reloading comes first, then the selection is reset to the applied repository. If the
        // selection already equals it, UpdateCommands does not run.
        ReloadRepos();
        SelectedRepo = AppliedRepo;
    }

    public void Unload()
    {
    }

    private void UpdateCommands()
    {
        // This runs synchronously on the UI dispatcher because the selection setter may be called
        // off the UI thread. CanExecuteChanged and the field rebuild have to happen on the UI
        // thread.
        App.Current.Dispatcher.Invoke(() =>
        {
            UpdateSelectedRepoCommand.InvokeCanExecuteChanged();
            DeleteSelectedRepoCommand.InvokeCanExecuteChanged();
            EditSelectedRepoCommand.InvokeCanExecuteChanged();
            // A new list is built instead of changing the old one, so the Fields setter sees a new
            // reference and raises its change notification.
            var fields = new List<ReadOnlyFieldViewModel>();
            // With no selection, the fields show the applied repository instead, so the panel
            // never goes blank.
            if( SelectedRepo==null)
            {
                fields.Add(new ReadOnlyFieldViewModel(Resources.RepositoryName, AppliedRepo!.Name, false));
                fields.Add(new ReadOnlyFieldViewModel(Resources.Path, AppliedRepo!.DirectoryPath, true));
                fields.Add(new ReadOnlyFieldViewModel(Resources.Description, AppliedRepo!.Description, false));
            }
            else
            {
                fields.Add(new ReadOnlyFieldViewModel(Resources.RepositoryName, SelectedRepo!.Name, false));
                fields.Add(new ReadOnlyFieldViewModel(Resources.Path, SelectedRepo!.DirectoryPath, true));
                fields.Add(new ReadOnlyFieldViewModel(Resources.Description, SelectedRepo!.Description, false));
            }
            this.Fields = fields;
        });
    }

    private async Task OnUpdateSelectedRepo()
    {
        // The open runs on a thread-pool task to keep the UI responsive. The AppliedRepo
        // notification follows only after the manager has finished opening.
        await Task.Run(async () =>
        {
            await _repoManager.OpenRepositoryAsync(SelectedRepo!);
            RaisePropertyChanged(nameof(AppliedRepo));
            _logger.LogInformation("Set selected database to {@selectedRepo}", SelectedRepo);
        });
    }

    private bool CanUpdateSelectedRepo()
    {
        return SelectedRepo != null;
    }

    /// <summary>
    /// Open failures are only logged, and no message is shown to the user.
    /// </summary>
    private void HandleRepoUpdateException(Exception ex)
    {
        _logger.LogWarning(ex, "Could not update selected database");
    }

    private void OnDeleteSelectedRepo(object? obj)
    {
        // The null-forgiving operator relies on CanDeleteSelectedRepo having required a selection.
        ShowNextOverlay(_dependencyFactory.GetDeleteRepoOverlayViewModel(SelectedRepo!));
    }

    private bool CanDeleteSelectedRepo(object? obj)
    {
        return SelectedRepo != null;
    }

    private void OnEditSelectedRepo(object? obj)
    {
        ShowNextOverlay(_dependencyFactory.GetEditRepoOverlayViewModel(SelectedRepo!));
    }

    private bool CanEditSelectedRepo(object? obj)
    {
        return SelectedRepo != null;
    }

    private void OnCreateRepo(object? obj)
    {
        ShowNextOverlay(_dependencyFactory.GetCreateRepoOverlayViewModel());
    }

    private void ShowNextOverlay(IxdaVik.MVVM.Overlay.IOverlayContent nextOverlay)
    {
        // Hands the next overlay to the listener through the close request, so this tab gives way
        // to that overlay.
        CloseRequested!.Invoke(this, new OverlayCloseRequestedEventArgs(nextOverlay));
    }

    private void ReloadRepos()
    {
        // Assigning through the setter raises a change notification, so bindings follow the new
        // load task and its result.
        LoadRepositoriesTask = new IxdaVik.NotifyTaskCompletion<IEnumerable<RepoDto>>(_repoManager.GetRepositoriesAsync());
    }
}
