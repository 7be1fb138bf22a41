using System.Windows.Input;

namespace Plotter.ViewModel.DropdownMenu
{
    /// <summary>
    /// Represents an item in a dropdown with an <see cref="ICommand"/>.
    /// </summary>
    internal class DropdownMenuItemViewModel : DropdownMenuItemViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DropdownMenuItemViewModel"/> class.
        /// </summary>
        /// <param name="header">The text displayed in the dropdown item.</param>
        /// <param name="command">The command executed when an item is selected from the dropdown.</param>
        public DropdownMenuItemViewModel(string header, ICommand command) : this(header, null, command)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropdownMenuItemViewModel"/> class.
        /// </summary>
        /// <param name="header">The text displayed in the dropdown item.</param>
        /// <param name="toolTip">The tooltip displayed on hovering over the dropdown.</param>
        /// <param name="command">The command executed when an item is selected from the dropdown.</param>
        public DropdownMenuItemViewModel(string header, string toolTip, ICommand command) : base(header, toolTip)
        {
            // The command may be null; ClearReferences also sets it to null later.
            Command = command;
        }

        /// <summary>
        /// Gets the command to execute when the item is selected.
        /// </summary>
        public ICommand Command { get; private set; }

        /// <inheritdoc cref="DropdownMenuItemViewModelBase.ClearReferences"/>
        public override void ClearReferences()
        {
            // Dropping the command releases whatever the command captures, so the item no longer
            // keeps that target alive after the menu is torn down.
            Command = null;
        }
    }
}
