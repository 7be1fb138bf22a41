/*
 * Holds the filter options of a metrics table column, each one a name with a checkbox that starts
 * checked. AddOption inserts names in sorted order and skips duplicates, and RemoveOption deletes
 * a matching name if one is present. SelectedFilterNames yields the names that are still checked.
 * The SelectedFiltersChanged command re-raises itself as FilterSelectionChangedEvent, so listeners
 * can read SelectedFilterNames again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;

namespace Plotter.ViewModel.Metrics
{
    public class FilterMetricsTableColumnViewModel : PropertyChangedBase
    {
        private readonly DelegateCommand _selectedFilterChangedCommand;

        /// <summary>
        /// Kept in ascending order by the default string comparer, which is the order that
        /// AddOption's binary search relies on.
        /// </summary>
        public ObservableCollection<FilterOption> FilterOptions { get; } = new ObservableCollection<FilterOption>();
        /// <summary>
        /// This is a public delegate field, not an event, so any caller can replace or invoke it.
        /// </summary>
        public System.EventHandler<EventArgs> FilterSelectionChangedEvent;
        public System.Windows.Input.ICommand SelectedFiltersChanged => _selectedFilterChangedCommand;


        /// <summary>
        /// Evaluated lazily, so each enumeration reflects the current IsSelected flags.
        /// </summary>
        public IEnumerable<string> SelectedFilterNames => FilterOptions.Where(option => option.IsSelected).Select(option => option.Name);

        public FilterMetricsTableColumnViewModel()
        {
            _selectedFilterChangedCommand = new DelegateCommand(OnSelectedFiltersChanged);
        }

        #region inserting in the correct place of sorted filter options
        /// <summary>
        /// adds option name to the filter options
        /// keeps the options sorted
        /// </summary>
        /// <param name="optionName"></param>
        public void AddOption(string optionName)
        {
            // The match uses exact, case-sensitive Equals, so adding a name that already exists
            // does nothing.
            if (!FilterOptions.Any(option => option.Name.Equals(optionName)))
            {
                var optionNames = FilterOptions.Select(option => option.Name).ToList();
                // The names are copied into a List because ObservableCollection has no
                // BinarySearch. A miss returns the complement of the insertion point: with [A, C],
                // searching B gives ~1, and ~(~1) = 1 puts B between A and C.
                int index = optionNames.BinarySearch(optionName);
                if (index < 0)
                {
                    FilterOptions.Insert(~index, new FilterOption(optionName));
                }
                else
                {
                    // A non-negative index means the comparer ranks the name equal to an existing
                    // one that Equals did not match, and the new option is placed at that index.
                    FilterOptions.Insert(index, new FilterOption(optionName));
                }
            }
        }

        public void RemoveOption(string optionName)
        {
            // AddOption never stores a duplicate name, so at most one option can match here.
            FilterOption foundOption = FilterOptions.SingleOrDefault(option => option.Name.Equals(optionName));
            if (foundOption != null)
            {
                FilterOptions.Remove(foundOption);
            }
        }

        private void OnSelectedFiltersChanged(object obj)
        {
            // The event carries no details. Listeners query SelectedFilterNames for the new state.
            FilterSelectionChangedEvent?.Invoke(this, new EventArgs());
        }

        #endregion
    }
    public class FilterOption : PropertyChangedBase
    {
        /// <summary>
        /// New options start selected, so a newly added value passes the filter until it is
        /// unchecked.
        /// </summary>
        private bool _isSelected = true;

        public FilterOption(string name)
        {
            Name = name;
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string Name { get; set; } 
    }
}
