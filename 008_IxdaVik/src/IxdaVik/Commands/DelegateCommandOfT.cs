/*
 * Generic command built from an execute action and a predicate. The third constructor reuses a
 * base command's action, requires both predicates to pass, and relays the base command's
 * CanExecuteChanged to its own listeners.
 */
using System.Windows.Input;

namespace IxdaVik.Commands;

public class DelegateCommand<T> : ICommand
{
    private readonly Action<T> _executeAction;
    private readonly Func<T, bool> _canExecuteAction;
    public event EventHandler? CanExecuteChanged;

    public DelegateCommand(Action<T> executeAction) : this(executeAction, _ => true)
    {
    }

    public DelegateCommand(Action<T> executeAction, Func<T, bool> canExecuteAction)
    {
        _executeAction = executeAction;
        _canExecuteAction = canExecuteAction;
    }

    public DelegateCommand(DelegateCommand<T> baseCommand, Func<T, bool> canExecuteAction)
    {
        _executeAction = baseCommand._executeAction;
        _canExecuteAction = (arg) => { return baseCommand.CanExecute(arg) && canExecuteAction(arg); };
        CanExecuteChangedEventManager.AddHandler(baseCommand, (s, e) => { InvokeCanExecuteChanged(); });
    }

    /// <summary>
    /// A null parameter becomes default(T) before the cast, for example 0 for int; a parameter of
    /// another type throws.
    /// </summary>
    public void Execute(object? parameter) => _executeAction((T)(parameter ?? default(T))!);
    public bool CanExecute(object? parameter) => _canExecuteAction?.Invoke((T)(parameter ?? default(T))!) ?? true;

    /// <summary>
    /// CanExecuteChanged is raised only through this method.
    /// </summary>
    public void InvokeCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
