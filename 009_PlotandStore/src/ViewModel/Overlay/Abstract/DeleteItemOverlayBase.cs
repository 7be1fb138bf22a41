/*
 * Asks the user to confirm deleting an item. The header text is built from the item name. Delete
 * runs the subclass's DeleteItemAsync on the thread pool and closes the overlay only after it
 * completes. Cancel is disabled while the delete is executing. Both delete and cancel close
 * through CloseRequested, carrying the same next overlay, which may be null.
 */
using System.ComponentModel;
using System.Windows.Input;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

namespace Plot_and_Store.ViewModel.Overlay.Abstract;

public abstract class DeleteItemOverlayBase : ErrorDisplayViewModelBase, IOverlayContent
{
    /// <summary>
    /// Minimum duration in milliseconds handed to SetMinExecutionTime for each delete.
    /// </summary>
    private const double MIN_DELETE_TIME_MS = 250;

    private readonly IOverlayContent? _nextOverlay;
    private readonly AsyncCommand _deleteCommand;
    private readonly DelegateCommand _cancelCommand;

    public abstract string DeleteConfirmationMessage { get; }
    public abstract IEnumerable<string> ItemNames { get; }

    protected abstract Task DeleteItemAsync();
    protected abstract void HandleDeleteException(Exception ex);

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public DeleteItemOverlayBase(string itemName, IOverlayContent? nextOverlay = null)
    {
        HeaderText = string.Format(Properties.Resources.Delete0, itemName);

        _deleteCommand = new(OnDeleteAsync, HandleDeleteException);
        PropertyChangedEventManager.AddHandler(_deleteCommand, OnDeleteCommandExecutionStateChanged, nameof(AsyncCommand.IsExecuting));

        _cancelCommand = new(OnCancel, CanCancel);

        DeleteButtonContent = new(DeleteCommand, Properties.Resources.Delete);

        _nextOverlay = nextOverlay;
    }

    /// <summary>
    /// Gets the text for the header of the overlay, which states what is being deleted.
    /// </summary>
    public string HeaderText { get; }
    public ButtonContent DeleteButtonContent { get; }
    public ICommand DeleteCommand => _deleteCommand;
    public ICommand CancelCommand => _cancelCommand;

    public void Load() { }

    private async Task OnDeleteAsync()
    {
        // A stale error from an earlier failed attempt is cleared before retrying.
        ClearErrorMessage();

        // If DeleteItemAsync throws, the exception leaves this await, CloseOverlay is skipped and
        // the command built with HandleDeleteException receives it.
        await Task.Run(async () =>
        {
            // Add a slight delay to make the actual deletion take precedence over the overlay closing
            await DeleteItemAsync().SetMinExecutionTime(MIN_DELETE_TIME_MS);
        });
        CloseOverlay();
    }

    private bool CanCancel(object? arg)
    {
        // Returns false while the delete is running, so the user cannot close the overlay
        // mid-delete.
        return !_deleteCommand.IsExecuting;
    }

    private void OnCancel(object? arg)
    {
        CloseOverlay();
    }

    private void CloseOverlay()
    {
        CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(_nextOverlay));
    }

    private void OnDeleteCommandExecutionStateChanged(object? sender, PropertyChangedEventArgs e)
    {
        _cancelCommand?.InvokeCanExecuteChanged();
    }
}
