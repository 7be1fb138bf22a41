using EldaDex.API;
using EldaDex.FileManagement;
using EldaDex.TCU;
using EldaDex.Plotter;
using EldaDex.Plotter.Utility;
using EldaDex.Properties;
using SolmeLix.EvrelixDevices;
using SolmeLix.Pipelines;
using EldaDex.Settings;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using System.Windows;
using EldaDex.API.StaticContext;
using EldaDex.Utility;
using IxdaVik.MVVM.Overlay;
using SolmeLix.Exceptions;
using System.Linq;

namespace SolmeLix.Bridge
{
    /// <summary>
    /// Centralizes constructor calls for necessary Evrelix Module Bridges (API, SettingsManager, FileUtility, TCU, etc.)
    /// Also serves as the container to pass these bridges throughout the application
    /// Note that this is a Singleton
    /// </summary>
    public sealed class MasterBridge
    {
        /// <summary>
        /// This is assigned only through Build, and nothing resets it, so a process gets one
        /// MasterBridge.
        /// </summary>
        private static MasterBridge _instance;

        /// <summary>
        /// This is the default for performInitialScan, which is passed on to the TCUBridge.
        /// </summary>
        private const bool DEFAULT_PERFORM_INITIAL_SCAN = true;

        /// <summary>
        /// Gets the instance of this MasterBridge
        /// Note that this process throws an exception if the Singleton has yet to be created as a sanity check
        /// </summary>
        public static MasterBridge Instance
        {
            get
            {
                // This throws instead of returning null, so any use before Build fails here and
                // not later.
                if (_instance == null)
                {
                    throw new InvalidOperationException("A MasterBridge instance has not yet been created. Call 'Build' to create a MasterBridge instance.");
                }
                return _instance;
            }
            // Build runs the constructor before this check, so a second Build creates and wires up
            // a full bridge before the throw.
            private set
            {
                if (_instance != null)
                {
                    throw new InvalidOperationException("A MasterBridge instance has already been created");
                }
                _instance = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the API has been initialized or not
        /// </summary>
        public bool APIInitalized { get; private set; } = false;

        /// <summary>
        /// Gets the PipelineBridge
        /// </summary>
        public ApiPipelineBridge ApiPipelineBridge { get; private set; }

        /// <summary>
        /// Gets the FileUtilityBridge
        /// </summary>
        public FileUtilityBridge FileUtility { get; }

        /// <summary>
        /// Gets the PlotterBridge
        /// </summary>
        public PlotterBridge Plotter { get; }

        /// <summary>
        /// Gets The SettingsManager
        /// </summary>
        public SettingsManager SettingsManager { get; }

        /// <summary>
        /// The constructor exposing the parameters used in Bridges, and also setting up events/subscribers within those constructors
        /// </summary>
        public static MasterBridge Build(OverlayViewModel overlayViewModel, IOverlayTemplateManager overlayTemplateManager)
        {
            Instance = new MasterBridge(overlayViewModel, overlayTemplateManager);
            return Instance;
        }

        /// <summary>
        /// This overload creates no PlotterBridge, so Plotter stays null and the zero event is
        /// never subscribed.
        /// </summary>
        public static MasterBridge Build()
        {
            Instance = new MasterBridge();
            return Instance;
        }

        /// <summary>
        /// The initial build cannot incorporate a PipelineBridge, since that requires the creation of a Pipeline
        /// First, the base bridges are constructed which centralizes access to the SettingsManager, PlotterBridge, FileUtilityBridge for use in the constructor for the TCUBridge and Reference Sensor Calibration procedure
        /// </summary>
        private MasterBridge(OverlayViewModel overlayViewModel, IOverlayTemplateManager overlayTemplateManager)
        {
            // ProjectInformation Setup for SettingsManager checks
            var evrelixInstance = EvrelixParameters.Instance;
            SettingsManager = new SettingsManager(evrelixInstance.ProjectInfo);

            // Plotter Setup
            Plotter = new PlotterBridge(SettingsManager.Settings.PlotterSettings, PlotterDataSource.SolmeLix, overlayViewModel, overlayTemplateManager);
            // The handler uses ApiPipelineBridge, which is set only by InitializeBridge, so the
            // event is only usable after that call.
            Plotter.ZeroMoticonEvent += Plotter_ZeroMoticonEvent;

            // FileUtility setup
            FileUtility = new FileUtilityBridge(EvrelixParameters.Instance.ProjectInfo);
        }

        /// <summary>
        /// Constructor to build MasterBridge outside of UI (Python Scripting) 
        /// Will assume no Plotter Settings since Plotter cannot be created and thus not needed
        /// </summary>
        private MasterBridge()
        {
            // ProjectInformation Setup for SettingsManager checks
            var evrelixInstance = EvrelixParameters.Instance;
            SettingsManager = new SettingsManager(evrelixInstance.ProjectInfo);

            // FileUtility setup
            FileUtility = new FileUtilityBridge(EvrelixParameters.Instance.ProjectInfo);
        }

        /// <summary>
        /// Configures the logger factory used by DebugLog
        /// </summary>
        public static void InitializeLogging(ILoggerFactory loggerFactory)
        {
            // This replaces the default factory from DebugLog's static constructor. Passing null
            // throws ArgumentNullException.
            DebugLog.LoggerFactory = loggerFactory;
        }

        /// <summary>
        /// Initializes BaseStation as a singleton and attempts to open up the USB port for us.
        /// </summary>
        /// <returns></returns>
        public bool InitializeAPI()
        {
            // Success depends only on whether a Trigno source ends up in the first pipeline.
            // BaseStation or Devboard alone gives false.
            APIInitalized = LoadDataSource(
                SourceType.Trigno,
                SourceType.BaseStation,
                SourceType.Devboard);
            DebugLog.Write(APIInitalized ? "EldaDex Initialized." : "API Not Initialized");
            return APIInitalized;
        }

        /// <summary>
        /// Initializes the bridge assuming the underyling MasterBridge has its API initialized
        /// </summary>
        /// <exception cref="InvalidOperationException">Throws an exception if the MasterBridge has not yet had its API initialized</exception>
        public void InitializeBridge(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, bool performInitialScan = DEFAULT_PERFORM_INITIAL_SCAN)
        {
            var evrelixInstance = EvrelixParameters.Instance;
            // The first pipeline is used because LoadDataSource clears all pipelines and then adds
            // exactly one. The TCUBridge is built from the ApiPipelineBridge that is under
            // construction, through the factory passed in.
            InitializeBridge(() => new ApiPipelineBridge(PipelineController.Instance.PipelineIds[0], evrelixInstance, SettingsManager, 
                apiBridge => new TCUBridge(toastOverlayViewModel, overlayViewModel, DebugLog.LoggerFactory, apiBridge, evrelixInstance, performInitialScan),
                Plotter, FileUtility));
        }

        /// <summary>
        /// Initializes the ApiPipelineBridge assuming the underyling MasterBridge has its API initialized
        /// </summary>
        /// <exception cref="InvalidOperationException">Throws an exception if the MasterBridge has not yet had its API initialized</exception>
        private void InitializeBridge(Func<ApiPipelineBridge> initializeApiBridge)
        {
            // This guard stops a pipeline bridge from being built when the data source failed to
            // load.
            if (APIInitalized == false)
            {
                throw new InvalidOperationException("Cannot initialize MasterBridge if the API is not initialized");
            }
            ApiPipelineBridge = initializeApiBridge();
        }

        private bool LoadDataSource(params SourceType[] type)
        {
            // plugin the boost device dlls
            DeviceSourcePortable deviceSource = new DeviceSourcePortable(EvrelixParameters.Instance.Key, EvrelixParameters.Instance.License);

            // Registering output callback to get the debug output of the backend API.
            // You can log these comments out to files or consoles depending on your needs.
            deviceSource.SetDebugOutputStream(DebugLog.Write);

            // pass the boost API your data source, this gets created in a factory object because the API needs to assign multiple values to the data source.
            var sensorSdk = deviceSource.GetDataSource(type, "Evrelix Pipeline");
            // Key and License go to both the device source and the data source it returns.
            sensorSdk.Key = EvrelixParameters.Instance.Key;
            sensorSdk.License = EvrelixParameters.Instance.License;

            // get the singleton instance of our pipeline controller
            var pipelines = PipelineController.Instance;

            // Since the device source and the data pipeline are basically created for you in the Sensor SDK factory, you need to clear the pipelines first
            try
            {
                // Removing from the last index down keeps the remaining indices valid while the
                // list shrinks.
                for (var pipelineIndex = pipelines.PipelineIds.Count - 1; pipelineIndex >= 0; pipelineIndex--)
                {
                    pipelines.RemovePipeline(pipelineIndex);
                }

                // pass your data source down to the pipeline
                pipelines.AddPipeline(sensorSdk);
            }
            catch (BaseFirmwareOutOfDateException ex)
            {
                DebugLog.Write(ex.ToString());
                MessageBoxResult result =
                    MessageBox.Show(Resources.BaseStationMustBeUpdatedToTheLatestFirmware + "\n" +
                                    Resources.PleaseContactSupport, ex.Message, MessageBoxButton.OK,
                        MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex.ToString());
                return false;
            }

            // This point is reached only after AddPipeline succeeded, so index 0 is the source
            // just added.
            var sourceType = pipelines.PipelineIds[0].GetDataSourceTypes();

            return sourceType.Contains(SourceType.Trigno);
        }

        #region Static Context
        /// <summary>
        /// Creates a static context backed by this MasterBridge's modules. Asynchronous since some APIs are evented ones.
        /// </summary>
        /// <param name="config">Static Context config file. This defines what the context(Trial or repo) to load it with.</param>
        /// <returns>The static context.</returns>
        public async Task<IStaticContext> CreateStaticContextAsync(IStaticContextConfiguration config)
        {
            // TCU is not set here, so static contexts see it as null.
            var bridge = new ModuleCollection
            {
                FileUtility = FileUtility,
                Plotter = Plotter,
            };
            var context = await config.GetContext(bridge);
            return new StaticContextStateWrapper(context);
        }

        #endregion

        /// <summary>
        /// Because this is async void, an exception from ZeroSensors is not returned to whoever
        /// raised the event. It surfaces on the captured synchronization context.
        /// </summary>
        private async void Plotter_ZeroMoticonEvent(object sender, EventArgs e)
        {
            await ApiPipelineBridge.ZeroSensors();
        }
    }
}
