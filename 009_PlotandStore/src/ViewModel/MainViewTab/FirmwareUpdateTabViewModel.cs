/*
 * Presents a firmware-related data source error as display text and offers a command that opens a
 * settings overlay. The error value and overlay content are fixed at construction, and ErrorType
 * converts the stored error to text through the nested converter each time it is read.
 */
namespace Plot_and_Store.ViewModel.MainViewTab
{
    using Plot_and_Store.Properties;
    using Plot_and_Store.ViewModel.MainViewTab.Abstract;
    using SolmeLix.Utils;
    using IxdaVik.Commands;
    using IxdaVik.Enums;
    using IxdaVik.MVVM.Overlay;
    using System.Collections.Generic;
    using System.Windows.Input;

    internal class FirmwareUpdateTabViewModel : CollectionTabViewModelBase
    {
        private readonly OverlayViewModel _overlayViewModel;
        private readonly DataSourceError _errorType;
        private readonly IOverlayContent _settingsOverylayContent;

        private DataSourceErrorConvert _converter = new DataSourceErrorConvert();

        public string ErrorType => _converter.ToString(_errorType);

        public ICommand OpenFirmwareSettingsCommand { get; }

        public FirmwareUpdateTabViewModel(OverlayViewModel overlayViewModel, DataSourceError errorType, IOverlayContent settingsOverlayContent)
        {
            _overlayViewModel = overlayViewModel;
            OpenFirmwareSettingsCommand = new DelegateCommand(OnOpenFirmwareSettingsCommand);
            _errorType = errorType;
            _settingsOverylayContent = settingsOverlayContent;
        }

        /// <summary>
        /// Shows the overlay content supplied at construction; the command parameter is ignored.
        /// </summary>
        public void OnOpenFirmwareSettingsCommand(object obj)
        {
            _overlayViewModel.Show(_settingsOverylayContent);
        }

        public class DataSourceErrorConvert : EnumHelper<DataSourceError>
        {
            /// <summary>
            /// Maps four firmware error values to localized resource strings, which ErrorType uses
            /// for display.
            /// </summary>
            protected override Dictionary<DataSourceError, string> Conversions { get; } = new()
        {
            { DataSourceError.InvalidFirmware, Resources.InvalidFirmware },
            { DataSourceError.IncompatibleFirmware, Resources.IncompatibleFirmware },
            { DataSourceError.OutOfDateFirmware, Resources.OutOfDateFirmware },
            { DataSourceError.NewFirmwareAvailable, Resources.NewFirmwareAvailable },
        };
        }
    }
}
