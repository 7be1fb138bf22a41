/*
 * Backs the sort-and-actions drop-down button. The main button shows a sort icon and label, and
 * the menu holds sort-by-name, sort-by-number and power-off entries. The sort entries only raise
 * SensorsSortedByName or SensorsSortedByNumber, so the reordering is left to whoever subscribes.
 * Power-off goes through a Yes/No confirmation, moves the shared ApplicationStateModel to
 * POWERING_SENSORS_OFF and back to IDLE, and can start a scan afterwards. The owner calls
 * VerifyCanExecuteCommands after state changes so that the state-gated commands refresh.
 */
namespace TrignoControlUtility_API.ViewModel.TrignoRf
{
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using IxdaVik.BaseClasses;
    using IxdaVik.Commands;

    using IxdaVik.Resources;

    using TrignoControlUtility_API.Model;
    using TrignoControlUtility_API.Service.TrignoRf;
    using TrignoControlUtility_API.Utility.Enums;

    public class SensorActionsDropDownViewModel : DropDownButtonViewModelBase
    {
        /// <summary>
        /// Shared state object; its State gates the power-off command and is written while
        /// power-off runs.
        /// </summary>
        private readonly ApplicationStateModel _appState;
        private readonly SolmeLixService _service;

        private readonly AsyncCommand _verifyPowerOffCommand;
        private readonly AsyncCommand _powerSensorsOffCommand;
        private readonly AsyncCommand _resetSensorsCommand;
        private readonly DelegateCommand _nameSortCommand;
        private readonly DelegateCommand _numberSortCommand;
        private readonly StackPanel _buttonContent;

        public event EventHandler SensorsSortedByName;
        public event EventHandler SensorsSortedByNumber;

        internal SensorActionsDropDownViewModel(ApplicationStateModel appState, SolmeLixService solmeLixService)
        {
            _appState = appState;
            _service = solmeLixService;

            // The menu entry uses this confirming command. The direct command below skips the
            // dialog, and both share the same gate and error handler.
            _verifyPowerOffCommand =
                new AsyncCommand(OnVerifyPowerOffAsync, CanPowerSensorsOff, HandlePowerSensorsOffError);

            _powerSensorsOffCommand =
                new AsyncCommand(OnPowerSensorsOff, CanPowerSensorsOff, HandlePowerSensorsOffError);

            _resetSensorsCommand =
                new AsyncCommand(OnResetSensorsAsync, CanResetSensors, HandleResetSensorsError);

            _nameSortCommand = new DelegateCommand(OnSortByName);
            _numberSortCommand = new DelegateCommand(OnSortByNumber);

            // Built once and returned on every MainButtonContent read, so the button always shows
            // this same panel instance.
            _buttonContent = new StackPanel() { Orientation = Orientation.Horizontal };

            TextBlock sortIcon = new TextBlock()
            {
                FontFamily = new FontFamily("Segoe MDL2 Assets"),
                FontSize = 16,
                VerticalAlignment = VerticalAlignment.Center,
                Text = "\uE8CB"
            };

            TextBlock sortText = new TextBlock()
            {

                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                Text = Properties.Resources.SortBy,
                Padding = new Thickness(5, 0, 0, 0)
            };

            // SetResourceReference links to the resource by key rather than copying its current
            // value, so a later change to MainForegroundColor recolors both text blocks.
            sortIcon.SetResourceReference(TextBlock.ForegroundProperty, "MainForegroundColor");
            sortText.SetResourceReference(TextBlock.ForegroundProperty, "MainForegroundColor");

            _buttonContent.Children.Add(sortIcon);
            _buttonContent.Children.Add(sortText);

            // The menu order is Name, Number, then power off; the power-off entry takes the
            // confirming command.
            AddDropDownButton(Properties.Resources.Name, NameSortCommand);
            AddDropDownButton(Properties.Resources.Number, NumberSortCommand);
            AddDropDownButton(Properties.Resources.PowerOffSensors, _verifyPowerOffCommand);

        }
        public System.Windows.Input.ICommand NameSortCommand => _nameSortCommand;
        public System.Windows.Input.ICommand NumberSortCommand => _numberSortCommand;

        public override object MainButtonContent => _buttonContent;

