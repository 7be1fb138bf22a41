/*
 * Collects a repository name, a directory path and a description, and validates each one by
 * property name; a derived class supplies the actual save. On save, the derived save routine runs
 * on a background task, and the overlay then closes toward the next overlay given to the
 * constructor. Cancel closes toward the same overlay. The directory comes from the constructor
 * default or from a folder browser. Validation requires the directory to be a location the
 * repository manager accepts, unless it equals the exempt directory passed in.
 */
using Evrelix.FileManager.RepoManagement;
using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.ViewModel.Overlay.Abstract;
using System.Threading.Tasks;

using System.Windows.Forms;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Settings.Repository
{
    internal abstract class CreateEditRepoOverlayViewModelBase : ValidateAsyncSaveActionOverlayBase
    {
        private readonly RepositoryManager _repoManager;
        private readonly IOverlayContent _nextOverlay;
        /// <summary>
        /// When this is non-null, a DirectoryPath exactly equal to it skips the repository-location
        /// check in ValidateDirectoryPath. The comparison is plain string equality, so a path that
        /// differs only in case or by a trailing separator is still checked.
        /// </summary>
        private readonly string? _ignoreEmptyCheckDir;
        private string? _repositoryName;
        private string? _directoryPath;
        /// <summary>
        /// Starts as an empty string rather than null, so ValidateDescription passes until
        /// something sets the value to null.
        /// </summary>
        private string? _description = "";

        public CreateEditRepoOverlayViewModelBase(RepositoryManager repoManager, IOverlayContent nextOverlay, string defaultDirectoryPath, string saveButtonText, string? ignoreEmptyCheckDir = null) : base(saveButtonText)
        {
            _repoManager = repoManager;
            _nextOverlay = nextOverlay;
            DirectoryPath = defaultDirectoryPath;
            _ignoreEmptyCheckDir = ignoreEmptyCheckDir;
            BrowseDirectoryCommand = new DelegateCommand(OnBrowseDirectory);
        }

        public string? RepositoryName
        {
            get => _repositoryName;
            set
            {
                SetProperty(ref _repositoryName, value);
            }
        }

        public string? DirectoryPath
        {
            get => _directoryPath;
            // Only the constructor and OnBrowseDirectory change the path; the view cannot set it
            // directly.
            private set
            {
                SetProperty(ref _directoryPath, value);
            }
        }

        public string? Description
        {
            get => _description;
            set
            {
                SetProperty(ref _description, value);
            }
        }

        public ICommand BrowseDirectoryCommand { get; }

        /// <summary>
        /// SaveChangesAsync and CloseOverlay run together on a thread-pool task, and the close
        /// happens only after the save completes. If SaveChangesAsync throws, the awaited task
        /// faults, CloseOverlay is skipped and the overlay stays open.
        /// </summary>
        protected override async Task OnSaveAsync()
        {
            await Task.Run(async () =>
            {
                await SaveChangesAsync();
                CloseOverlay(_nextOverlay);
            });
        }

        protected abstract Task SaveChangesAsync();

        protected override void OnCancel(object obj)
        {
            CloseOverlay(_nextOverlay);
        }

        /// <summary>
        /// The dialog opens at the current path, and the path is replaced only when the user
        /// confirms with OK; cancelling the dialog leaves DirectoryPath unchanged.
        /// </summary>
        private void OnBrowseDirectory(object obj)
        {
            var fbDialog = new FolderBrowserDialog()
            {
                SelectedPath = DirectoryPath,
            };

            DialogResult newDir = fbDialog.ShowDialog();
            if (newDir == DialogResult.OK)
            {
                DirectoryPath = fbDialog.SelectedPath;
            }
        }

        protected virtual string ValidateRepositoryName()
        {
            // IsNullOrWhiteSpace already covers null and empty input, so "   " also returns the
            // cannot-be-empty message. An empty return string means the value is valid.
            if (string.IsNullOrEmpty(RepositoryName) || string.IsNullOrWhiteSpace(RepositoryName))
                return Properties.Resources.ThisFieldCannotBeEmpty;
            return "";
        }

        protected virtual string ValidateDirectoryPath()
        {
            if (string.IsNullOrEmpty(DirectoryPath) || string.IsNullOrWhiteSpace(DirectoryPath))
                return Properties.Resources.ThisFieldCannotBeEmpty;

            // The location check is skipped only when an exempt directory was given and the path
            // matches it exactly; with no exemption, every non-blank path is checked.
            if (_ignoreEmptyCheckDir == null || DirectoryPath != _ignoreEmptyCheckDir)
            {
                if (!_repoManager.IsValidRepositoryLocation(DirectoryPath))
                    return Properties.Resources.ThisMustBeAnEmptyDirectory;
            }
            return "";
        }

        protected virtual string ValidateDescription()
        {
            if (Description == null)
                return Properties.Resources.ThisFieldCannotBeNull;
            return "";
        }

        /// <summary>
        /// Routes a changed property's name to its validator; any other name returns "" and is
        /// treated as valid.
        /// </summary>
        protected override string ValidateProperty(string propertyName)
        {
            return propertyName switch
            {
                nameof(RepositoryName) => ValidateRepositoryName(),
                nameof(DirectoryPath) => ValidateDirectoryPath(),
                nameof(Description) => ValidateDescription(),
                _ => "" //Doesn't require validation or doesn't exist
            };
        }
    }
}
