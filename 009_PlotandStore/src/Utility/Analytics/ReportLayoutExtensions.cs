/*
 * Converts report page layouts between the file-reader models and the application's analytics
 * models, in both directions. When reading, ToLayoutGrid pairs each saved channel placeholder with
 * an input channel by position and builds each metric source once, resolving comparison sources
 * recursively. It then turns each saved display into a view display and places it in a flat cell
 * array of rows times columns. When writing, ToFileFormat collects every metric source the grid's
 * displays reference into one Id-keyed set and saves bindings by metric source Id only, so both
 * directions rely on those Ids linking bindings to sources. Colours are ARGB integers in the file
 * and WPF colours in the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.DataSeriesSource;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.ViewModel.Analytics.Display;
using Evrelix.FileReader.ReportLayout.Models;

namespace Plot_and_Store.Utility.Analytics
{
    public static class ReportLayoutExtensions
    {
        /// <summary>
        /// Maps calculation types in both directions: ToOther is used while reading and ToEnum
        /// while writing, so a saved value passes through the same mapping both ways.
        /// </summary>
        private static readonly FileUtilityCalculationTypeEnumConverter _converter = new FileUtilityCalculationTypeEnumConverter();

        /// <summary>
        /// Does the same for the comparison type of comparison metric sources, using ToOther on
        /// read and ToEnum on write.
        /// </summary>
        private static readonly FileUtilityComparisonTypeConverter _converterComparison = new FileUtilityComparisonTypeConverter();

		/// <summary>
		/// For a page opened without externally chosen channels, each placeholder becomes its own
		/// input channel. That channel's Id is the placeholder Id and its name override is the
		/// saved channel name.
		/// </summary>
		public static ReportLayoutGridViewModel ToLayoutGrid(this PageLayout page, AnalyticsPlotService plotService)
		{
			return page.ToLayoutGrid(page.Channels.Select(c => new ReportInputChannelModel { Id = c.PlaceholderId, NameOverride = c.Name }).ToList(), plotService);
		}

		/// <summary>
		/// reportChannels pairs with page.Channels by position: the i-th saved placeholder is bound
		/// to the i-th report channel.
		/// </summary>
		public static ReportLayoutGridViewModel ToLayoutGrid(this PageLayout page, IReadOnlyList<ReportInputChannelModel> reportChannels, AnalyticsPlotService plotService)
        {
            // Add throws on a duplicate placeholder Id. Indexing reportChannels throws if it has
            // fewer entries than the page has channels, while extra entries are left unmapped but
            // still passed to the grid.
            var channelIdMap = new Dictionary<Guid, ReportInputChannelModel>();
            for (int i = 0; i < page.Channels.Count(); i++) {
                channelIdMap.Add(page.Channels[i].PlaceholderId, reportChannels[i]);
            }

            // Metric sources are built before any display because display bindings look them up by
            // Id in this map.
            var metricSources = GetMetricSources(page.MetricSources, channelIdMap);
            // Cells without a display stay null. A display is stored only at the cell given by its
            // own row and column, with its span kept as a property, and a later display at the
            // same cell replaces an earlier one.
            var displays = new IReportDisplay[page.NumColumns * page.NumRows];
            foreach (var display in page.Displays) {
                var index = ReportLayoutGridViewModel.GetIndex(display.RowIndex, display.ColumnIndex, page.NumColumns);
                displays[index] = display.ToDiscover(plotService, metricSources);
            }

            return new ReportLayoutGridViewModel(page.Name, page.NumColumns, page.NumRows, reportChannels, displays, page.InputConfiguration.ToDiscover());
        }

        /// <summary>
        /// The runtime type of the saved data picks the view display class. Titles are copied after
        /// construction through LoadFile, so a missing saved title leaves the display's own
        /// default. A binding whose Id is not in metricSources throws KeyNotFoundException.
        /// </summary>
        private static IReportDisplay ToDiscover(this Display display, AnalyticsPlotService plotService, IReadOnlyDictionary<Guid, Plot_and_Store.Model.Analytics.Metric.IMetricSource> metricSources)
        {
            switch (display.Data)
            {
                case BandDeviationPlotDisplayData data:
                    var band = new BandDeviationPlotDisplay(plotService)
                    {
                        RowSpan = display.RowSpan,
                        ColumnSpan = display.ColumnSpan,
                        MetricSourceBinding = data.MetricSourceBinding.ToDiscover(metricSources),
                    };
                    LoadFile(band.PlotTitle, data.Title);
                    return band;
                case BarChartDisplayData data:
                    var bar = new BarChartDisplay(plotService) {
                        RowSpan = display.RowSpan,
                        ColumnSpan = display.ColumnSpan,
                        MetricSourceBindings = new(data.MetricSourceBindings.Select(b => b.ToDiscover(metricSources))),
                        DataSeriesSource = data.DataSeriesSource.ToDiscover(),
                        ShowXAxis = data.ShowXAxis,
                        ShowLegend = data.ShowLegend
                    };
                    LoadFile(bar.PlotTitle, data.Title);
                    return bar;
                case LinePlotDisplayData data:
                    var line = new LinePlotDisplay(plotService)
                    {
                        RowSpan = display.RowSpan,
                        ColumnSpan = display.ColumnSpan,
                        MetricSourceBindings = new(data.MetricSourceBindings.Select(b => b.ToDiscover(metricSources))),
                        CalculationType = _converter.ToOther(data.CalculationType)
                    };
                    LoadFile(line.PlotTitle, data.Title);
                    return line;
                case BigNumberDisplayData data:
                    var bigNum = new BigNumberDisplay()
                    {
                        RowSpan = display.RowSpan,
                        ColumnSpan = display.ColumnSpan,
                        IncludeChannelName = data.IncludeChannelName,
                        IncludeNValue = data.IncludeNValue,
                        MetricSourceBinding = data.MetricSourceBinding.ToDiscover(metricSources),
                        MetricSetting = data.MetricSetting.ToDiscover(),
                        UseChannelColor = data.UseChannelColor
                    };
                    // The big number display takes its title through Title rather than PlotTitle,
                    // matching what ToFileDisplayData reads back for this type.
                    LoadFile(bigNum.Title, data.Title);
                    return bigNum;
                case TableDisplayData data:
                    // Table displays carry no title, either here or when saved.
                    return new TableDisplay {
                        RowSpan = display.RowSpan,
                        ColumnSpan = display.ColumnSpan,
                        MetricSourceBindings = new(data.MetricSourceBindings.Select(b => b.ToDiscover(metricSources))),
                        Columns = new(data.Columns.Select(c => c.ToDiscover()))
                    };
                case DonutDisplayData data:
                    var donut = new DonutChartDisplay(plotService)
                    {
                        RowSpan = display.RowSpan,
                        ColumnSpan = display.ColumnSpan,
                        MetricSourceBindings = new(data.MetricSourceBindings.Select(b => b.ToDiscover(metricSources))),
                        MetricSetting = data.MetricSetting.ToDiscover(),
                    };
                    LoadFile(donut.PlotTitle, data.Title);
                    return donut;
				// Both bindings are constructor arguments here. Row and column spans are read
				// from the saved display.
				case ComparisonBarChartDisplayData data:
					var comparisonBar = new ComparisonBarChartDisplay(plotService, data.MetricSourceBinding1.ToDiscover(metricSources), data.MetricSourceBinding2.ToDiscover(metricSources)) {
						RowSpan = display.RowSpan,
						ColumnSpan = display.ColumnSpan,
						MetricSetting = data.SingleValueMetricSetting.ToDiscover()
					};
					LoadFile(comparisonBar.PlotTitle, data.Title);
					return comparisonBar;
				case TimelineBarChartDisplayData data:
					var timeline = new TimelineBarChartDisplay(plotService) {
						RowSpan = display.RowSpan,
						ColumnSpan = display.ColumnSpan,
						MetricSourceBindings = new(data.MetricSourceBindings.Select(b => b.ToDiscover(metricSources))),
						ShowLegend = data.ShowLegend
					};
					LoadFile(timeline.PlotTitle, data.Title);
					return timeline;
			}

            // Reached for any data type not matched above, including null Data, since type
            // patterns never match null.
            throw new InvalidOperationException($"Unknown display type: {display}");
        }

        /// <summary>
        /// The result maps each saved source Id to its built model source.
        /// </summary>
        private static IReadOnlyDictionary<Guid, Plot_and_Store.Model.Analytics.Metric.IMetricSource> GetMetricSources(IReadOnlyList<Evrelix.FileReader.ReportLayout.Models.IMetricSource> metricSources, Dictionary<Guid, ReportInputChannelModel> channelIdMap)
        {
            // ToDictionary throws on duplicate Ids. Comparison sources find their operands through
            // this lookup.
            var infos = metricSources.ToDictionary(source => source.Id);
            var metricSourceMap = new Dictionary<Guid, Plot_and_Store.Model.Analytics.Metric.IMetricSource>();
            // Every saved source is built, even if no display binds it. Sources already built as
            // an operand of a comparison come straight from the accumulator.
            foreach (var metricSource in metricSources) {
                GetMetricSource(metricSource, infos, channelIdMap, metricSourceMap);
            }

            return metricSourceMap.ToDictionary(ret => ret.Key, ret=> ret.Value);
        }

        /// <summary>
        /// Memoised and recursive: accumulate holds finished sources and null markers for sources
        /// still being built, which makes shared operands resolve to one instance.
        /// </summary>
        private static Plot_and_Store.Model.Analytics.Metric.IMetricSource GetMetricSource(Evrelix.FileReader.ReportLayout.Models.IMetricSource metricSource, Dictionary<Guid, Evrelix.FileReader.ReportLayout.Models.IMetricSource> metricSources, IReadOnlyDictionary<Guid, ReportInputChannelModel> channelIdMap, Dictionary<Guid, Plot_and_Store.Model.Analytics.Metric.IMetricSource> accumulate)
        {
            if (!accumulate.TryGetValue(metricSource.Id, out var value)) {
                // The null marker is stored before building so that a recursive path returning to
                // this Id can tell that it is still in progress.
                accumulate.Add(metricSource.Id, null);
                // Single-channel and aggregate sources resolve channels through channelIdMap and
                // throw if a placeholder is not on the page. Comparison sources look up both
                // operands in the saved source map by FirstPlaceholderChannelId and
                // SecondPlaceholderChannelId and recurse.
                value = metricSource switch {
                    Evrelix.FileReader.ReportLayout.Models.SingleChannelMetricSource source => new Plot_and_Store.Model.Analytics.Metric.SingleChannelMetricSource(source.Color.ToWpf(), channelIdMap[source.PlaceholderChannelId]),
                    Evrelix.FileReader.ReportLayout.Models.ComparisonMetricSource comparison => new Plot_and_Store.Model.Analytics.Metric.ComparisonMetricSource(comparison.Color.ToWpf(),
                                                                                    GetMetricSource(metricSources[comparison.FirstPlaceholderChannelId], metricSources, channelIdMap, accumulate),
                                                                                    GetMetricSource(metricSources[comparison.SecondPlaceholderChannelId], metricSources, channelIdMap, accumulate),
                                                                                     _converterComparison.ToOther(comparison.ComparisonType)),
                    Evrelix.FileReader.ReportLayout.Models.AggregateMetricSource source => new Plot_and_Store.Model.Analytics.Metric.AggregateMetricSource(source.Color.ToWpf(), source.Name, source.PlaceholderChannelIds.Select(id => channelIdMap[id])),
                    _ => throw new InvalidOperationException($"Unknown metric source type: {metricSource}"),
                };
                accumulate[metricSource.Id] = value;
            }

            // Only a source reached again through its own comparison chain is still null here. For
            // example, if A compares B and C and B compares A, building A marks A null, recursing
            // through B reaches A again, finds null and throws. If two comparisons both use C, the
            // second simply reuses the finished C.
            if (value == null) {
                throw new InvalidOperationException($"Circular reference detected for metric source: {metricSource.Id}");
            }
            return value;
        }

        /// <summary>
        /// Converts a saved table column to its model.
        /// </summary>
        private static ITableColumnModel ToDiscover(this ITableColumn fileColumn)
        {
            switch (fileColumn)
            {
                case NameTableColumn data:
                    var column = new NameTableColumnModel();
                    // A null saved label keeps whatever label the new column model starts with.
                    if(data.Label != null)
                        column.Label = data.Label;
                    return column;
                case CalculatedTableColumn data:
                    var calc = new CalculatedTableColumnModel()
                    {
                        MetricSetting = data.MetricSetting.ToDiscover()
                    };
                    // The label setting is loaded with the same rules as display titles.
                    LoadFile(calc.LabelSetting, data.Label);
                    return calc;
            }

            throw new InvalidOperationException($"Unknown column type: {fileColumn}");
        }

        /// <summary>
        /// A channel series carries a metric setting and a cycle series carries a calculation type.
        /// Any other type throws.
        /// </summary>
        private static Plot_and_Store.Model.Analytics.DataSeriesSource.IDataSeriesSource ToDiscover(this Evrelix.FileReader.ReportLayout.Models.IDataSeriesSource fileSource)
        {
            switch (fileSource)
            {
                case Evrelix.FileReader.ReportLayout.Models.ChannelDataSeriesSource dataIn:
                    return new Plot_and_Store.Model.Analytics.DataSeriesSource.ChannelDataSeriesSource()
                    {
                        MetricSetting = dataIn.MetricSetting.ToDiscover()
                    };
                case Evrelix.FileReader.ReportLayout.Models.CycleDataSeriesSource dataIn:
                    return new Plot_and_Store.Model.Analytics.DataSeriesSource.CycleDataSeriesSource()
                    {
                        CalculationType = _converter.ToOther(dataIn.CalculationType)
                    };
            }

            throw new InvalidOperationException($"Unknown Data Series Type: {fileSource}");
        }

        /// <summary>
        /// The binding refers to its source only by Id and throws if that Id is not among the
        /// page's metric sources. A missing colour override stays null.
        /// </summary>
        private static Plot_and_Store.Model.Analytics.Metric.MetricSourceBinding ToDiscover(this Evrelix.FileReader.ReportLayout.Models.MetricSourceBinding binding, IReadOnlyDictionary<Guid, Plot_and_Store.Model.Analytics.Metric.IMetricSource> metricSources)
        {
            return new Plot_and_Store.Model.Analytics.Metric.MetricSourceBinding(metricSources[binding.MetricSourceId]) {
                ColorOverride = binding.ColorOverride?.ToWpf()
            };
        }

        /// <summary>
        /// Both calculation types pass through the shared converter, and CyclePoint is copied
        /// unchanged.
        /// </summary>
        private static Plot_and_Store.Model.Analytics.Display.SingleValueMetricSetting ToDiscover(this Evrelix.FileReader.ReportLayout.Models.SingleValueMetricSetting binding)
        {
            return new Plot_and_Store.Model.Analytics.Display.SingleValueMetricSetting {
                CalculationTypeWithinCycle = _converter.ToOther(binding.CalculationTypeWithinCycle),
                CalculationTypeBetweenCycles = _converter.ToOther(binding.CalculationTypeBetweenCycles),
                CyclePoint = binding.CyclePoint
            };
        }

		/// <summary>
		/// A null saved title leaves the model untouched. Otherwise a null name override becomes an
		/// empty string, and the tooltip is copied even when null.
		/// </summary>
		private static void LoadFile(this DisplayNameModel binding, DisplayNameTitle loadFrom)
		{
			if (loadFrom is null) {
				return;
			}

			binding.NameOverride = loadFrom.NameOverride ?? "";
			binding.Tooltip = loadFrom.Tooltip;
		}

		private static ReportInputConfiguration ToDiscover(this InputConfiguration binding)
		{
			return new ReportInputConfiguration {
				UsesThreshold = binding.UsesThreshold,
				GlobalGroupSelector = binding.GlobalGroupSelector,
			};
		}

		/// <summary>
		/// The int packs alpha in the top byte, then red, green and blue. For example, 0x80FF0000
		/// gives A=128, R=255, G=0, B=0.
		/// </summary>
		private static Color ToWpf(this int color)
		{
			var drawingColor = System.Drawing.Color.FromArgb(color);
			return Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
		}

        /// <summary>
        /// Saves each report channel as its Id and name, and labels the page with variantName.
        /// </summary>
        public static PageLayout ToFileFormat(this ReportLayoutGridViewModel report, string variantName = "default")
        {
            var channels = new List<ReportChannel>();
            foreach (var channel in report.Channels) {
                channels.Add(new ReportChannel(channel.Id, channel.Name));
            }

            var metricSources = new Dictionary<Guid, Evrelix.FileReader.ReportLayout.Models.IMetricSource>();
            // Gathers the sources of every display, with empty cells contributing nothing. The
            // Id-keyed dictionary writes a source shared by several displays only once.
            foreach (var metric in report.Displays.SelectMany(d => GetMetrics(d))) {
                AccumulateFileMetricSource(metric, metricSources);
            }

            var metricSourceList = metricSources.Values.ToList();

            var displays = new List<Evrelix.FileReader.ReportLayout.Models.Display>();
            // Walks the flat cell array and turns each index back into a row and column pair.
            // Empty cells are skipped, so only placed displays are saved.
            for (int i = 0; i < report.Displays.Length; i++) {
                var (x, y) = report.Get2dIndex(i);

                var display = report.Displays[i];
                if (display != null) {
                    displays.Add(new Evrelix.FileReader.ReportLayout.Models.Display(display.RowSpan, display.ColumnSpan, x, y, display.ToFileDisplayData()));
                }
            }

            // The page constructor here takes rows before columns.
            return new PageLayout(report.ReportName, variantName, report.NumRows, report.NumColumns, report.InputConfiguration.ToFile(), channels, metricSourceList, displays);
        }

        /// <summary>
        /// Mirrors the display conversion on load. Band deviation and big number bindings may be
        /// null and are written as null, while every other binding is dereferenced directly.
        /// </summary>
        public static IDisplayData ToFileDisplayData(this IReportDisplay display)
        {
            switch (display) {
				case BandDeviationPlotDisplay data:
					return new BandDeviationPlotDisplayData(data.PlotTitle.ToFile(), data.MetricSourceBinding?.ToFile());
				case BarChartDisplay data:
                    return new BarChartDisplayData(data.PlotTitle.ToFile(), data.MetricSourceBindings.Select(b => b.ToFile()).ToList(), data.DataSeriesSource.ToFile(), data.ShowXAxis, data.ShowLegend);
                case LinePlotDisplay data:
                    return new LinePlotDisplayData(data.PlotTitle.ToFile(), data.MetricSourceBindings.Select(b => b.ToFile()).ToList(), _converter.ToEnum(data.CalculationType));
                case BigNumberDisplay data:
					return new BigNumberDisplayData(data.Title.ToFile(), data.IncludeChannelName, data.IncludeNValue, data.UseChannelColor, data.MetricSourceBinding?.ToFile(), data.MetricSetting.ToFile());
                case TableDisplay data:
                    return new TableDisplayData(data.MetricSourceBindings.Select(b => b.ToFile()).ToList(), data.Columns.Select(c => c.ToFile()).ToList());
                case DonutChartDisplay data:
                    return new DonutDisplayData(data.PlotTitle.ToFile(), data.MetricSourceBindings.Select(b => b.ToFile()).ToList(), data.MetricSetting.ToFile());
				case ComparisonBarChartDisplay data:
					return new ComparisonBarChartDisplayData(data.PlotTitle.ToFile(), data.MetricSourceBinding1.ToFile(), data.MetricSourceBinding2.ToFile(), data.MetricSetting.ToFile());
				case TimelineBarChartDisplay data:
					return new TimelineBarChartDisplayData(data.PlotTitle.ToFile(), data.MetricSourceBindings.Select(b => b.ToFile()).ToList(), data.ShowLegend);
			}

            throw new InvalidOperationException($"Unknown display type: {display}");
        }

        /// <summary>
        /// A null display yields an empty list. Single-binding displays return a one-element list
        /// whose element may be null, which AccumulateFileMetricSource ignores. Only directly bound
        /// sources are returned, and comparison operands are added later during accumulation.
        /// </summary>
        public static List<Plot_and_Store.Model.Analytics.Metric.IMetricSource> GetMetrics(IReportDisplay? display)
        {
            if (display is null) {
                return new();
            }

            switch (display) {
				case BandDeviationPlotDisplay data:
					return [data.MetricSourceBinding?.MetricSource];
				case BarChartDisplay data:
                    return data.MetricSourceBindings.Select(binding => binding.MetricSource).ToList();
                case LinePlotDisplay data:
                    return data.MetricSourceBindings.Select(binding => binding.MetricSource).ToList();
                case BigNumberDisplay data:
                    return [data.MetricSourceBinding?.MetricSource];
                case TableDisplay data:
                    return data.MetricSourceBindings.Select(binding => binding.MetricSource).ToList();
                case DonutChartDisplay data:
                    return data.MetricSourceBindings.Select(binding => binding.MetricSource).ToList();
				case ComparisonBarChartDisplay data:
					return [data.MetricSourceBinding1.MetricSource, data.MetricSourceBinding2.MetricSource];
				case TimelineBarChartDisplay data:
					return data.MetricSourceBindings.Select(binding => binding.MetricSource).ToList();
			}

			throw new InvalidOperationException($"Unknown display type: {display}");
        }

        /// <summary>
        /// Adds a model source to acc as its file model, and for a comparison also its two
        /// operands.
        /// </summary>
        public static void AccumulateFileMetricSource(Plot_and_Store.Model.Analytics.Metric.IMetricSource source, Dictionary<Guid, Evrelix.FileReader.ReportLayout.Models.IMetricSource> acc)
        {
            // Skipping Ids already present writes a shared source once and ends recursion when a
            // comparison chain returns to a source already added.
            if (source is null || acc.ContainsKey(source.Id))
            {
                return;
            }
            switch (source)
            {
                case Plot_and_Store.Model.Analytics.Metric.SingleChannelMetricSource s:
                    var fileS = new Evrelix.FileReader.ReportLayout.Models.SingleChannelMetricSource(s.Id, s.Channel.Id, s.Color.ToJson());
                    acc.Add(fileS.Id, fileS);
                    return;
                case Plot_and_Store.Model.Analytics.Metric.ComparisonMetricSource comparison:
                    var fileC = new Evrelix.FileReader.ReportLayout.Models.ComparisonMetricSource(comparison.Id, comparison.First.Id, comparison.Second.Id, comparison.Color.ToJson(), _converterComparison.ToEnum(comparison.ComparisonType));
                    // The comparison is added before its operands are visited, so a chain leading
                    // back to it stops at the ContainsKey check.
                    acc.Add(fileC.Id, fileC);
                    AccumulateFileMetricSource(comparison.First, acc);
                    AccumulateFileMetricSource(comparison.Second, acc);
                    return;
                case Plot_and_Store.Model.Analytics.Metric.AggregateMetricSource aggregate:
                    // Aggregates keep only their channel Ids, and load resolves them again through
                    // the placeholder map.
                    var fileA = new Evrelix.FileReader.ReportLayout.Models.AggregateMetricSource(aggregate.Id, aggregate.Channels.Select(ch => ch.Id).ToList(), aggregate.Color.ToJson(), aggregate.Name);
                    acc.Add(fileA.Id, fileA);
                    return;

            }
            // Any other source type throws.
            throw new InvalidOperationException($"Unknown display type: {source}");
        }

		/// <summary>
		/// NameOverride is written as it is, so a title loaded from a null name comes back out as
		/// an empty string.
		/// </summary>
		public static DisplayNameTitle ToFile(this DisplayNameModel binding)
		{
			return new DisplayNameTitle(binding.NameOverride, binding.Tooltip);
		}

		public static Evrelix.FileReader.ReportLayout.Models.MetricSourceBinding ToFile(this Plot_and_Store.Model.Analytics.Metric.MetricSourceBinding binding)
		{
			// Only the source Id is saved. The source itself reaches the page's list through
			// GetMetrics and AccumulateFileMetricSource in ToFileFormat.
			return new Evrelix.FileReader.ReportLayout.Models.MetricSourceBinding(binding.MetricSource.Id, binding.ColorOverride?.ToJson());
		}

		/// <summary>
		/// Converts both calculation types back through the shared converter and keeps CyclePoint
		/// unchanged.
		/// </summary>
		public static Evrelix.FileReader.ReportLayout.Models.SingleValueMetricSetting ToFile(this Plot_and_Store.Model.Analytics.Display.SingleValueMetricSetting binding)
		{
			return new Evrelix.FileReader.ReportLayout.Models.SingleValueMetricSetting(
					_converter.ToEnum(binding.CalculationTypeWithinCycle),
					_converter.ToEnum(binding.CalculationTypeBetweenCycles),
					binding.CyclePoint
				);
		}

		/// <summary>
		/// Converts a table column back to its file form, and any other column type throws.
		/// </summary>
		public static ITableColumn ToFile(this ITableColumnModel binding)
		{
			switch (binding)
			{
				case CalculatedTableColumnModel data:
					return new CalculatedTableColumn(data.LabelSetting.ToFile(), data.MetricSetting.ToFile());
				case NameTableColumnModel data:
					return new NameTableColumn(data.Label);
			}

			throw new InvalidOperationException($"Unknown column type: {binding}");
		}

		/// <summary>
		/// Converts a data series source back to its file form, and any other type throws.
		/// </summary>
		public static Evrelix.FileReader.ReportLayout.Models.IDataSeriesSource ToFile(this Model.Analytics.DataSeriesSource.IDataSeriesSource binding)
		{
			switch (binding)
			{
				case Model.Analytics.DataSeriesSource.ChannelDataSeriesSource data:
					return new Evrelix.FileReader.ReportLayout.Models.ChannelDataSeriesSource(data.MetricSetting.ToFile());
				case Model.Analytics.DataSeriesSource.CycleDataSeriesSource data:
					return new Evrelix.FileReader.ReportLayout.Models.CycleDataSeriesSource(_converter.ToEnum(data.CalculationType));
			}

			throw new InvalidOperationException($"Unknown data series source type: {binding}");
		}

		/// <summary>
		/// Copies the threshold flag and the global group selector unchanged.
		/// </summary>
		public static InputConfiguration ToFile(this ReportInputConfiguration binding)
		{
			return new InputConfiguration(binding.UsesThreshold, binding.GlobalGroupSelector);
		}

		/// <summary>
		/// Reverses ToWpf through System.Drawing.Color. For example, A=128, R=255, G=0, B=0 packs
		/// to 0x80FF0000, which is -2130771968 as a signed int.
		/// </summary>
		private static int ToJson(this Color color)
		{
			return color.ToColor().ToArgb();
		}

		/// <summary>
		/// The same colour as a System.Drawing colour, as the PDF models take it.
		/// </summary>
		public static System.Drawing.Color ToColor(this Color color)
		{
			return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
		}
	}
}
