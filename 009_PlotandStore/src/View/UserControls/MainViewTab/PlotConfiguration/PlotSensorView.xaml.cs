/*
 * Declares a plot sensor control that only loads its markup, plus a multi-value converter that
 * builds a label from a sensor name and a plot type. The converter joins the name, a space and a
 * localized plot-type word taken from the resources. It works one way only, so a binding that
 * writes back through it throws.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using PlotSensorViewModel = Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration.PlotSensorViewModel;

namespace Plot_and_Store.View.UserControls.MainViewTab.PlotConfiguration
{
    public partial class PlotSensorView : UserControl
    {
        public PlotSensorView()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// A converter that takes in a sensor name and a plot type and converts them to a display string.
    /// </summary>
    internal class PlotTypeToStringConverter : IMultiValueConverter
    {
        public object? Convert(object?[]? values, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Needs at least two values, the name first and the plot type second; if either has
            // another type, such as an unset binding value, the label is null.
            if (values![0] is not string sensorName
                || values[1] is not Plotter.Enums.PlotType plotType)
                return null;

            var result = sensorName + " ";

            switch (plotType)
            {
                case Plotter.Enums.PlotType.Trace:
                    return result + Properties.Resources.LiveTrace;

                case Plotter.Enums.PlotType.Colormap:
                    return result + Properties.Resources.Colormap;

                case Plotter.Enums.PlotType.BarChart:
                    return result + Properties.Resources.BarChart;

                case Plotter.Enums.PlotType.NumberDisplay:
                    return result + Properties.Resources.NumberDisplay;

                case Plotter.Enums.PlotType.HorizontalBarChart:
                    return result + Properties.Resources.HorizontalBarChart;

                // An unlisted plot type yields an empty string rather than null, so the sensor
                // name is dropped as well.
                default:
                    return "";
            }
        }

        public object?[]? ConvertBack(object? value, Type?[]? targetTypes, object? parameter, CultureInfo? culture)
        {
            throw new NotSupportedException();
        }
    }
}
