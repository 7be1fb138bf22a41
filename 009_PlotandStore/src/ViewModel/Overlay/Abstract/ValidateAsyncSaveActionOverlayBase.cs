namespace Plot_and_Store.ViewModel.Overlay.Abstract
{
    using Plot_and_Store.Properties;
    using IxdaVik.BaseClasses;
    using IxdaVik.Commands;
    using IxdaVik.MVVM.EventArguments;
    using IxdaVik.MVVM.Overlay;
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Base for save/cancel overlays whose save runs asynchronously and is enabled only while
    /// validation reports no errors.
    /// </summary>
    public abstract class ValidateAsyncSaveActionOverlayBase : ValidateUserInputBase, ISaveCancelOverlayContent, IOverlayContent, IErrorDisplayViewModelBase
    {
        // cache the empty error message
        private static readonly string _emptyErrorMessage = string.Empty;

        private readonly AsyncCommand _saveCommand;
        private readonly DelegateCommand _cancelCommand;

        // default to empty error message
        private string _errorMessage = ValidateAsyncSaveActionOverlayBase._emptyErrorMessage;

        /// <summary>
        /// Gets the title of the overlay dialog.
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// Gets the async save action to be perform on the save button click
        /// </summary>
        /// <remarks>The subclass must override this method to provide its own save implementation. </remarks>
        protected abstract Task OnSaveAsync();

        /// <summary>
        /// Handle the exception from OnSave method
        /// </summary>
        /// <param name="ex">Exception from OnSave method</param>
        /// <remarks>The subclass must override this method to provide its own exception handling. </remarks>
        protected abstract void HandleSaveException(Exception ex);

        /// <summary>
        /// Gets event handler for overlay close request
        /// </summary>
        public event System.EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

        /// <summary>
        /// Gets the text for the cancel button.
        /// </summary>
        public virtual string CancelButtonText { get; } = Resources.Cancel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateAsyncSaveActionOverlayBase"/> class
        /// with the specified save button content.
        /// </summary>
        /// <param name="saveButtonText">Save button display text.</param>
        /// <remarks>
        /// A default save ButtonContent object will be constructed using the member save command and the"Save"
        /// </remarks>
        protected ValidateAsyncSaveActionOverlayBase(string? saveButtonText = null)
        {
            // Save enablement depends on HasErrors, so every change in validation errors must
            // re-query the save command's CanExecute.
            this.ErrorsChanged += this.OnErrorsChanged;
            // CanSave is evaluated through the command, and exceptions from OnSaveAsync are routed
            // to HandleSaveException by AsyncCommand.
            _saveCommand = new AsyncCommand(this.OnSaveAsync, this.CanSave, this.HandleSaveException);
            _cancelCommand = new DelegateCommand(this.OnCancel);
            // A null saveButtonText falls back to the Save resource; an empty string is kept as
            // given.
            this.SaveButtonContent = new ButtonContent(this.SaveCommand, saveButtonText == null ? Resources.Save : saveButtonText);
        }

        /// <summary>
        /// Gets the save button content.
        /// </summary>
        public IxdaVik.Commands.ButtonContent SaveButtonContent { get; }

        /// <inheritdoc/>
        public bool IsErrorMessageVisible { get { return (this.ErrorMessage != ValidateAsyncSaveActionOverlayBase._emptyErrorMessage); } }

        /// <inheritdoc/>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            // IsErrorMessageVisible has no backing field, so its change is raised only when
            // SetProperty reports the message actually changed.
            private set { if (SetProperty(ref _errorMessage, value)) this.RaisePropertyChanged(nameof(this.IsErrorMessageVisible)); }
        }

        /// <summary>
        /// Gets the save command
        /// </summary>
        public AsyncCommand SaveCommand { get { return _saveCommand; } }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand { get { return _cancelCommand; } }

        /// <summary>
        /// Load data for the overlay. It is called when the overlay is opened. 
        /// </summary>
        /// <remarks>Override this method to load data.</remarks>
        public virtual void Load() { }

        /// <summary>
        /// Set the error message to empty string
        /// </summary>
        protected void ClearErrorMessage() { this.ErrorMessage = _emptyErrorMessage; }

        /// <summary>
        /// Set the error message to the specified message
        /// </summary>
        /// <param name="errorMessage">New error message</param>
        protected void SetErrorMessage(string errorMessage) { this.ErrorMessage = errorMessage; }

        /// <summary>
        /// Request to close the overlay on the next UI thread message loop.
        /// If the next overlay is specified, it will open that overlay afterwards.
        /// </summary>
        /// <param name="nextOverlay">Overlay to join after close</param>
        protected void CloseOverlay(IOverlayContent? nextOverlay = null)
        {
            // Without a next overlay the arguments carry none, so the host just closes this
            // overlay.
            var args = (nextOverlay == null) ? new OverlayCloseRequestedEventArgs() : new OverlayCloseRequestedEventArgs(nextOverlay);
            // Nothing happens when no host has subscribed to CloseRequested.
            this.CloseRequested?.Invoke(this, args);
        }

        /// <summary>
        /// Checks if the overlay can save.
        /// </summary>
        private bool CanSave() { return !this.HasErrors; }

        /// <summary>
        /// Action to be performed when the cancel button is clicked.
        /// </summary>
        protected virtual void OnCancel(object obj) { this.CloseOverlay(null); }

        /// <summary>
        /// Event handler for errors changed event.
        /// </summary>
        private void OnErrorsChanged(object? sender, DataErrorsChangedEventArgs e) { this.SaveCommand.InvokeCanExecuteChanged(); }
    }
}
