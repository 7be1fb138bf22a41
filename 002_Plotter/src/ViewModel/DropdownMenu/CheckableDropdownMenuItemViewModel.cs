using System;

namespace Plotter.ViewModel.DropdownMenu
{
    /// <summary>
    /// Represents an item in a dropdown with a boolean IsChecked value.
    /// </summary>
    internal class CheckableDropdownMenuItemViewModel : DropdownMenuItemViewModelBase
    {
        /// <summary>
        /// The method to get the state of IsChecked.
        /// </summary>
        private readonly Func<bool> _getState;

        /// <summary>
        /// The method to set the state of IsChecked.
        /// </summary>
        private readonly Action<bool> _setState;


        /// <summary>
        /// Initializes a new instance of the <see cref="CheckableDropdownMenuItemViewModel"/> class.
        /// </summary>
        /// <param name="header">The text displayed in the dropdown item.</param>
        /// <param name="getState">The method to get the state of IsChecked.</param>
        /// <param name="setState">The method to set the state of IsChecked.</param>
        public CheckableDropdownMenuItemViewModel(string header, Func<bool> getState, Action<bool> setState) : this(header, null, getState, setState)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckableDropdownMenuItemViewModel"/> class.
        /// </summary>
        /// <param name="header">The text displayed in the dropdown item.</param>
        /// <param name="toolTip">The tooltip displayed on hovering over the dropdown.</param>
        /// <param name="getState">The method to get the state of IsChecked.</param>
        /// <param name="setState">The method to set the state of IsChecked.</param>
        public CheckableDropdownMenuItemViewModel(string header, string toolTip, Func<bool> getState, Action<bool> setState) : base(header, toolTip)
        {
            _getState = getState;
            _setState = setState;
        }

        /// <summary>
        /// Indicates whether the item is checked.
        /// </summary>
        public bool IsChecked
        {
            // IsChecked stores no state of its own; every read calls the supplied getter, so the
            // source of truth lives with the caller.
            get => _getState();
            set
            {
                _setState(value);
                // The getter is read again after the setter runs, so the bound control shows
                // whatever state the setter actually kept, even if it differs from the requested
                // value.
                RefreshData();
            }
        }

        /// <summary>
        /// Triggers a refresh of the data binding to <see cref="IsChecked"/>.
        /// </summary>
        public void RefreshData()
        {
            OnPropertyChanged(nameof(IsChecked));
        }

        /// <inheritdoc cref="DropdownMenuItemViewModelBase.ClearReferences"/>
        public override void ClearReferences()
        {
        }
    }
}
