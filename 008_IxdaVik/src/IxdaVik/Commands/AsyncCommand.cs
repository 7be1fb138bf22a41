/*
 * Wraps an asynchronous delegate as a WPF ICommand, in a parameterless form and a form typed by T.
 * Execute starts the private ExecuteAsync, which flags the command as executing before its first
 * await and clears the flag when the delegate completes. A failure goes to the lambda given to
 * ExecuteSafeAsync, which hands the exception to the supplied handler and clears the flag itself.
 * Each flag change goes through an ExecutionStateManager whose callback raises CanExecuteChanged
 * and a PropertyChanged for IsExecuting. CanExecute reports false while the flag is set, so a
 * bound control is disabled for the whole run.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Extensions;

namespace IxdaVik.Commands
{
    /// <summary>
    /// Represents an asynchronous implementation of a command pattern.
    /// </summary>
    public class AsyncCommand : PropertyChangedBase, ICommand
    {
        /// <summary>
        /// Owns the executing flag and is built with the callback that publishes each change of it.
        /// </summary>
        private readonly ExecutionStateManager _executionState;
        private readonly Func<Task> _executeAction;
        private readonly Func<bool> _canExecuteAction;
        private readonly Action<Exception> _handleException;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defaults the predicate to true, so only a run in progress makes CanExecute false.
        /// </summary>
        public AsyncCommand(Func<Task> executeAction,
                            Action<Exception> handleException)
            : this(executeAction, () => true, handleException)
        { }

        public AsyncCommand(Func<Task> executeAction,
                            Func<bool> canExecuteAction,
                            Action<Exception> handleException)
        {
            // The callback runs once per actual change of the flag and raises both the command's
            // and the property's notifications.
            _executionState = new ExecutionStateManager(
                () =>
                {
                    this.InvokeCanExecuteChanged();
                    this.RaisePropertyChanged(nameof(IsExecuting));
                });
            // All three delegates are required; a null one throws here at construction rather than
            // at first use.
            _executeAction = executeAction ?? throw new ArgumentNullException(nameof(executeAction));
            _canExecuteAction = canExecuteAction ?? throw new ArgumentNullException(nameof(canExecuteAction));
            _handleException = handleException ?? throw new ArgumentNullException(nameof(handleException));
        }

        public bool IsExecuting => _executionState.IsExecuting;

        public void InvokeCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            // The && short-circuits, so the predicate is not consulted at all while a run is in
            // progress.
            return !_executionState.IsExecuting && _canExecuteAction();
        }

        public void Execute(object parameter)
        {
            // Execute returns without waiting for the run. If the delegate throws, ExecuteAsync
            // never reaches its reset line, so this lambda must clear the flag after reporting the
            // exception.
            ExecuteAsync().ExecuteSafeAsync(ex =>
            {
                _handleException(ex);
                _executionState.IsExecuting = false;
            });
        }

        private async Task ExecuteAsync()
        {
            // Set before the first await, so it happens synchronously inside Execute and
            // CanExecute is already false when Execute returns.
            _executionState.IsExecuting = true;
            await _executeAction();
            _executionState.IsExecuting = false;
        }
    }

    /// <summary>
    /// Represents an asynchronous implementation of a command pattern.
    /// </summary>
    public class AsyncCommand<T> : PropertyChangedBase, ICommand
    {
        private readonly ExecutionStateManager _executionState;
        private readonly Func<T, Task> _executeAction;
        private readonly Func<T, bool> _canExecuteAction;
        private readonly Action<Exception> _handleException;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defaults the predicate to accept any parameter.
        /// </summary>
        public AsyncCommand(Func<T, Task> executeAction,
                            Action<Exception> handleException)
            : this(executeAction, _ => true, handleException)
        { }

        public AsyncCommand(Func<T, Task> executeAction,
                            Func<T, bool> canExecuteAction,
                            Action<Exception> handleException)
        {
            _executionState = new ExecutionStateManager(
                () =>
                {
                    this.InvokeCanExecuteChanged();
                    this.RaisePropertyChanged(nameof(IsExecuting));
                });
            _executeAction = executeAction ?? throw new ArgumentNullException(nameof(executeAction));
            _canExecuteAction = canExecuteAction ?? throw new ArgumentNullException(nameof(canExecuteAction));
            _handleException = handleException ?? throw new ArgumentNullException(nameof(handleException));
        }

        public bool IsExecuting => _executionState.IsExecuting;

        public void InvokeCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return !_executionState.IsExecuting && _canExecuteAction(CastToGenericType(parameter));
        }

        public void Execute(object parameter)
        {
            // The parameter is converted once here and passed unchanged to the delegate.
            ExecuteAsync(CastToGenericType(parameter)).ExecuteSafeAsync(ex =>
            {
                _handleException(ex);
                _executionState.IsExecuting = false;
            });
        }

        private async Task ExecuteAsync(T parameter)
        {
            _executionState.IsExecuting = true;
            await _executeAction(parameter);
            _executionState.IsExecuting = false;
        }

        private static T CastToGenericType(object parameter)
        {
            // A null parameter becomes default(T): for T = int the boxed 0 unboxes to 0, and for a
            // reference type the result is null. A parameter of another type makes the cast throw
            // InvalidCastException.
            return (T) (parameter ?? default(T));
        }
    }
}
