/*
 * Presents the Trigno devices as one settings tab. With an API bridge, it builds a base-station
 * view model and, when the pipeline reports a link station, a link view model. Each factory
 * receives ShowNewMessageOverlay, so a device can report a message. The tab wraps that message in
 * a popup that returns to the settings overlay and hands it on through CloseRequested. Load
 * forwards to every device, and Unload does nothing.
 */
using EldaDex.API;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Overlay;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plot_and_Store.ViewModel.Settings.TrignoSystems
{
    public class TrignoSystemTabViewModel : MessageDisplayBase, ISettingsTab
    {
        private ITrignoDeviceViewModel? _selectedDevice;
        private readonly IOverlayContent _settingsOverlayContent;
        private readonly OverlayViewModel _overlay;

        public TrignoSystemTabViewModel(
            ApiPipelineBridge? apiBridge,
            Func<Action<string, string, MessageState>, TrignoBaseViewModel> trignoBaseVMFactory,
            Func<Action<string, string, MessageState>, TrignoLinkViewModel> trignoLinkVMFactory,
            IOverlayContent settingsOverlayContent,
            OverlayViewModel overlay)
        {
            // With a null bridge, Devices stays empty, so Load and SelectedDevice find no device.
            if (apiBridge != null)
            {
                // The base view model is always requested first, so it is what SelectedDevice
                // returns before any selection.
                List<ITrignoDeviceViewModel> devices = new()
                {
                    trignoBaseVMFactory(ShowNewMessageOverlay),
                };

                if (apiBridge.EvrelixPipeline.DataSourceInfo.ContainsKey(SolmeLix.EvrelixDevices.SourceType.TrignoLinkStation))
                    devices.Add(trignoLinkVMFactory(ShowNewMessageOverlay));

                Devices = devices;
                _settingsOverlayContent = settingsOverlayContent;
                _overlay = overlay;
            }
        }

        public string TabName => Properties.Resources.TrignoSystem;
        /// <summary>
        /// Defaults to an empty sequence and is replaced only when a bridge is supplied.
        /// </summary>
        public IEnumerable<ITrignoDeviceViewModel> Devices { get; } = Enumerable.Empty<ITrignoDeviceViewModel>();

        /// <summary>
        /// With no selection, the getter falls back to the first device, or to null when Devices is
        /// empty. Setting null restores that fallback.
        /// </summary>
        public ITrignoDeviceViewModel? SelectedDevice
        {
            get
            {
                if (_selectedDevice == null)
                    return Devices.FirstOrDefault();
                return _selectedDevice;
            }
            set { this.SetProperty(ref _selectedDevice, value); }
        }
        public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

        public void Load()
        {
            foreach (ITrignoDeviceViewModel device in Devices)
            {
                device.Load();
            }
        }

        public void Unload()
        {
            //Intentionally empty due to required design contract by the ISettingsTab interface, but there is no cleanup required in this class
        }
        /// <summary>
        /// The popup's follow-up content is the settings overlay. The popup is passed out through
        /// CloseRequested rather than shown here, so with no subscriber nothing appears.
        /// </summary>
        private void ShowNewMessageOverlay(string title, string message, MessageState msgState)
        {
            IOverlayContent popupOverlay = new PopupMessageOverlayViewModel(msgState, title, message, _settingsOverlayContent);
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(popupOverlay));
        }
    }
}
