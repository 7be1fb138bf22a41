/*
 * Holds the search text and raises SearchChanged when a search is applied or cleared. Changing
 * SearchText alone raises only a property change, so filtering runs only through the two commands.
 */
using System;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;

namespace Plotter.ViewModel.Controls
{
    public class SearchBarViewModel : PropertyChangedBase
    {
        public EventHandler<EventArgs>? SearchChanged;

        private string _searchText = string.Empty;
        public string SearchText
        {
            get { return _searchText; }
            set { _searchText = value; RaisePropertyChanged(); }
        }


        public SearchBarViewModel()
        {
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ApplySearchCommand = new DelegateCommand(OnApplySearch);
        }

        public ICommand ClearSearchCommand { get; }
        public ICommand ApplySearchCommand { get; }

        /// <summary>
        /// Empties the text before raising the event, so handlers filter with an empty search.
        /// </summary>
        private void OnClearSearch(object? arg)
        {
            SearchText = string.Empty;
            SearchChanged?.Invoke(this, new EventArgs());
        }

        private void OnApplySearch(object? arg)
        {
            SearchChanged?.Invoke(this, new EventArgs());
        }
    }
}
