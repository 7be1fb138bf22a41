/*
 * Offers a settings field with one button that asks the pipeline bridge to erase the device memory
 * on a worker thread. It then reports success or failure through the message-overlay callback
 * given at construction. The command is enabled only while IsApiBusy is false. That flag changes
 * only when PullApiState copies the bridge's busy state, so callers must invoke PullApiState to
 * refresh the button and its tooltip. Failures reach HandleEraseTrignoDeviceMemoryException
 * through the command's error handler.
 */
using EldaDex.API;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Plot_and_Store.Utility;
using Plot_and_Store.Service;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Logging;

namespace Plot_and_Store.ViewModel.Settings.Fields
{
    public class EraseDeviceMemoryFieldViewModel : MessageDisplayBase, IFieldViewModel, IDependOnApiState
    {
        /// <summary>
        /// Minimum duration, in milliseconds, passed to SetMinExecutionTime for the erase task.
        /// </summary>
        private const int MIN_ERASE_TIME = 250; // ms
        private readonly ILogger<EraseDeviceMemoryFieldViewModel> _logger;
        private readonly ApiPipelineBridge _apiBridge;
        private readonly Action<String, String, MessageState> _showNewMessageOverlay;
        private readonly AsyncCommand _eraseTrignoDeviceMemoryCommand;
        private string _toolTip;

        public EraseDeviceMemoryFieldViewModel(ILogger<EraseDeviceMemoryFieldViewModel> logger, ApiPipelineBridge apiBridge, Action<String, String, MessageState> showNewMessageOverlay)
        {
            _logger = logger;
            _apiBridge = apiBridge;
            _showNewMessageOverlay = showNewMessageOverlay;

            // The same command object backs both the ICommand property and the button content, so
            // the CanExecuteChanged raised in PullApiState reaches the button.
            _eraseTrignoDeviceMemoryCommand = new AsyncCommand(OnEraseTrignoDeviceMemory, CanEraseTrignoDeviceMemory, HandleEraseTrignoDeviceMemoryException);
            EraseTrignoDeviceMemoryButtonContent = new ButtonContent(_eraseTrignoDeviceMemoryCommand, Resources.EraseMemory);
        }

        public string Name => Resources.EraseDeviceMemory;
        public bool IsApiBusy { get; private set; }
        public String ToolTip
        {
            get => _toolTip;
            private set => SetProperty(ref _toolTip, value);
        }
        public ButtonContent EraseTrignoDeviceMemoryButtonContent { get; }

        public ICommand EraseTrignoDeviceMemoryCommand => _eraseTrignoDeviceMemoryCommand;

        public void PullApiState()
        {
            IsApiBusy = _apiBridge.IsPipelineBusy;

            // Raised after IsApiBusy is updated so the command rereads CanEraseTrignoDeviceMemory
            // with the new value.
            _eraseTrignoDeviceMemoryCommand.InvokeCanExecuteChanged();
            // A null tooltip clears the hint once the pipeline is free.
            ToolTip = IsApiBusy ? IDependOnApiState.API_STATE_ERROR_RESOLUTION_MESSAGE : null;
        }

        private bool CanEraseTrignoDeviceMemory()
        {
            return !IsApiBusy;
        }

        private async Task OnEraseTrignoDeviceMemory()
        {
            await Task.Run(() =>
            {
                // A false return is turned into an exception so it takes the same error path as a
                // thrown failure, and the success overlay below is skipped.
                if (!_apiBridge.EraseTrignoDeviceMemory())
                    throw new ApplicationException("Could not erase device memory");
            }).SetMinExecutionTime(MIN_ERASE_TIME);
            _showNewMessageOverlay.Invoke(Resources.ErasedDeviceMemory, Resources.SuccessfullyErasedTrignoDeviceMemory, MessageState.Success);
        }

        private void HandleEraseTrignoDeviceMemoryException(Exception ex)
        {
            _logger.LogWarning(ex, "Could not erase Trigno device memory");

            _showNewMessageOverlay.Invoke(Resources.EraseDeviceMemoryError, Resources.CouldNotEraseTrignoDeviceMemory, MessageState.Error);
        }
    }
}
