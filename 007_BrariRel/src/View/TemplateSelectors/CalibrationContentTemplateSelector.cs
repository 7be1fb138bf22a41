/*
 * Picks the data template for a calibration content item by its view-model type. The types are
 * tested in a fixed order and the first match wins. Each result comes from one of the six settable
 * template properties.
 */
using System.Windows;
using System.Windows.Controls;
using BrariRel.ViewModel.CalibrationSelection;
using BrariRel.ViewModel.Calibrations.Abstract;
using BrariRel.ViewModel.Calibrations;
using BrariRel.ViewModel.Streaming;
using BrariRel.ViewModel.StreamSettings.Abstract;

namespace BrariRel.View.TemplateSelectors
{
    class CalibrationContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// A template property left unset makes its view-model type select null as well.
        /// </summary>
        public DataTemplate SelectSensorListTemplate { get; set; }
        public DataTemplate SelectCalibrationListTemplate { get; set; }
        public DataTemplate PerformCalibrationTemplate { get; set; }
        public DataTemplate CreateNewCalibrationTemplate { get; set; }
        public DataTemplate StreamingTemplate { get; set; }
        public DataTemplate StreamSettingsTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Order counts here: an item that passes more than one of these type tests gets the
            // template of the earliest one.
            if (item is MultiSensorCalibrationSelectionViewModel)
            {
                return SelectSensorListTemplate;
            }
            else if(item is SingleSensorCalibrationSelectionViewModel)
            {
                return SelectCalibrationListTemplate;
            }
            else if (item is BaseCalibrationViewModel)
            {
                return PerformCalibrationTemplate;
            }
            else if (item is CreateNewCalibrationViewModel)
            {
                return CreateNewCalibrationTemplate;
            }
            else if (item is StreamViewModel)
            {
                return StreamingTemplate;
            }
            else if (item is IStreamSettingsViewModel)
            {
                return StreamSettingsTemplate;
            }
            // Items of any other type, and a null item, get no template from this selector.
            return null;
        }
    }
}
