using Plotter.ViewModel.Utility;

namespace Plotter.ViewModel.DropdownMenu
{
    /// <summary>
    /// Represents an item in a dropdown menu.
    /// </summary>
    public abstract class DropdownMenuItemViewModelBase : PropertyChangedBase
    {
        /// <summary>
        /// Backing field for <see cref="StaysOpenOnClick"/>
        /// </summary>
        private bool _staysOpenOnClick;

        /// <summary>
        /// Initializes a new instance of the <see cref="DropdownMenuItemViewModelBase"/> class.
        /// </summary>
        /// <param name="header">The text displayed in the dropdown item.</param>
        /// <param name="toolTip">The tooltip displayed on hovering over the dropdown.</param>
        public DropdownMenuItemViewModelBase(string header, string toolTip)
        {
            Header = header;
            ToolTip = toolTip;
        }

        /// <summary>
        /// Retrieves the header text (<see cref="string"/>) of the dropdown item.
        /// </summary>
        public string Header { get; }

        /// <summary>
        /// Retrieves the tooltip text (<see cref="string"/>) of the dropdown item.
        /// </summary>
        public string ToolTip { get; }

        /// <summary>
        /// Retrieves or sets whether the dropdown remains open after a click on the dropdown item.
        /// </summary>
        public bool StaysOpenOnClick
        {
            get => _staysOpenOnClick;
            set
            {
                // SetProperty raises a change notification so the bound menu item picks up the new
                // StaysOpenOnClick value.
                SetProperty(ref _staysOpenOnClick, value, nameof(StaysOpenOnClick));
            }
        }

        /// <summary>
        /// Clears all references held by the current instance (Command, collections etc).
        /// </summary>
        public abstract void ClearReferences();
    }
}
