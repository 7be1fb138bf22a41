/*
 * Turns cached analytics results into one CSV grid made of two sections placed side by side:
 * per-repetition metrics and per-cycle-point metrics. GetCsvGrid builds the channel order and the
 * Guid-to-name map once and passes both to each section builder. Each builder filters the cache
 * entries to channels with a name and to displayed calculation types, then stacks a title, a blank
 * row and its data blocks. Cells are formatted through ConvertDouble, ConvertPercent and
 * ConvertCalculationType.
 */
using FileUtility.File_Writers.Csv.Csv_Grid;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Properties;

namespace Plot_and_Store.Utility.Analytics
{
    public class ReportCsvUtility
    {
        private const int DISPLAY_DATA_DECIMAL_PRECISION = 7;
        /// <summary>
        /// A single blank cell, shared and reused wherever a one-cell gap is needed in a layout.
        /// </summary>
        public static readonly ICsvGrid<string> ONE_BY_ONE = PopulatedGrid<string>.FillValue("", 1, 1);
        private static readonly CalculationTypeEnumConverter CALCULATION_TYPE_CONVERTER = new();

        public static ICsvGrid<string> GetCsvGrid(
            IEnumerable<ReportInputChannelModel> channelOrder,
            IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> cycleMetricCache,
            IReadOnlyDictionary<(Guid, CalculationType), CalculatedValue> singleCycleMetricCache,
            IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> cyclePointMetricCache)
        {
            // Channels without a selected linked channel are left out of the ordering list.
            var channelList = channelOrder.Where(chan => chan.LinkedChannel?.SelectedChannel != null)
                .Select(chan => chan.LinkedChannel?.SelectedChannel.Guid).Select(a => a.Value).ToList();
            // Only channels that have a name get an entry, so cache entries for unnamed channels
            // are filtered out by both section builders.
            var guidToName = channelOrder.Where(chan => chan.Name != null).DistinctBy(chan => chan.Id).ToDictionary(chan => chan.Id, chan => chan.Name);

            return new NestedGrid<string>(new List<List<ICsvGrid<string>>>
            {
                new List<ICsvGrid<string>>
                {
                    // Each section is followed by a blank spacer column; a section with Width 0 is
                    // dropped, so a missing section leaves no gap.
                    PadEnd(PerRepMetrics(channelList, guidToName, cycleMetricCache, singleCycleMetricCache)),
                    PadEnd(CyclePointMetrics(channelList, guidToName, cyclePointMetricCache))
                }.Where(grid => grid.Width > 0).ToList()
            }, "");
        }

        public static ICsvGrid<string> PadEnd(ICsvGrid<string> grid)
        {
            // Width 0 grids are returned unchanged so no lone spacer cell is emitted.
            if (grid.Width == 0)
            {
                return grid;
            }

            return new NestedGrid<string>(new List<List<ICsvGrid<string>>>{new(){grid, ONE_BY_ONE}}, "");
        }

        public static ICsvGrid<string> CyclePointMetrics(List<Guid> channelList,
            Dictionary<Guid, string> guidToName,
            IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> _cyclePointMetricCache)
        {
            // Entries are sorted by calculation type before grouping, so each channel's columns
            // come out in type order. Groups are then sorted by their position in channelList, and
            // a Guid missing from that list gets IndexOf -1 and sorts first.
            var cyclePointMetricGroups = _cyclePointMetricCache
                .Where(kv => guidToName.ContainsKey(kv.Key.Item1))
                .Where(kv => DisplayedCalculationType(kv.Key.Item2))
                .OrderBy(kv => kv.Key.Item2)
                .GroupBy(key => key.Key.Item1)
                .OrderBy(kv => channelList.IndexOf(kv.Key))
                .ToList();

            if (!cyclePointMetricGroups.Any())
            {
                return new EmptyGrid<string>();
            }

            var columns = new List<ICsvGrid<string>>();
            foreach(var col in cyclePointMetricGroups)
            {
                var header = new List<string> {Resources.Percent};
                header.AddRange(col.Select(col => ConvertCalculationType(col.Key.Item2) + ReportFormat.DisplayUnitText(col.Value.Unit)));

                var first = col.First();
                // Row count comes from the first entry only. With 4 values the percent column
                // reads 0, 25, 50 and 75 percent, so 100 percent never appears.
                var rowCount = first.Value.Values.Count;
                List<IEnumerable<string>>? rows = [];
                rows.Add(Enumerable.Range(0, rowCount).Select(a => ConvertPercent(a, rowCount)));
                foreach (var cal in col)
                {
                    rows.Add(cal.Value.Values.Select(val => ConvertDouble(val)));
                }

                // Each channel block has the channel name on top, then the header row, then one
                // column for percent and one per calculation type.
                columns.Add(new NestedGrid<string>(new List<List<ICsvGrid<string>>> {new() { PopulatedGrid<string>.FillValue(guidToName[col.Key], 1, 1) },
                    new() { new PopulatedGrid<string>(new List<IEnumerable<string>> { header })},
                    new() { new StackedColumns<string>(rows, "")}
                }, ""));
            }


            // Channel blocks are laid side by side below the section title and one blank row.
            return new NestedGrid<string>(new List<List<ICsvGrid<string>>>
            {
                new() {PopulatedGrid<string>.FillValue(Resources.AggregatedCycleData, 1, 1)},
                new() {ONE_BY_ONE},
                columns.ToList()
            }, "");
        }

