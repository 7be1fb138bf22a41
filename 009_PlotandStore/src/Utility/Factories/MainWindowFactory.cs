/*
 * Builds the main application window and the view model tree behind it. The constructor first
 * creates the shared services, a StaticReviewService and a TrialExportService over the bridge. It
 * then creates the MainTabsDependencyFactory, which receives those services along with review-tab
 * and trial-selector factories. The single ApplicationStateViewModel and the overlays are shared
 * across all of these. CreateMainWindow then builds the settings, main tabs and auto-migration
 * view models, wraps them in a MainWindowViewModel, and connects the window's key presses to the
 * plotter and the key-binding tab.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using SolmeLix.Bridge;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.FileSystemMigration;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.View;
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.FileSystemMigration;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.Settings;
using System.Threading.Tasks;

namespace Plot_and_Store.Utility.Factories
{
    internal class MainWindowFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IApplication _application;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly RepositoryManager _repoManager;
        private readonly MasterBridge _bridge;
        private readonly string _logDirectoryPath;
        private readonly MainTabsDependencyFactory _mainTabsDependencyFactory;
        private readonly TrialExportService _trialExportService;

        /// <summary>
        /// One application state object, shared by the main tabs and everything the tab factory
        /// builds.
        /// </summary>
        private readonly ApplicationStateViewModel _applicationState = new ApplicationStateViewModel();
        private readonly OverlayViewModel _overlayViewModel = new OverlayViewModel();
        /// <summary>
        /// A second overlay instance, passed wherever a toast overlay is expected.
        /// </summary>
        private readonly OverlayViewModel _toastOverlayViewModel = new OverlayViewModel();

        public MainWindowFactory(ILoggerFactory loggerFactory, IApplication application, IDynamicDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager, MasterBridge bridge, string logDirectoryPath, OverlayViewModel overlayViewModel)
        {
            _loggerFactory = loggerFactory;
            _application = application;
            _contextFactory = contextFactory;
            _repoManager = repoManager;
            _bridge = bridge;
            _logDirectoryPath = logDirectoryPath;
            // The caller's overlay is the one every view model built by this factory receives.
            _overlayViewModel = overlayViewModel;

            // One static review service, shared by the review-tab factory and the main tabs
            // factory.
            var staticReviewService = new StaticReviewService(_contextFactory, repoManager, _bridge);

            _trialExportService = new TrialExportService(contextFactory, repoManager, _bridge.FileUtility);
            // The export and static review services must already exist here, because both
            // sub-factories and the tabs factory take them as arguments.
            _mainTabsDependencyFactory = new MainTabsDependencyFactory(_applicationState, loggerFactory, _toastOverlayViewModel, _overlayViewModel, _bridge.Plotter, _contextFactory, repoManager, new ReviewTabDependencyFactory(_loggerFactory, _overlayViewModel, _overlayViewModel, _contextFactory, _repoManager, staticReviewService, _trialExportService), staticReviewService, new TrialSelectorDependencyFactory(_loggerFactory, repoManager, _contextFactory, _overlayViewModel), _trialExportService);
        }

        public async Task<MainWindow> CreateMainWindow()
        {
            var settings = new SettingsViewModel(new SettingsDependencyFactory(_loggerFactory, _repoManager, _logDirectoryPath, _overlayViewModel), _bridge);

            // InsertTabs returns a tuple whose fifth item is the key-binding tab. It is called
            // before settings is handed to the main tabs and the window view model.
            var keyBindingTabViewModel = settings.InsertTabs().Item5;
            var mainTabsViewModel = new MainTabsViewModel(_applicationState, _bridge, _toastOverlayViewModel, _overlayViewModel, _mainTabsDependencyFactory, _trialExportService, settings);
            var mainWindow = new MainWindow(new MainWindowViewModel(_loggerFactory.CreateLogger<MainWindowViewModel>(), _application, _toastOverlayViewModel, _overlayViewModel, mainTabsViewModel, GetAutoFileSystemMigrationViewModel(), settings));
            // Two KeyDown handlers are attached: the plotter control panel's, reached through
            // MasterBridge.Instance, and the key-binding tab's. They run in the order they were
            // added, on every key press in the window.
            mainWindow.KeyDown += MasterBridge.Instance.Plotter.CustomPlotsControlPanel_KeyDown;
            mainWindow.KeyDown += keyBindingTabViewModel.BindingKeyDown;

            return mainWindow;
        }

        private AutoFileSystemMigrationViewModel GetAutoFileSystemMigrationViewModel()
        {
            // The auto-migration view model gets its own migration services. The plain migration
            // service reaches that view model only through the dependency factory.
            var migrateFileService = new MigrateFileManagementSystemService(_loggerFactory.CreateLogger<MigrateFileManagementSystemService>(), _repoManager, _contextFactory);
            var autoMigrateFileService = new AutoFileSystemMigrationService(_loggerFactory.CreateLogger<AutoFileSystemMigrationService>(), _repoManager, _contextFactory);
            var autoMigrateDependencyFactory = new AutoFileSystemMigrationDependencyFactory(_loggerFactory, migrateFileService);

            var logger = _loggerFactory.CreateLogger<AutoFileSystemMigrationViewModel>();
            return new AutoFileSystemMigrationViewModel(autoMigrateDependencyFactory, logger, autoMigrateFileService, _overlayViewModel);
        }
    }
}
