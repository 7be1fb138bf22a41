namespace Plot_and_Store.ViewModel.MainViewTab
{
    using Plot_and_Store.ViewModel.MainViewTab.Abstract;
    using Plot_and_Store.ViewModel.MainViewTab.TrialSettings;
    using Plot_and_Store.ViewModel.Plots;
    using IxdaVik.Commands;
    using IxdaVik.MVVM;
    using Plot_and_Store.Utility.Factories;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Collection Tab View Model
    /// </summary>
    public class CollectionTabViewModel : CollectionTabViewModelBase
    {
        // private members for commands
        private readonly DelegateCommand _startPreviewStreamCommand;
        /// <summary>
        /// Both stream commands share CanPerformStream, so they are always enabled and disabled
        /// together.
        /// </summary>
        private readonly DelegateCommand _startStreamCommand;

        private readonly ApplicationStateViewModel _applicationState;
        private readonly CollectionTabDependencyFactory _dependencyFactory;
        private readonly IContentManager _contentManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionTabViewModel"/> class.
        /// </summary>
        public CollectionTabViewModel(ApplicationStateViewModel applicationState, CollectionTabDependencyFactory dependencyFactory, IContentManager contentManager, TrialSettingsViewModel trialSettings, bool isCentro)
        {
            _applicationState = applicationState;
            // These subscriptions are strong, so the application state and trial settings keep
            // this view model alive while they live.
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;
            _dependencyFactory = dependencyFactory;
            _contentManager = contentManager;
            TrialSettings = trialSettings;
            TrialSettings.PropertyChanged += OnTrialSettingsPropertyChanged;
            IsCentro = isCentro;
            // The error subscriptions are weak, so they do not extend the lifetime of this view
            // model or of StreamingInfo.
            WeakEventManager<CollectionTabViewModel, DataErrorsChangedEventArgs>.AddHandler(this, "ErrorsChanged", new EventHandler<DataErrorsChangedEventArgs>(OnErrorsChanged));
            // StreamingInfo errors also gate streaming, so their changes must refresh the commands
            // too.
            WeakEventManager<StreamingInfoViewModel, DataErrorsChangedEventArgs>.AddHandler(TrialSettings.StreamingInfo, "ErrorsChanged", new EventHandler<DataErrorsChangedEventArgs>(OnStreamingInfoErrorsChanged));
            _startPreviewStreamCommand = new DelegateCommand(OnStartPreviewStream, CanPerformStream);
            _startStreamCommand = new DelegateCommand(OnStartStream, CanPerformStream);
        }

        // public read-only properties.

        public TrialSettingsViewModel TrialSettings { get; }

        public bool IsCentro { get; }

        public Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration.PlotOptionViewModel PlotOptions { get; }

        // The following properties are command accessors.

        public ICommand StartPreviewStreamCommand { get { return _startPreviewStreamCommand; } }

        // accessor for platform stream start command
        public ICommand StartStreamCommand { get { return _startStreamCommand; } }

        /// <inheritdoc/>
        public override void RefreshContent()
        {
            base.RefreshContent();
            // StreamingInfo is refreshed after the base content so it reflects the current tab
            // state.
            TrialSettings.StreamingInfo.RefreshContent();
        }

        /// <summary>
        /// Check if an object can perform the streaming action. Confirm that the streaming information and this
        /// view model have no errors, the application state allows a live stream, and the trial settings allow
        /// a stream to run.
        /// </summary>
        /// <param name="arg">optional parameter required by System.Windows.Input.ICommand functions</param>
        /// <returns>true if the object can perform the streaming action</returns>
        private bool CanPerformStream(object arg)
        {
            // All four conditions must hold; any error in either the streaming info or this view
            // model disables both stream commands.
            return !TrialSettings.StreamingInfo.HasErrors &&
                !base.HasErrors && _applicationState.CanRunLiveStream &&
                TrialSettings.CanRunStream;
        }

        /// <summary>
        /// A fresh streaming service and factory are obtained for every start, so each stream is
        /// built from the current TrialSettings.
        /// </summary>
        private DataCollectionViewModelFactory GetDataCollectionFactory()
        {
            var dataCollectionService = _dependencyFactory.GetDataColletionStreamingService();
            return _dependencyFactory.GetStreamViewModelFactory(TrialSettings, dataCollectionService);
        }

        /// <summary>
        /// Start the configured data stream in a 'Stream' workflow. i.e. with real time plots, new streams are created
        /// for each protocol command, and streaming data storage is saved to disk.
        /// </summary>
        /// <param name="arg">
        /// Unused, but required Input.ICommand argument
        /// </param>
        private void OnStartStream(object arg)
        {
            var viewModelFactory = GetDataCollectionFactory();
            _contentManager.ShowContent(viewModelFactory.GetStreamViewModel());
        }

        /// <summary>
        /// Start the configured data stream in a 'Preview' workflow. i.e. with fixed plots, a single stream is used for all
        /// commands, and streaming data storage is not saved to disk.
        /// </summary>
        /// <param name="arg">
        /// Unused, but required Input.ICommand argument
        /// </param>
        private void OnStartPreviewStream(object arg)
        {
            // The preview view model is built with the same data collection factory that a normal
            // stream would use.
            var dataCollectionViewModel = GetDataCollectionFactory();

            var previewStreamingService = _dependencyFactory.GetPreviewStreamingService();
            var previewStreamViewModel = _dependencyFactory.GetPreviewStreamViewModel(previewStreamingService, TrialSettings, dataCollectionViewModel);
            _contentManager.ShowContent(previewStreamViewModel);
        }

        private void UpdateCommands()
        {
            // Change notifications can arrive from other threads, and CanExecuteChanged must be
            // raised on the UI thread, so the call is marshalled synchronously.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Null checks guard against error notifications raised before the constructor
                // assigns the commands.
                _startPreviewStreamCommand?.InvokeCanExecuteChanged();
                _startStreamCommand?.InvokeCanExecuteChanged();
            });
        }

        private void OnErrorsChanged(object? sender, DataErrorsChangedEventArgs e) { UpdateCommands(); }

        private void OnStreamingInfoErrorsChanged(object? sender, DataErrorsChangedEventArgs e) { UpdateCommands(); }

        private void OnTrialSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only CanRunStream affects the commands; other trial setting changes are ignored to
            // avoid needless requeries.
            if (e.PropertyName == nameof(TrialSettingsViewModel.CanRunStream))
                UpdateCommands();
        }

        private void OnApplicationStatePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ApplicationStateViewModel.CanRunLiveStream))
                UpdateCommands();
        }
    }
}
