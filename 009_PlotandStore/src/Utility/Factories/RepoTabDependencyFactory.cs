/*
 * Creates the overlay view models for creating, deleting and editing a repository from the
 * settings screen, each with its own logger, the shared repository manager and the settings view
 * model. The create overlay is also given a default location, a folder under the repository
 * manager's data directory that does not yet exist.
 */
using Evrelix.FileManager.RepoManagement.Model;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.ViewModel.Settings.Repository;
using Plot_and_Store.ViewModel.Settings;
using Plot_and_Store.Utility;
using System.IO;
using Evrelix.FileManager.RepoManagement;

namespace Plot_and_Store.Utility.Factories
{
    public class RepoTabDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly RepositoryManager _repoManager;
        private readonly SettingsViewModel _settingsViewModel;

        public RepoTabDependencyFactory(ILoggerFactory loggerFactory, RepositoryManager repoManager, SettingsViewModel settingsViewModel)
        {
            _loggerFactory = loggerFactory;
            _repoManager = repoManager;
            _settingsViewModel = settingsViewModel;
        }

        internal IOverlayContent GetCreateRepoOverlayViewModel()
        {
            var logger = _loggerFactory.CreateLogger<CreateRepoOverlayViewModel>();

            // Starts from the data directory joined with New Database and adds a number until the
            // path names no existing directory.
            var defaultName = Path.Combine(_repoManager.DataDirectory, "New Database");
            var defaultLocation = defaultName;

            // num starts at 1 and is incremented before use, so the first suffix tried is 2. If
            // New Database exists, the next candidate is New Database 2, then New Database 3, and
            // so on.
            int num = 1;

            // Only directory existence is checked, and the loop stops at the first name that does
            // not exist.
            while(Directory.Exists(defaultLocation))
            {
                num++;
                defaultLocation = $"{defaultName} {num}";
            }

            var vm = new CreateRepoOverlayViewModel(logger, _repoManager, defaultLocation, _settingsViewModel, Plot_and_Store.Properties.Resources.CreateRepository);

            return vm;
        }

        internal IOverlayContent GetDeleteRepoOverlayViewModel(RepoDto repo)
        {
            var logger = _loggerFactory.CreateLogger<DeleteRepoOverlayViewModel>();
            var vm = new DeleteRepoOverlayViewModel(logger, _repoManager, _settingsViewModel, repo);

            return vm;
        }

        internal IOverlayContent GetEditRepoOverlayViewModel(RepoDto repo)
        {
            var logger = _loggerFactory.CreateLogger<EditRepoOverlayViewModel>();
            var vm = new EditRepoOverlayViewModel(logger, _repoManager, _settingsViewModel, repo);

            return vm;
        }
    }
}
