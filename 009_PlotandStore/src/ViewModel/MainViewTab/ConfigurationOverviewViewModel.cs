/*
 * Builds the sensor lists for the configuration overview from the RF bridge and an optional link
 * bridge, and rebuilds them whenever either bridge reports a change. Each rebuild runs on the UI
 * dispatcher, disposes the previous sensor wrappers, refills the two collections, then raises
 * SensorListChanged and property notifications for Sensors and HasSensors. The nested builder
 * gathers bridges through ISensorBridgeInitialization so a control utility can supply them before
 * the view model is constructed.
 */
namespace Plot_and_Store.ViewModel.MainViewTab
{
    using EldaDex.Plotter;
    using EldaDex.TCU;
    using EldaDex.TCU.Configuration;
    using EldaDex.TCU.TrignoLink;
    using EldaDex.TCU.TrignoRf;
    using DevExpress.Mvvm.Native;
    using Plot_and_Store.Model.Configuration;
    using Plot_and_Store.Service;
    using IxdaVik.BaseClasses;
    using IxdaVik.MVVM.Overlay;
    using TrignoControlUtility_API.Bridge.TrignoLink.EventArguments;
    using TrignoControlUtility_API.Bridge.TrignoRf.EventArguments;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    public class ConfigurationOverviewViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Raised at the end of every Refresh, after both collections are refilled, on the
        /// dispatcher thread.
        /// </summary>
        public event EventHandler<EventArgs>? SensorListChanged;

        /// <summary>
        /// RF sensors whose TCUFriendly flag is set; Refresh clears and refills this same instance.
        /// </summary>
        public ObservableCollection<RfComponentDto> Sensors { get; set; } = new ObservableCollection<RfComponentDto>();

        /// <summary>
        /// RF sensors without the TCUFriendly flag, plus every sensor from the link bridge.
        /// </summary>
        public ObservableCollection<BaseComponentDto> BaseSensors { get; private set; } = new ObservableCollection<BaseComponentDto>();

        private readonly RfBridge _rfBridge;
        private readonly OverlayViewModel _toastOverlayViewModel;
        private readonly OverlayViewModel _overlayViewModel;
        private readonly LinkBridge? _linkSensorBridge;
        private readonly PlotterBridge _plotterBridge;


        public ConfigurationOverviewViewModel(
            OverlayViewModel toastOverlayViewModel,
            OverlayViewModel overlayViewModel,
            RfBridge rfBridge,
            LinkBridge? linkSensorBridge,
            PlotterBridge plotterBridge)
        {
            // Only the RF bridge is checked here; the link bridge may be null, and the other
            // dependencies are stored as given.
            if (rfBridge is null)
            {
                throw new ArgumentNullException("RFBridge cannot be null");
            }

            _toastOverlayViewModel = toastOverlayViewModel;
            _overlayViewModel = overlayViewModel;

            _rfBridge = rfBridge;

            // Subscribed before the first Refresh, so a scan that completes later triggers a
            // rebuild.
            _rfBridge.SensorScanCompleted += this.OnSensorScanCompleted;

            _linkSensorBridge = linkSensorBridge;
            if (_linkSensorBridge != null)
            {
                linkSensorBridge.SensorCollectionChanged += this.OnLinkSensorsChanged;
            }

            _plotterBridge = plotterBridge;

            // Fills both collections right away, so the lists hold the bridges' current sensors
            // before any bridge event arrives.
            Refresh();
        }



        /// <summary>
        /// True when either list has an entry; for example, 0 friendly RF sensors and 2 base
        /// sensors gives 0 + 2 &gt; 0.
        /// </summary>
        public bool HasSensors => (this.Sensors.Count + this.BaseSensors.Count) > 0;

        public RfBridge RFBridge => _rfBridge;

        public PlotterBridge PlotterBridge => _plotterBridge;

        private void OnSensorScanCompleted(object sender, SensorScanCompletedEventArgs e) => Refresh();

        private void OnLinkSensorsChanged(object sender, LinkSensorCollectionChangedEventArgs e) => Refresh();

        /// <summary>
        /// Rebuilds both lists from the bridges' current contents instead of applying incremental
        /// changes.
        /// </summary>
        private void Refresh()
        {
            // Invoke blocks until the UI thread has run the rebuild, so the bound collections
            // change only on the UI thread, whichever thread raised the event.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Old wrappers are disposed before Clear drops the references to them, so each
                // rebuild releases the previous set.
                Sensors.ForEach(sensor => sensor.DisposeRfComponentDto());
                BaseSensors.ForEach(sensor => sensor.DisposeBaseComponentDto());

                this.Sensors.Clear();
                this.BaseSensors.Clear();

                var rfSensors = _rfBridge.RfSensors;

                foreach (var sensor in rfSensors)
                {
                    if (sensor.TCUFriendly)
                    {
                        this.Sensors.Add(new RfComponentDto(_toastOverlayViewModel, _overlayViewModel, sensor));
                    }
                    else
                    {
                        this.BaseSensors.Add(new BaseComponentDto(_toastOverlayViewModel, _overlayViewModel, sensor));
                    }
                }

                // Link sensors always go to BaseSensors, with no TCUFriendly split as for RF
                // sensors.
                if (_linkSensorBridge != null)
                {
                    foreach (var sensor in this._linkSensorBridge.Sensors)
                    {
                        this.BaseSensors.Add(new BaseComponentDto(_toastOverlayViewModel, _overlayViewModel, sensor));
                    }
                }

                this.SensorListChanged?.Invoke(this, new EventArgs());

                this.RaisePropertyChanged(nameof(Sensors));
                this.RaisePropertyChanged(nameof(HasSensors));
            });
        }

        /// <summary>
        /// Holds the bridges handed to it; calling AddRfBridge or AddLinkBridge again replaces the
        /// earlier one.
        /// </summary>
        public class ConfigurationOverViewModelBuilder : ISensorBridgeInitialization
        {
            private RfBridge? _rfBridgeToBuild;
            private LinkBridge? _linkSensorBridgeToBuild;

            public void AddLinkBridge(LinkBridge bridge)
            {
                _linkSensorBridgeToBuild = bridge;
            }

            public void AddRfBridge(RfBridge bridge)
            {
                _rfBridgeToBuild = bridge;
            }

            /// <summary>
            /// If no RF bridge was added, the constructor called here throws ArgumentNullException;
            /// a missing link bridge is passed on as null.
            /// </summary>
            public ConfigurationOverviewViewModel GetModel(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, PlotterBridge plotterBridge)
            {
                return new ConfigurationOverviewViewModel(
                    toastOverlayViewModel,
                    overlayViewModel,
                    _rfBridgeToBuild,
                    _linkSensorBridgeToBuild,
                    plotterBridge);
            }

            /// <summary>
            /// Creates a fresh builder, lets controlUtility.SetupBridges register bridges on it,
            /// then builds from whatever it was given.
            /// </summary>
            public static ConfigurationOverviewViewModel GetModel(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, IControlUtilityBridge controlUtility, PlotterBridge plotterBridge)
            {
                var builder = new ConfigurationOverViewModelBuilder();
                controlUtility.SetupBridges(builder);
                return builder.GetModel(toastOverlayViewModel, overlayViewModel, plotterBridge);
            }
        }
    }
}
