/*
 * Provides a base for overlays that have an asynchronous save button and a cancel button.
 * Subclasses supply the title, the save work and the handling of save failures. The save command
 * runs OnSaveAsync, is enabled by CanSaveAsync and passes exceptions to HandleSaveException. While
 * a save is executing, cancel is disabled because each IsExecuting change re-queries CanCancel.
 * Closing raises CloseRequested and can name the overlay to show next.
 */
using System.Collections.Immutable;
using System.ComponentModel;
using System.Windows.Input;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

namespace Plot_and_Store.ViewModel.Overlay.Abstract;

public abstract class AsyncSaveActionOverlayBase : ErrorDisplayViewModelBase, ISaveCancelOverlayContent
{
    private readonly AsyncCommand _saveCommand;
    private readonly DelegateCommand _cancelCommand;

    public abstract string Title { get; }

    protected abstract Task OnSaveAsync();

    protected abstract void HandleSaveException(Exception ex);

    protected AsyncSaveActionOverlayBase(string saveButtonText)
    {
        // Save functionality
        _saveCommand = new(OnSaveAsync, CanSaveAsync, HandleSaveException);
        // Only IsExecuting changes reach the handler, through the WPF weak-event manager, which
        // keeps the cancel button's enabled state in step with the save.
        PropertyChangedEventManager.AddHandler(_saveCommand, OnSaveCommandExecutionStateChanged, nameof(AsyncCommand.IsExecuting));

        // Cancel functionality
        _cancelCommand = new(OnCancel, CanCancel);

        SaveButtonContent = new(SaveCommand, saveButtonText);
    }

    public ButtonContent SaveButtonContent { get; }

    public virtual string CancelButtonText => Properties.Resources.Cancel;

    public AsyncCommand SaveCommand => _saveCommand;

    public ICommand CancelCommand => _cancelCommand;

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public virtual void Load()
    { }

    protected void CloseOverlay(IOverlayContent? nextOverlay = null)
    {
        // Without a next overlay the parameterless arguments are used, so the host just closes
        // this one.
        var args = nextOverlay == null ? new OverlayCloseRequestedEventArgs() : new OverlayCloseRequestedEventArgs(nextOverlay);
        CloseRequested?.Invoke(this, args);
    }

    private bool CanCancel(object? obj)
    {
        return !_saveCommand.IsExecuting;
    }

    protected virtual void OnCancel(object? obj)
    {
        CloseOverlay(null);
    }

    protected virtual bool CanSaveAsync() => true;

    private void OnSaveCommandExecutionStateChanged(object? sender, PropertyChangedEventArgs e)
    {
        _cancelCommand?.InvokeCanExecuteChanged();
    }
    
}
