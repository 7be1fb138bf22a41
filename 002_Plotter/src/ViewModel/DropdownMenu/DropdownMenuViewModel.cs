using System.Collections.ObjectModel;

namespace Plotter.ViewModel.DropdownMenu
{
    /// <summary>
    /// Represents the model for the ListButton dropdown.
    /// </summary>
    public class DropdownMenuViewModel
    {
        /// <summary>
        /// Creates an instance of <see cref="DropdownMenuViewModel"/>.
        /// </summary>
        /// <param name="header">The text for the menu button.</param>
        /// <param name="items">The list of menu items.</param>
        public DropdownMenuViewModel(string header, ObservableCollection<DropdownMenuItemViewModelBase> items)
        {
            Header = header;
            // The collection is stored as passed, not copied, so later changes the caller makes to
            // it appear in the menu.
            Items = items;
        }

        /// <summary>
        /// Retrieves the text for the menu button.
        /// </summary>
        public string Header { get; }

        /// <summary>
        /// Retrieves the list of items for the dropdown menu.
        /// </summary>
        public ObservableCollection<DropdownMenuItemViewModelBase> Items { get; }

        /// <summary>
        /// Clears all references held by the current instance (items, commands, collections etc).
        /// </summary>
        public void ClearReferences()
        {
            // This clears each item's references but leaves the items in the collection.
            foreach (var item in Items)
            {
                item.ClearReferences();
            }
        }
    }
}
