/*
 * Base class for view models: SetProperty stores a new value and raises PropertyChanged only when
 * the value differs, and OnPropertyChanged raises it directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Plotter.ViewModel.Utility
{
	public abstract class PropertyChangedBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected bool SetProperty<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
		{
			// Equal values change nothing and raise no event; the false return lets callers skip
			// follow-up work.
			if (EqualityComparer<T>.Default.Equals(field, newValue)) return false;
			
			field = newValue;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			return true;
		}

		/// <summary>
		/// A null name signals that all properties changed.
		/// </summary>
		protected void OnPropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
