/*
 * Base view-state model for a link sensor, wrapped around one ILinkSensorBridge. Name, selection
 * and custom-configuration flags are stored in the bridge, so every model over the same bridge
 * sees the same values. Mouse-over and highlight are kept only in this object. Opacity is computed
 * from selection and mouse-over, so changes to either raise an Opacity notification. The commands
 * for selection, highlight requests and disconnection are assigned from outside; entering
 * mouse-over asks for a highlight only if a highlight command is set and allows it.
 */
using System.Windows.Input;

using IxdaVik.BaseClasses;
using IxdaVik.Commands;

using Microsoft.Extensions.Logging;

using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Utility.Converters;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace TrignoControlUtility_API.Model.TrignoLink.Abstract
{
    internal abstract class BaseLinkSensorModel : PropertyChangedBase, ILinkSensorModel
    {
        /// <summary>
        /// One converter shared by every instance.
        /// </summary>
        private static readonly SensorStateToOpacityConverter _opacityConverter = new SensorStateToOpacityConverter();
        private bool _isHighlighted;
        private bool _isMouseOver;

        protected BaseLinkSensorModel(
            TransmissionType transmissionType,
            ILinkSensorBridge bridgeModel)
        {
            BridgeModel = bridgeModel;
            // Copied from the bridge once here, so the model's id stays fixed even if the bridge's
            // id were to change.
            SensorId = BridgeModel.SensorId;
            TransmissionTypeName = new TransmissionTypeHelper().ToString(transmissionType);
            // The default UI label is the transmission type name; a subclass can override
            // UiIdentifier with its own text.
            UiIdentifier = TransmissionTypeName;

            ResetNameCommand = new DelegateCommand(OnResetName);
        }

        public ILinkSensorBridge BridgeModel { get; }
        public ulong SensorId { get; }
        public string TransmissionTypeName { get; }
        public virtual string UiIdentifier { get; }

        public string SensorName
        {
            get => BridgeModel.SensorName;
            set
            {
                // The check skips the write and the notification when the name is unchanged.
                if (BridgeModel.SensorName != value)
                {
                    BridgeModel.SensorName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public abstract string SensorTypeName { get; }
        public abstract string ImagePath { get; }
        public double Opacity => _opacityConverter.GetOpacity(IsSelected, IsMouseOver);

        public bool IsMouseOver
        {
            get => _isMouseOver;
            set
            {
                // The inner block runs only when the value has really changed. Opacity is named
                // because its value is computed from this flag.
                if (SetProperty(ref _isMouseOver, value, nameof(Opacity)))
                {
                    // A highlight is requested only on entering mouse-over, never on leaving.
                    if (_isMouseOver)
                    {
                        // The null-conditional lets an unset command be skipped silently, and
                        // CanExecute is checked before Execute.
                        if (RequestHighlightCommand?.CanExecute(this) == true)
                        {
                            RequestHighlightCommand?.Execute(this);
                        }
                    }
                }
            }
        }
        public bool IsSelected
        {
            get => BridgeModel.IsSelected;
            set
            {
                if (BridgeModel.IsSelected != value)
                {
                    BridgeModel.IsSelected = value;
                    RaisePropertyChanged();
                    // ImagePath is implemented by subclasses and Opacity is computed from
                    // IsSelected, so both are announced to refresh bindings.
                    RaisePropertyChanged(nameof(ImagePath));
                    RaisePropertyChanged(nameof(Opacity));
                }
            }
        }

        public bool UseCustomConfiguration
        {
            get => BridgeModel.UseCustomConfiguration;
            set => BridgeModel.UseCustomConfiguration = value;
        }

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set => SetProperty(ref _isHighlighted, value);
        }

        public abstract int Bandwidth { get; }
        /// <summary>
        /// Get-only with an initializer, so it stays -1 for every instance.
        /// </summary>
        public int SensorNumber { get; } = -1;

        public ICommand ResetNameCommand { get; }
        public ICommand ChangeSelectionStateCommand { get; set; }
        public ICommand RequestHighlightCommand { get; set; }
        public DelegateCommand<ILinkSensorBridge> DisconnectCommand { get; set; }

        private void OnResetName(object obj)
        {
            // Goes through the SensorName setter, so a notification fires only if the default
            // differs from the current name.
            SensorName = BridgeModel.DefaultName;
        }

        public abstract void UpdateSensorInfo();

        public override string ToString()
        {
            // For a VO2SensorModel with id 42 this gives "VO2SensorModel[42]".
            return $"{GetType().Name}[{SensorId}]";
        }
    }
}
