/*
 * An ICommand that forwards Execute and CanExecute to the delegates it was given.
 */
using System;
using System.Windows.Input;

namespace Plotter.ViewModel.Utility
{
	internal class DelegateCommand : ICommand
	{
		private readonly Action<object> _executeAction;
		private readonly Func<object, bool> _canExecuteAction;

		public DelegateCommand(Action<object> executeAction) 
			: this(executeAction, _ => true) { }

		public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecuteAction)
		{
			_executeAction = executeAction;
			_canExecuteAction = canExecuteAction;
		}

		public void Execute(object parameter)
		{
			_executeAction.Invoke(parameter);
		}

		public bool CanExecute(object parameter)
		{
			// A null predicate also counts as executable.
			return _canExecuteAction?.Invoke(parameter) ?? true;
		}

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Must be called by the owner whenever the predicate's answer may have changed; nothing
		/// raises CanExecuteChanged otherwise.
		/// </summary>
		public void InvokeCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
