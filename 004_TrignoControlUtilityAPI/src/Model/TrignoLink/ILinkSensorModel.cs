/*
 * Contract that link sensor views bind to. It covers the bridge, identity and label text, display
 * state for selection, highlight and mouse-over, and the commands for resetting the name, changing
 * selection, requesting a highlight and disconnecting. Every member except the bridge and the
 * commands carries change notifications through INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Input;

using IxdaVik.Commands;

using TrignoControlUtility_API.Bridge.TrignoLink;

namespace TrignoControlUtility_API.Model.TrignoLink
{
    internal interface ILinkSensorModel : INotifyPropertyChanged
    {
        ILinkSensorBridge BridgeModel { get; }
        ulong SensorId { get; }
        string TransmissionTypeName { get; }
        string UiIdentifier { get; }
        string SensorName { get; set; }

        string SensorTypeName { get; }
        string ImagePath { get; }
        double Opacity { get; }

        bool IsMouseOver { get; set; }
        bool IsSelected { get; set; }
        bool IsHighlighted { get; set; }

        int Bandwidth { get; }
        int SensorNumber { get; }

        ICommand ResetNameCommand { get; }
        ICommand ChangeSelectionStateCommand { get; set; }
        ICommand RequestHighlightCommand { get; set; }

        DelegateCommand<ILinkSensorBridge> DisconnectCommand { get; set; }

        void UpdateSensorInfo();
    }
}
