/*
 * Holds free-text notes for an analytics view, starting as an empty string rather than null and
 * notifying on each edit.
 */
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Analytics
{
    public class AnalyticsNotesViewModel : PropertyChangedBase
    {
        public AnalyticsNotesViewModel()
        {          
            _notes = "";
        }

        private string _notes;
        public string Notes
        {
            get => _notes;
            set => SetProperty( ref _notes, value );
        }
    }
}
