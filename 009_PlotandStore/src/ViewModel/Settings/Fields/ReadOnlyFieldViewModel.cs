/*
 * Settings field that shows a fixed name and value and can copy the value to the clipboard,
 * briefly raising DoShowCopySuccess after each copy. Each copy cancels the previous display so an
 * earlier timer cannot clear the flag set by a later one.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Utility.Logging;
using System;
using System.Windows;
using System.Windows.Input;
using IxdaVik.Extensions;
using System.Threading.Tasks;
using System.Threading;

namespace Plot_and_Store.ViewModel.Settings.Fields
{
    public class ReadOnlyFieldViewModel : PropertyChangedBase, IFieldViewModel
    {
        /// <summary>
        /// How long DoShowCopySuccess stays true after a copy, in milliseconds.
        /// </summary>
        private const int COPY_SUCCESS_DISPLAY_LENGTH_MS = 1000;

        private readonly ILogger<ReadOnlyFieldViewModel> _logger;
        private CancellationTokenSource _tokenSource;

        private bool _doShowCopySuccess;

        public ReadOnlyFieldViewModel(string name, string value, bool canCopyToClipboard = false)
        {
            _logger = Logger.Factory.CreateLogger<ReadOnlyFieldViewModel>();
            Name = name;
            Value = value;
            CanCopyToClipboard = canCopyToClipboard;

            // The command is created even when CanCopyToClipboard is false; that flag is only
            // exposed, not checked here.
            CopyToClipboardCommand = new DelegateCommand(OnCopyToClipboard);
        }

        public string Name { get; }
        public string Value { get; }
        public bool DoShowCopySuccess
        {
            get => _doShowCopySuccess;
            private set => SetProperty(ref _doShowCopySuccess, value);
        }
        public bool CanCopyToClipboard { get; }
        public ICommand CopyToClipboardCommand { get; }

        private async Task DisplayCopySuccess(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested) return;

            DoShowCopySuccess = true;

            if (cancellationToken.IsCancellationRequested) return;
            // The delay does not take the token, so a cancelled run still waits the full second
            // and then returns at the check below without clearing the flag.
            await Task.Delay(COPY_SUCCESS_DISPLAY_LENGTH_MS);

            if (cancellationToken.IsCancellationRequested) return;
            DoShowCopySuccess = false;
        }

        private void OnCopyToClipboard(object obj)
        {
            Clipboard.SetText(Value);

            // Cancelling the previous source stops its pending run from resetting the flag. For
            // example, a second copy 600 ms after the first keeps the flag on until 1600 ms, one
            // full second after the second copy.
            if (_tokenSource != null)
                _tokenSource.Cancel();

            _tokenSource = new CancellationTokenSource();

            // Started without awaiting, with HandleDisplayCopySuccessException given as the error
            // handler.
            DisplayCopySuccess(_tokenSource.Token).ExecuteSafeAsync(HandleDisplayCopySuccessException);
        }

        private void HandleDisplayCopySuccessException(Exception ex)
        {
            _logger.LogWarning(ex, $"Encountered error displaying 'copy success' message");
        }
    }
}
