/*
 * Describes a device settings view model: a title, an observable list of fields, a data source
 * error flag and a load step.
 */
using System.Collections.ObjectModel;
using Plot_and_Store.ViewModel.Settings.Fields;

namespace Plot_and_Store.ViewModel.Settings.TrignoSystems
{
    public interface ITrignoDeviceViewModel
    {
        string Title { get; }

        ObservableCollection<IFieldViewModel> Fields { get; }

        bool DataSourceErrorsPresent { get; }
        
        void Load();
    }
}
