/*
 * Builds the fixed symmetry report, a 3-column, 5-row grid comparing two input channels. Two
 * single-channel metric sources and one asymmetry source derived from them feed the displays. Row
 * 0 holds three headline numbers, rows 1 and 2 a shared line plot, row 3 three bar charts and row
 * 4 three tables, the last two rows each using integral, max and time-to-peak per-rep
 * calculations. The channels, display array and a default input configuration are then handed to
 * the layout view model.
 */
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.ViewModel.Analytics.Display;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Plot_and_Store.ViewModel.Analytics.Reports;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators
{
    class SymmetryTemplateGenerator
    {
        /// <summary>
        /// A static version number for the generator; this method does not read it.
        /// </summary>
        public static int Version { get; } = 1;

        public static ReportLayoutGridViewModel GenerateReportLayout(AnalyticsPlotService plotService)
        {
            // Only the first two palette entries are used, one per channel, so the channel colors
            // follow the current theme while the asymmetry source stays gray.
            var COLORS = ITemplateGenerator.GetColors();

            // The same two channel instances are wrapped by the first two sources and passed to
            // the layout at the end, so sources and layout share them.
            ReportInputChannelModel[] channels = new ReportInputChannelModel[]
            {
                    new ReportInputChannelModel(),
                    new ReportInputChannelModel(),
            };

            // Displays are stored in a flat array indexed with GetIndex(row, column, numColumns).
            // With 3 columns, cell (4, 2) lands at index 14, the last of the 15 slots. Cells
            // covered by a span, or not assigned, stay null.
            int numColumns = 3;
            int numRows = 5;
            // Of the 15 slots, 10 are filled: 3 headlines, 1 plot, 3 bar charts and 3 tables.
            IReportDisplay[] displays = new IReportDisplay[numColumns * numRows];

            // Order matters: indexes 0 and 1 are the per-channel sources that Take(2) selects for
            // the plot and tables, and index 2 is the asymmetry source, which must be built after
            // the two it compares.
            IMetricSource[] sources = new IMetricSource[3];
            sources[0] = new SingleChannelMetricSource(COLORS[0], channels[0]);
            sources[1] = new SingleChannelMetricSource(COLORS[1], channels[1]);
            sources[2] = new ComparisonMetricSource(System.Windows.Media.Colors.Gray, sources[0], sources[1], ComparisonType.Asymmetry);

            // Index 0. The asymmetry headline hides channel name and N value and takes its title
            // from resources; it uses the same within-rep max, averaged across reps, as the two
            // channel headlines beside it.
            displays[ReportLayoutGridViewModel.GetIndex(0, 0, numColumns)] = new BigNumberDisplay()
            {
                MetricSourceBinding = new MetricSourceBinding(sources[2]),
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.Max,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
                IncludeChannelName = false,
                IncludeNValue = false,
                MetricTooltip = Properties.Resources.Channel1Channel2MaxOfChannel1Channel2100,
                Title = { NameOverride = Properties.Resources.Asymmetry },
            };
            // Index 1: the first channel's headline, shown with its name, N value and palette
            // color.
            displays[ReportLayoutGridViewModel.GetIndex(0, 1, numColumns)] = new BigNumberDisplay()
            {
                MetricSourceBinding = new MetricSourceBinding(sources[0]),
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.Max,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
                IncludeChannelName = true,
                IncludeNValue = true,
                UseChannelColor = true,
                MetricTooltip = Properties.Resources.TheAverageOfTheMaxValueOfEachRep
            };
            // Index 2: the second channel's headline, identical to index 1 except for its source.
            displays[ReportLayoutGridViewModel.GetIndex(0, 2, numColumns)] = new BigNumberDisplay()
            {
                MetricSourceBinding = new MetricSourceBinding(sources[1]),
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.Max,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
                IncludeChannelName = true,
                IncludeNValue = true,
                UseChannelColor = true,
                MetricTooltip = Properties.Resources.TheAverageOfTheMaxValueOfEachRep
            };

            // This plot spans 2 rows and 3 columns, filling columns 0 to 2 of rows 1 and 2, so
            // those cells get no display of their own. Take(2) keeps the asymmetry source out of
            // the plot.
            displays[ReportLayoutGridViewModel.GetIndex(1, 0, numColumns)] = new LinePlotDisplay(plotService)
            {
                RowSpan = 2,
                ColumnSpan = 3,
                MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(sources.Take(2).Select(s => new MetricSourceBinding(s))),
                PlotTitle = { NameOverride = Properties.Resources.AverageActivation },
                CalculationType = CalculationType.Average

            };
            // Every bar chart compares the two channel sources and differs only in the per-rep
            // calculation: integral, max, and time to peak. The charts fill row 3.
            displays[ReportLayoutGridViewModel.GetIndex(3, 0, numColumns)] = new ComparisonBarChartDisplay(plotService, new MetricSourceBinding(sources[0]), new MetricSourceBinding(sources[1]))
            {
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.Integral,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
                PlotTitle = { NameOverride = Properties.Resources.TotalActivation },
            };
            // Each chart gets its own new bindings around the shared sources rather than reusing
            // one binding object across displays.
            displays[ReportLayoutGridViewModel.GetIndex(3, 1, numColumns)] = new ComparisonBarChartDisplay(plotService, new MetricSourceBinding(sources[0]), new MetricSourceBinding(sources[1]))
            {
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.Max,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
                PlotTitle = { NameOverride = Properties.Resources.AverageMaxActivation },

            };
            displays[ReportLayoutGridViewModel.GetIndex(3, 2, numColumns)] = new ComparisonBarChartDisplay(plotService, new MetricSourceBinding(sources[0]), new MetricSourceBinding(sources[1]))
            {
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.TimeToPeak,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
                PlotTitle = { NameOverride = Properties.Resources.TimeToPeak },

            };


            // Row 4 tables list the two channel sources by name beside one calculated column each,
            // matching the bar chart above in the same column: integral at index 12, max at 13 and
            // time to peak at 14.
            var activationColumn = new CalculatedTableColumnModel()
            {
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.Integral,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
                ShowUnit = false
            };
            activationColumn.LabelSetting.Tooltip = Properties.Resources.AverageOfTheTotalActivationPerRep;
            // The label override ends in a newline, as does the time-to-peak label below; ShowUnit
            // is turned off only for this column.
            activationColumn.LabelSetting.NameOverride = $"{Properties.Resources.TotalActivation}\n";
            displays[ReportLayoutGridViewModel.GetIndex(4, 0, numColumns)] = new TableDisplay()
            {
                Columns = new ObservableCollection<ITableColumnModel>()
                    {
                        new NameTableColumnModel(),
                        activationColumn
                    },
                MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(sources.Take(2).Select(s => new MetricSourceBinding(s))),
            };

            // This column sets a tooltip but no name override, unlike the other two calculated
            // columns.
            var maxActivationColumn = new CalculatedTableColumnModel()
            {
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.Max,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
            };
            maxActivationColumn.LabelSetting.Tooltip = Properties.Resources.TheAverageOfTheMaxValueOfEachRep;
            displays[ReportLayoutGridViewModel.GetIndex(4, 1, numColumns)] = new TableDisplay()
            {
                Columns = new ObservableCollection<ITableColumnModel>()
                    {
                        new NameTableColumnModel(),
                        maxActivationColumn
                    },
                MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(sources.Take(2).Select(s => new MetricSourceBinding(s))),
            };


            var timeToPeakColumn = new CalculatedTableColumnModel()
            {
                MetricSetting = new SingleValueMetricSetting()
                {
                    CalculationTypeWithinCycle = CalculationType.TimeToPeak,
                    CalculationTypeBetweenCycles = CalculationType.Average,
                },
            };
            timeToPeakColumn.LabelSetting.NameOverride = $"{Properties.Resources.TimeToPeak}\n";
            timeToPeakColumn.LabelSetting.Tooltip = Properties.Resources.TheAverageTimeForAChannelToReachThePeakValueFromOnset;
            displays[ReportLayoutGridViewModel.GetIndex(4, 2, numColumns)] = new TableDisplay()
            {
                Columns = new ObservableCollection<ITableColumnModel>()
                    {
                        new NameTableColumnModel(),
                        timeToPeakColumn
                    },
                MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(sources.Take(2).Select(s => new MetricSourceBinding(s))),
            };

            // Left at its defaults; the template sets no input options of its own.
            ReportInputConfiguration inputConfig = new ReportInputConfiguration();

            // The title comes from resources; numColumns and numRows must match the values used
            // with GetIndex above, or the flat indexes would map to different cells.
            return new ReportLayoutGridViewModel(Properties.Resources.SymmetryAnalysis, numColumns, numRows, channels, displays, inputConfig);
        }
    }
}