        /// <summary>
        /// Raises CanExecuteChanged on all state-gated commands so that buttons re-evaluate after
        /// the application state changes.
        /// </summary>
        public void VerifyCanExecuteCommands()
        {
            _verifyPowerOffCommand.InvokeCanExecuteChanged();
            _powerSensorsOffCommand.InvokeCanExecuteChanged();
            _resetSensorsCommand.InvokeCanExecuteChanged();
        }

        /// <summary>
        /// Power-off is offered only from IDLE, which also blocks a second run while the first
        /// holds the state at POWERING_SENSORS_OFF.
        /// </summary>
        private bool CanPowerSensorsOff()
        {
            return _appState.State == ApplicationState.IDLE;
        }
        private async Task OnVerifyPowerOffAsync()
        {
            // Any answer other than Yes returns without touching the state or the service.
            MessageBoxResult result = CustomMessageBox.Show(Properties.Resources.PowerOffSensors, Properties.Resources.AreYouSureYouWantToPowerOffAllSensors, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                await OnPowerSensorsOff();
            }
        }

        private async Task OnPowerSensorsOff()
        {
            // Set before the service call so that state listeners, such as the overlay and the
            // command gates, switch to the powering-off view first.
            _appState.State = ApplicationState.POWERING_SENSORS_OFF;
            Stopwatch timer = Stopwatch.StartNew();

            bool didPowerOffSensors;
            try
            {
                didPowerOffSensors = await _service.PowerSensorsOffAsync();
            }
            catch
            {
                // Restores IDLE before rethrowing. Without this, a failed call would leave the
                // state at POWERING_SENSORS_OFF and CanPowerSensorsOff would stay false.
                _appState.State = ApplicationState.IDLE;
                throw;
            }

            // Pads the operation to at least 1500 ms so the powering-off state is held long enough
            // to be seen. A call that returns in 400 ms waits 1100 ms more, while one that takes
            // 2000 ms gives a negative remainder and no delay.
            int elapsedMilliseconds = (int)timer.Elapsed.TotalMilliseconds;
            const int desiredMilliseconds = 1500;
            int remainingMilliseconds = desiredMilliseconds - elapsedMilliseconds;
            if (remainingMilliseconds > 0)
            {
                await Task.Delay(remainingMilliseconds);
            }

            // Dispatcher.Invoke runs the async lambda on the UI thread and returns its Task, which
            // is awaited. This method therefore finishes only after the result dialog closes and
            // any scan it starts has completed.
            await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
            {
                // The state returns to IDLE before the dialog is shown, and the scan runs only if
                // the user confirms with OK.
                _appState.State = ApplicationState.IDLE;
                string message = didPowerOffSensors ? Properties.Resources.SensorsPoweredOffSuccessfully : Properties.Resources.FailedToPowerOffSensors;
                var result = CustomMessageBox.Show(
                    Properties.Resources.PowerOffSensorsTitle, message + ". " + Properties.Resources.ClickingOkWillInitializeAScan, MessageBoxButton.OK);
                if (result == MessageBoxResult.OK)
                {
                    await _service.ScanAsync();
                }
            });
        }
        private void HandlePowerSensorsOffError(Exception ex)
        {
            CustomMessageBox.Show(Properties.Resources.FailedToPowerOffSensors, Properties.Resources.PowerOffSensorsTitle, MessageBoxButton.OK);
        }

        private bool CanResetSensors()
        {
            return _appState.State == ApplicationState.IDLE;
        }

        private async Task OnResetSensorsAsync()
        {
            await Task.Run(() =>
            {
            }
            );
        }

        private void HandleResetSensorsError(Exception ex)
        {
            MessageBox.Show(Properties.Resources.FailedToResetSensors, Properties.Resources.ResetSensors, MessageBoxButton.OK);
        }

        /// <summary>
        /// Sorting is not done here; subscribers do it, and with none attached the null-conditional
        /// call does nothing.
        /// </summary>
        public void OnSortByName(object obj)
        {
            SensorsSortedByName?.Invoke(this, EventArgs.Empty);
        }

        public void OnSortByNumber(object obj)
        {
            SensorsSortedByNumber?.Invoke(this, EventArgs.Empty);
        }


    }
}
