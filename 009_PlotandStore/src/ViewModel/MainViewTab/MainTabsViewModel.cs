/*
 * Hosts the main window's tabs: a collection tab kept at index 0, followed by a review tab. The
 * collection slot is kept in step with the data source errors that connected devices report. The
 * constructor shows a placeholder collection tab, adds the review tab, then runs
 * InitializeAPIPipeline. The placeholder can also run that pipeline again from a worker task. A
 * successful pipeline start wires up the bridge, gives the review tab its streaming service,
 * stores the Rf and Link errors in a static dictionary, broadcasts them and rebuilds the
 * collection tab. Later error events overwrite their source's entry and repeat the broadcast and
 * the rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SolmeLix.Bridge;
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.MainViewTab.Abstract;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Settings.TrignoSystems;
using Plot_and_Store.Service.Export;
using LicenseSpring;
using EldaDex.TCU;
using EldaDex.TCU.PopupView;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoRf.Pairing;
using SolmeLix.Contracts;
using System.Collections.ObjectModel;

namespace Plot_and_Store.ViewModel.MainViewTab
{
    /// <summary>
    /// View model for the main window that displays the main tabs
    /// </summary>
    public class MainTabsViewModel : PropertyChangedBase, IContent
    {
        public event EventHandler<CloseViewEventArgs> CloseView;
        /// <summary>
        /// Static, so a subscriber receives the whole error dictionary, keyed by source type, no
        /// matter which instance raised the event.
        /// </summary>
        public static event EventHandler<Dictionary<SourceType, List<DataSourceError>>> DataSourceErrorNotifyViews;

        private readonly ApplicationStateViewModel _applicationState;
        private readonly MasterBridge _bridge;
        private readonly OverlayViewModel _toastOverlayViewModel;
        private readonly OverlayViewModel _overlayViewModel;
        private readonly IMainTabsDependencyFactory _dependencyFactory;
        private readonly TrialExportService _trialExportService;
        private readonly IContentManager _contentManager;
        private readonly IOverlayContent _settingsOverlayViewModel;
        private readonly int _collectionTabIndex;

        /// <summary>
        /// Static and shared by every instance. A key is added during a successful pipeline start
        /// only for a source the pipeline reports. After that, the handlers below replace the key's
        /// list through the indexer.
        /// </summary>
        private static readonly Dictionary<SourceType, List<DataSourceError>> _dataSourceErrors = new Dictionary<SourceType, List<DataSourceError>>();
        public ObservableCollection<MainViewTabViewModel> Tabs { get; } = new ObservableCollection<MainViewTabViewModel>();
        private ReviewTabViewModel _reviewTab;
        private CollectionTabViewModelBase _collectionTab;
        private MainViewTabViewModel _selectedTab;
        public MainViewTabViewModel SelectedTab
        {
            get => _selectedTab;
            set
            {
                // SetProperty runs first, so the new tab is already the selected value when
                // OnTabOpened runs on it; assigning null skips that call.
                SetProperty(ref _selectedTab, value);
                _selectedTab?.OnTabOpened();
            }
        }
        public ICommand OpenSettingsCommand { get; }

        /// <summary>
        /// Constructor for the main window that assigns and initializes view models for sub tabs
        /// </summary>
        /// <param name="applicationState"></param>
        /// <param name="bridge"></param>
        /// <param name="toastOverlayViewModel"></param>
        /// <param name="overlayViewModel"></param>
        /// <param name="dependencyFactory"></param>
        /// <param name="trialExportService"></param>
        public MainTabsViewModel(
            ApplicationStateViewModel applicationState,
            MasterBridge bridge,
            OverlayViewModel toastOverlayViewModel,
            OverlayViewModel overlayViewModel,
            IMainTabsDependencyFactory dependencyFactory,
            TrialExportService trialExportService,
            IOverlayContent settingsOverlayViewModel)
        {
            // Save injections
            _applicationState = applicationState; // Singleton for the lifetime of the program
            _bridge = bridge; // Singleton for the lifetime of the program
            _toastOverlayViewModel = toastOverlayViewModel;
            _overlayViewModel = overlayViewModel; // Singleton for the lifetime of the program
            _dependencyFactory = dependencyFactory;
            _trialExportService = trialExportService;
            // ShowMainView and ShowContent on this manager both end up raising this instance's
            // CloseView, which lets child tabs switch the main content without a reference to this
            // class.
            _contentManager =  new ContentManager((e) => CloseView?.Invoke(this, e));
            _settingsOverlayViewModel = settingsOverlayViewModel;
            // The slot that UpdateCollectionTab replaces; it must match the position at which the
            // collection tab is added below, which is first.
            _collectionTabIndex = 0;

            // Collection Tab
            _collectionTab = new NoBaseCollectionTabViewModel(_overlayViewModel, InitializeAPIPipeline);
            // Added first so that it fills slot 0. It is given InitializeAPIPipeline so the user
            // can retry the device search from this tab.
            Tabs.Add(_collectionTab);
            SelectedTab = _collectionTab;
            // Review Tab
            _reviewTab = _dependencyFactory.GetReviewTabViewModel(_contentManager);
            Tabs.Add(_reviewTab);

            // The order matters: _reviewTab must already exist, because a successful start assigns
            // its StreamingService, and slot 0 must already be filled so that UpdateCollectionTab
            // can replace it.
            InitializeAPIPipeline();

            // Hook up event handler to update tabs as Trigno Systems connect/disconnect
            TrignoBaseViewModel.RfDataSourceErrors += OnRfDataSourceErrors;
            // Both events are static; each later report replaces that source's entry in the
            // dictionary instead of adding to it.
            TrignoLinkViewModel.LinkDataSourceErrors += OnLinkDataSourceErrors;
        }

        /// <summary>
        /// Never blocks closing; it returns an already completed true.
        /// </summary>
        public Task<bool> CanCloseViewAsync()
        {
            return Task.FromResult(true);
        }

        public void OnLoaded()
        {
            SelectedTab?.RefreshContent();
        }

        public static Dictionary<SourceType, List<DataSourceError>> DataSourceErrors => _dataSourceErrors;

        /// <summary>
        /// Returns whether the API started. When it returns false, nothing else changes and the
        /// placeholder tab stays. The placeholder runs this through Task.Run, so the bridge set-up
        /// and the tab swap are sent to the UI thread with Dispatcher.Invoke.
        /// </summary>
        private bool InitializeAPIPipeline()
        {
            bool result = _bridge.InitializeAPI();
            if (result)
            {
                // Initialize TCU if device(s) are found
                Application.Current.Dispatcher.Invoke(() => { _bridge.InitializeBridge(_toastOverlayViewModel, _overlayViewModel, performInitialScan: true); });
                // Initialize Review tab ViewModel with appropriate services
                _reviewTab.StreamingService = _dependencyFactory.GetStreamingReviewTabService(_bridge.ApiPipelineBridge);
                // The TCU bridge is registered with the application state, and its Rf bridge is
                // given factories that create error and pairing popups on the shared overlay.
                TCUBridge tcubridge = _bridge.ApiPipelineBridge.ModuleCollection.TCU;
                _applicationState.AddBridge(tcubridge);
                tcubridge.RfBridge.GetNewErrorMessageManagerInstance = GetTCUPopupManager<ErrorMessageViewModel>;
                tcubridge.RfBridge.GetNewPairingManagerInstance = GetTCUPopupManager<PairingViewModel>;

                // Check for Data Source Errors and add to dictionary
                var systems = _bridge.ApiPipelineBridge.EvrelixPipeline.GetDataSourceTypes();
                // Only the sources the pipeline reports get a key. For example, with only an Rf
                // source present, the dictionary holds just Rf until a Link error event adds Link
                // through the indexer.
                if (systems.Contains(SourceType.Rf))
                {
                    var trignoRfManager = _bridge.ApiPipelineBridge.EvrelixPipeline.TrignoRfManager;
                    _dataSourceErrors.Add(SourceType.Rf, trignoRfManager.GetDataSourceErrorStrings());
                }
                if (systems.Contains(SourceType.Link))
                {
                    var trignoLinkManager = _bridge.ApiPipelineBridge.EvrelixPipeline.TrignoLinkManager;
                    _dataSourceErrors.Add(SourceType.Link, trignoLinkManager.GetDataSourceErrorStrings());
                }
                // Update the main window with errors
                DataSourceErrorNotifyViews?.Invoke(this, _dataSourceErrors);

                UpdateCollectionTab();
            }
            return result;
        }


        /// <summary>
        /// Shows the popup at once and returns the same object as the PopupViewManager&lt;T&gt;
        /// through which the TCU code controls it.
        /// </summary>
        private PopupViewManager<T> GetTCUPopupManager<T>(T viewModel)
        {
            var overlay = new TCUPopupOverlayViewModel<T>(viewModel);
            _overlayViewModel.Show(overlay);
            return overlay;
        }

        /// <summary>
        /// Replaces the Rf list rather than merging into it, then notifies views and rebuilds the
        /// collection tab; the Link handler below does the same for its own key.
        /// </summary>
        private void OnRfDataSourceErrors(object sender, List<DataSourceError> rfDataSourceErrors)
        {
            _dataSourceErrors[SourceType.Rf] = rfDataSourceErrors;
            DataSourceErrorNotifyViews?.Invoke(this, _dataSourceErrors);
            UpdateCollectionTab();
        }

        private void OnLinkDataSourceErrors(object sender, List<DataSourceError> linkDataSourceErrors)
        {
            _dataSourceErrors[SourceType.Link] = linkDataSourceErrors;
            DataSourceErrorNotifyViews?.Invoke(this, _dataSourceErrors);
            UpdateCollectionTab();
        }

        /// <summary>
        /// Runs on the UI thread because it replaces an item of the bound Tabs collection, and
        /// InitializeAPIPipeline, which calls it, can run on a worker task.
        /// </summary>
        private void UpdateCollectionTab()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Flattens every source's list and drops AntennaError. For example, Rf
                // [AntennaError] with Link [] leaves nothing, so a full collection tab is built;
                // Rf [AntennaError, E] leaves E, so the firmware-update tab is shown for E.
                List<DataSourceError> remainingErrors = DataSourceErrors
                    .SelectMany(kvp => kvp.Value)
                    .Where(error => error != DataSourceError.AntennaError) // Ignore antenna disconnected
                    .ToList();

                if (remainingErrors.Count == 0)
                {
                    // Builds a new collection tab on every call, even when one already fills the
                    // slot.
                    Tabs[_collectionTabIndex] = _dependencyFactory.GetCollectionTabViewModel(_bridge.ApiPipelineBridge, _contentManager, _trialExportService);
                }
                else
                {
                    // Only the first remaining error is passed on, taken in the dictionary's
                    // enumeration order.
                    Tabs[_collectionTabIndex] = new FirmwareUpdateTabViewModel(_overlayViewModel, remainingErrors.First(), _settingsOverlayViewModel);
                }
                // Reselecting fires OnTabOpened on the new tab through the SelectedTab setter, and
                // moves the user to the collection slot even when the review tab was open.
                SelectedTab = Tabs[_collectionTabIndex];
            });
        }
        /// <summary>
        /// Adapts IContentManager requests into CloseView events: ShowMainView sends arguments with
        /// no content, and ShowContent sends the content to display.
        /// </summary>
        private class ContentManager : IContentManager
        {
            private readonly Action<CloseViewEventArgs> _invokeCloseView;

            public ContentManager(Action<CloseViewEventArgs> invokeCloseView)
            {
                _invokeCloseView = invokeCloseView;
            }
            public void ShowMainView()
            {
                _invokeCloseView(new CloseViewEventArgs());
            }

            public void ShowContent(IContent content)
            {
                _invokeCloseView(new CloseViewEventArgs(content));
            }
        }
    }
}
