/*
 * Builds the Trigno control utility's shared state and view models, and exposes the calls that
 * finish setup. The constructor creates one ApplicationStateModel, the SolmeLixService over the RF
 * bridge and the RF control utility, then registers that service as a data source.
 * RegisterLinkControlUtility can add a link utility over the same state. InitializeTCU checks the
 * registered utilities, hands them with the state and service to a new Singleton, and can start a
 * first scan. Changes to the state's State property are forwarded as ApplicationStateChange
 * events.
 */
using System.ComponentModel;
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink;
using TrignoControlUtility_API.Service.TrignoLink;
using TrignoControlUtility_API.Service.TrignoRf;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.Utility.Dispatcher;
using TrignoControlUtility_API.Utility.EventArguments;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoLink;
using TrignoControlUtility_API.ViewModel.TrignoRf;
using TrignoControlUtility_API.ViewModel.TrignoRf.AnalogInput;
using IxdaVik.Extensions;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;

namespace TrignoControlUtility_API
{
    public class TrignoControlUtilityBootstrapper
    {
        /// <summary>
        /// Control utility view models handed to InitializeTCU, which rejects two instances of the
        /// same concrete type.
        /// </summary>
        private readonly List<IControlUtilityViewModel> _controlUtilities = [];
        private readonly ApplicationStateModel _applicationState;
        private readonly SolmeLixService _solmeLixService;

        private readonly ILogger _logger;
        public ILoggerFactory LoggerFactory { get; }

        public event EventHandler<ApplicationStateChangedEventArgs>? ApplicationStateChange;
        /// <summary>
        /// These are static, so each new bootstrapper overwrites the overlays set by any earlier
        /// one.
        /// </summary>
        public static OverlayViewModel ToastOverlayViewModel = null!;
        public static OverlayViewModel OverlayViewModel = null!;

        /// <summary>
        /// Builds the bootstrapper without analog input controls, so the disabled analog input
        /// configuration is used.
        /// </summary>
        public TrignoControlUtilityBootstrapper(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel,
            IRfBridge rfBridge, int numSlots, ILoggerFactory loggerFactory)
            : this(toastOverlayViewModel, overlayViewModel, rfBridge, numSlots, loggerFactory, null) { }


        public TrignoControlUtilityBootstrapper(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel,
            IRfBridge rfBridge, IAnalogInputControls analogInControls, int numSlots, ILoggerFactory loggerFactory)
            : this(toastOverlayViewModel, overlayViewModel, rfBridge, numSlots, loggerFactory, analogInControls) { }

        /// <summary>
        /// Shared by both public constructors. The state model is created first because the analog
        /// input view model, the service and the RF utility all take it.
        /// </summary>
        private TrignoControlUtilityBootstrapper(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel,
            IRfBridge rfBridge, int numSlots, ILoggerFactory loggerFactory, IAnalogInputControls? analogInputConfig)
        {
            LoggerFactory = loggerFactory;
            _logger = LoggerFactory.CreateLogger<TrignoControlUtilityBootstrapper>();

            _applicationState = new ApplicationStateModel(numSlots);
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;

            // analogInputConfig is optional; without it the disabled analog input configuration is used.
            IAnalogInputConfigurationViewModel analogInputConfigurationViewModel = analogInputConfig != null
                ? new AnalogInputConfigurationViewModel(analogInputConfig, _applicationState)
                : new DisabledAnalogInputConfigurationViewModel();

            _solmeLixService = new SolmeLixService(rfBridge, _applicationState, new CalibrationService(rfBridge.CalibrationBridge), numSlots);
            ToastOverlayViewModel = toastOverlayViewModel;
            OverlayViewModel = overlayViewModel;

            // The header starts as the base value and each check may replace it. The Centro check
            // runs last, so if both checks returned true the Centro header would win.
            string pluginTypeHeader = Properties.Resources.TrignoBase;
            pluginTypeHeader = rfBridge.IsTrignoLiteDongle() ? Properties.Resources.TrignoLite : pluginTypeHeader;
            pluginTypeHeader = rfBridge.IsTrignoCentro() ? Properties.Resources.TrignoCentro : pluginTypeHeader;

            _controlUtilities.Add(
                new TrignoRfControlUtilityViewModel(_solmeLixService, _applicationState, analogInputConfigurationViewModel, pluginTypeHeader));

            _applicationState.RegisterDataSourceType<SolmeLixService>();
        }

        /// <summary>
        /// Call this after any RegisterLinkControlUtility call so the duplicate-type check sees
        /// every utility. It throws InvalidOperationException before building anything if the list
        /// is empty or holds two utilities of one type. For example, two RegisterLinkControlUtility
        /// calls add two link utilities and trigger that check.
        /// </summary>
        public void InitializeTCU(bool performInitialScan = true)
        {
            if (_controlUtilities.Count == 0)
            {
                throw new InvalidOperationException("Could not initialize without any control utilities registered");
            }
            if (_controlUtilities.Select(c => c.GetType()).Distinct().Count() != _controlUtilities.Count)
            {
                throw new InvalidOperationException("Cannot have multiple instances of the same type of control utility registered");
            }
            // The Singleton is not stored here; the TrignoControlUtility view reads its view model
            // back through Singleton.Instance.
            _ = new Singleton(_applicationState, new TrignoControlUtilityViewModel(_controlUtilities), _solmeLixService);

            if (performInitialScan)
            {
                // The scan is not awaited, so InitializeTCU returns at once. HandleAsyncException
                // is given as the error handler and logs the failure.
                _solmeLixService.ScanAsync().ExecuteSafeAsync(HandleAsyncException);
            }
        }

        /// <summary>
        /// Creates one link service over the shared state and one device view model for each index
        /// from 0 to numLinkDevices - 1. Each device gets the scan mode the bridge reports for its
        /// index. With zero devices the loop is skipped, but the link utility is still added and
        /// its service registered.
        /// </summary>
        public void RegisterLinkControlUtility(ILinkBridge linkBridge, int numLinkDevices)
        {
            ILogger<TrignoLinkService> logger = LoggerFactory.CreateLogger<TrignoLinkService>();
            ITrignoLinkService linkService = new TrignoLinkService(logger, _applicationState, new DispatcherWrapper(), new LinkSensorModelFactory(), linkBridge);

            for (int i = 0; i < numLinkDevices; i++)
            {
                ScanMode scanMode = linkBridge.GetScanMode(i);
                TrignoLinkDeviceViewModel deviceViewModel = new(LoggerFactory.CreateLogger<TrignoLinkDeviceViewModel>(),
                    _applicationState, i, 6, scanMode, linkService);
                linkService.AddDevice(deviceViewModel);
            }

            TrignoLinkControlUtilityViewModel linkControlUtility = new(LoggerFactory.CreateLogger<TrignoLinkControlUtilityViewModel>(),
                _applicationState, linkService, new ScanSettingsService());
            _controlUtilities.Add(linkControlUtility);
            _applicationState.RegisterDataSourceType<TrignoLinkService>();
        }

        /// <summary>
        /// Raises ApplicationStateChange with a null sender only when State changes. The argument
        /// is true when the new state is IDLE and false for any other state.
        /// </summary>
        private void OnApplicationStatePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ApplicationStateModel.State))
            {
                ApplicationStateChange?.Invoke(null, new ApplicationStateChangedEventArgs(_applicationState.State == Utility.Enums.ApplicationState.IDLE));
            }
        }

        private void HandleAsyncException(Exception ex)
        {
            _logger.LogError(ex, "Encountered error performing initial scan");
        }
    }
}
