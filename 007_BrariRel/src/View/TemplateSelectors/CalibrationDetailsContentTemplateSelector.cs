/*
 * Picks the WPF data template for calibration details from the runtime type of the bound view
 * model. It returns one of three templates whose properties are set from outside the class. A null
 * item is traced and gets no template. Any other type throws, so a new calibration view model type
 * needs its own case and template property here.
 */
using BrariRel.ViewModel.Calibrations.Implementations;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace BrariRel.View.TemplateSelectors
{
    internal class CalibrationDetailsContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CollectedTemplate { get; set; }

        public DataTemplate ManuallyEnteredTemplate { get; set; }

        public DataTemplate MVCTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template;
            switch (item)
            {
                case CollectedCalibrationViewModel _:
                    template = CollectedTemplate;
                    break;
                case ManuallyEnteredCalibrationViewModel _:
                    template = ManuallyEnteredTemplate;
                    break;
                case MVCCalibrationViewModel _:
                    template = MVCTemplate;
                    break;
                // Type patterns never match null, so null reaches this case wherever it sits in
                // the switch.
                case null:
                    template = HandleNullItem();
                    break;
                // Reached only by non-null items that are none of the three calibration view model
                // types.
                default:
                    throw new NotImplementedException($"Could not find template for item: {item}");
            }

            return template;
        }

        private static DataTemplate HandleNullItem()
        {
            Trace.WriteLine("ChannelContentTemplateSelector: Attempted to select template for null item");
            return null;
        }
    }
}