        public static ICsvGrid<string> PerRepMetrics(List<Guid> channelList,
            Dictionary<Guid, string> guidToName,
            IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> _cycleMetricCache,
            IReadOnlyDictionary<(Guid, CalculationType), CalculatedValue> _singleCycleMetricCache)
        {
            // Entries are ordered by channel before grouping by calculation type, so within each
            // type group the channels keep channelList order.
            var grouped = _cycleMetricCache.Where(kv => guidToName.ContainsKey(kv.Key.Item1))
                .OrderBy(kv => channelList.IndexOf(kv.Key.Item1))
                .GroupBy(group => group.Key.Item2, group => group)
                .Where(group => DisplayedCalculationType(group.Key)).OrderBy(group => group.Key)
                .ToList();

            if (!grouped.Any())
            {
                return new EmptyGrid<string>();
            }

            var percentColumn = grouped.Select(group => new PopulatedGrid<string>(new List<IEnumerable<string>> {new List<string>(){ ConvertCalculationType(group.Key)}}));
            var unitsColumn = grouped.Select(group => new PopulatedGrid<string>(new List<IEnumerable<string>> { group.Select(chan => guidToName[chan.Key.Item1] + ReportFormat.DisplayUnitText(chan.Value.Unit))}));

            // The CalculatedChannel Ids collected here come from the unfiltered cache and are used
            // to pick the single-cycle values that belong to these channels.
            var columnMetrics = _cycleMetricCache.Select(kv => kv.Value.Id).ToHashSet();
            var valuesToDisplay = _singleCycleMetricCache.Where(pair => columnMetrics.Contains(pair.Key.Item1)).ToList();
            // Maps each channel Id to its single-cycle values by calculation type, so the lookup
            // below can return an empty cell when either level is missing.
            var singleOutMetrics = valuesToDisplay.GroupBy(g => g.Key.Item1).ToDictionary(a => a.Key, a => a.ToDictionary((b) => b.Key.Item2, (b) => b.Value));
            var allCalculationTypes = valuesToDisplay.Select(val => val.Key.Item2).Distinct().Order();

            var columnsFormatting = new StackedColumns<string>(new List<IEnumerable<string>> { allCalculationTypes.Select(type => ConvertCalculationType(type)) }, "");
            // One row per single-cycle calculation type and one cell per channel in the group,
            // aligned with the labels in columnsFormatting.
            var columns = grouped.Select(group => new PopulatedGrid<string>(allCalculationTypes
                .Select(calc => group.Select(ch => singleOutMetrics.ContainsKey(ch.Value.Id) ? (singleOutMetrics[ch.Value.Id].ContainsKey(calc) ? ConvertDouble(singleOutMetrics[ch.Value.Id][calc].Value) : "") : ""))));

            // Max cannot fail here because grouped is non-empty. Rep labels run from 1 to the
            // longest value list, and shorter channels leave the remaining rows blank.
            var header = grouped.SelectMany(a => a).Select(kv => kv.Value.Values.Count).Max();

            var header2 = new StackedColumns<string>(new List<IEnumerable<string>> { Enumerable.Range(1, header).Select(a => string.Format(Resources.Rep0, a)) }, "");
            var rows = grouped.Select(group => new StackedColumns<string>(group.Select(col => col.Value.Values.Select(val => ConvertDouble(val))).ToList(), ""));

            // Row layout: title, blank row, type names, channel-and-unit labels, single-cycle
            // values, then per-rep values. The first column holds row labels and each type group
            // forms its own band of columns.
            return new NestedGrid<string>(new List<List<ICsvGrid<string>>>
            {
                new() {PopulatedGrid<string>.FillValue(Resources.AnalyticsData, 1, 1)},
                new() {ONE_BY_ONE},
                new List<ICsvGrid<string>> {ONE_BY_ONE}.Concat(percentColumn).ToList(),
                new List<ICsvGrid<string>> {ONE_BY_ONE}.Concat(unitsColumn).ToList(),
                new List<ICsvGrid<string>> {columnsFormatting}.Concat(columns).ToList(),
                new List<ICsvGrid<string>> {header2}.Concat(rows).ToList()
            }, "");

        }

        public static bool DisplayedCalculationType(CalculationType type)
        {
            // PeakValueIndex is the only calculation type kept out of both sections.
            return type != CalculationType.PeakValueIndex;
        }

        public static string ConvertPercent(int progress, int outOf)
        {
            // The fraction is formatted with the current culture's percent format, so 1 of 4 gives
            // 25 percent with two decimals.
            return (progress / (double)outOf).ToString("P");
        }

        public static string ConvertDouble(double value)
        {
            // Rounds to 7 decimal places before culture-dependent formatting, so 1.23456789
            // becomes 1.2345679.
            return Math.Round(value, DISPLAY_DATA_DECIMAL_PRECISION).ToString();
        }

        public static string ConvertCalculationType(CalculationType type)
        {
            return CALCULATION_TYPE_CONVERTER.ToString(type);
        }
    }
}
