/*
 * Keeps a metrics table where each row holds the measurements of one channel between two event
 * markers, plus one averages row computed over the rows the view currently shows. RequestNewRow
 * builds rows but only announces them through MetricsTableRowsChangedEvent, while AddRow and
 * RemoveRow change Rows and recompute the averages. Sensor and Channel columns each get a filter
 * whose options follow the names in Rows and whose selections set the RowsView filter.
 * MetricsViewModel results are read right after CalculateMetrics, so each row takes the values of
 * its own calculation.
 */
using Evrelix.Plotter.ViewModel.Metrics;
using IxdaVik.BaseClasses;
using IxdaVik.Enums;
using IxdaVik.MVVM.Table;
using Plotter.Enums;
using Plotter.Interface;
using Plotter.Model;
using Plotter.Models;
using Evrelix.Plotter.Extensions;
using Evrelix.Plotter.Model;
using Evrelix.Plotter.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Plotter.ViewModel.Metrics
{
    public class MetricsTableViewModel : TableViewModelBase
    {
        private MetricsViewModel _metricsViewModel;

        /// <summary>
        /// A collection holding the single averages row added in the constructor;
        /// CalculateAverageRow rewrites its cells in place.
        /// </summary>
        public ObservableCollection<MetricsTableAverageRow> MetricsTableAverages { get; } = new();
        private MetricsTableAverageRow _averagesRow;

        private FilterMetricsTableColumnViewModel _sensorFilter;
        private FilterMetricsTableColumnViewModel _channelFilter;

        /// <summary>
        /// Column ids of the current Sensor and Channel columns, Guid.Empty when there are none;
        /// the RowsView filter applies only when both are set, while filter option upkeep runs
        /// separately for each.
        /// </summary>
        Guid sensorId = Guid.Empty;
        Guid channelId = Guid.Empty;

        internal delegate void RefreshAverages();
        /// <summary>
        /// Invoked at the end of every CalculateAverageRow, so a listener can redraw the averages
        /// row after its cells change.
        /// </summary>
        internal RefreshAverages refreshAverages;

        /// <summary>
        /// Neither RequestNewRow nor DeleteRows changes Rows itself; they only raise this with Add
        /// or Remove and the row.
        /// </summary>
        public EventHandler<PlotterMetricsTableRowEventArgs> MetricsTableRowsChangedEvent;
        public EventHandler<PlotterMetricsTableRowEventArgs> RefreshMetricsTableRowEvent;

        public MetricsTableViewModel(MetricsViewModel metricsViewModel)
        {
            _metricsViewModel = metricsViewModel;
            _isReadonly = false;
            _averagesRow = new MetricsTableAverageRow();
            MetricsTableAverages.Add(_averagesRow);

            // Keeps the sensor and channel filter options in step with the names present in Rows.
            Rows.CollectionChanged += RowsCollectionChanged;
        }

        public FilterMetricsTableColumnViewModel SensorFilter
        {
            get => _sensorFilter;
            set => SetProperty(ref _sensorFilter, value);
        }

        public FilterMetricsTableColumnViewModel ChannelFilter
        {
            get => _channelFilter;
            set => SetProperty(ref _channelFilter, value);
        }

        /// <summary>
        /// Handles the steps required before add a row to the datagrid.
        /// </summary>
        /// <param name="pair"></param>
        /// <param name="e1"></param>
        /// <param name="e2"></param>
        /// <param name="sensorName"></param>
        /// <param name="data"></param>
        /// <param name="channel"></param>
        public void RequestNewRow(IPlotterEventMarkerPair pair, IPlotterEventMarker e1, IPlotterEventMarker e2, string sensorName, List<double> data, IPlotterChannel channel)
        {
            // Duplicates are rejected before any metrics are computed or the channel filter is
            // touched.
            if (!CanAdd(pair, e1, e2, channel)) return;
            // This local is the channel's own Guid and hides the channelId field, which holds the
            // Channel column's id.
            Guid channelId = channel.Guid;

            // calculate metrics for channel
            _metricsViewModel.CalculateMetrics(e1.TimeStamp, e2.TimeStamp, data, channel.SampleRate, channel.Unit);

            // The channel, optional pair id and both event ids are the keys CanAdd compares on
            // later requests.
            var row = new MetricsTableRow(channelId, pair?.EventMarkerPairGuid, e1.EventId, e2.EventId);

            // create and assign values to all metric table columns
            foreach (ITableColumn column in Columns)
            {
                var c = column as IPlotterMetricsTableColumn;

                // Every column is expected to implement IPlotterMetricsTableColumn; for any other
                // column the cast gives null.
                switch (c!.ColumnType)
                {
                    case ColumnType.Pair:
                        // Rows without a pair show an empty Pair cell.
                        row.Values.Add(column.ColumnId, pair?.Name ?? "");
                        break;
                    case ColumnType.E1:
                        row.Values.Add(column.ColumnId, e1.Label);
                        break;
                    case ColumnType.E2:
                        row.Values.Add(column.ColumnId, e2.Label);
                        break;
                    case ColumnType.T1:
                        row.Values.Add(column.ColumnId, e1.TimeStamp);
                        break;
                    case ColumnType.T2:
                        row.Values.Add(column.ColumnId, e2.TimeStamp);
                        break;
                    case ColumnType.V1:
                        // V1 and V2 are the markers' stored values for this channel; RefreshRow
                        // instead uses the first and last sample of data.
                        row.Values.Add(column.ColumnId, e1.GetValueByChannel(channel.Guid));
                        break;
                    case ColumnType.V2:
                        row.Values.Add(column.ColumnId, e2.GetValueByChannel(channel.Guid));
                        break;
                    case ColumnType.Sensor:
                        row.Values.Add(column.ColumnId, sensorName);
                        break;
                    case ColumnType.Channel:
                        row.Values.Add(column.ColumnId, channel.Name);
                        // Relies on ChannelFilter having been set, which AddColumn does when the
                        // Channel column is added.
                        ChannelFilter.AddOption(channel.Name);
                        break;
                    case ColumnType.Units:
                        row.Values.Add(column.ColumnId, channel.Unit);
                        break;
                    case ColumnType.DeltaT:
                        row.Values.Add(column.ColumnId, _metricsViewModel.DeltaT);
                        break;
                    case ColumnType.RMS:
                        row.Values.Add(column.ColumnId, _metricsViewModel.RMS);
                        break;
                    case ColumnType.PKPK:
                        row.Values.Add(column.ColumnId, _metricsViewModel.PKPK);
                        break;
                    case ColumnType.PeakValue:
                        row.Values.Add(column.ColumnId, _metricsViewModel.PeakValue);
                        break;
                    case ColumnType.TPK:
                        row.Values.Add(column.ColumnId, _metricsViewModel.TPK);
                        break;
                    case ColumnType.Integral:
                        row.Values.Add(column.ColumnId, _metricsViewModel.Integral);
                        break;
                    // Columns of other types get no cell in this row.
                    default:
                        break;
                }
            }

            // notify view add needs to occur
            MetricsTableRowsChangedEvent?.Invoke(this, new PlotterMetricsTableRowEventArgs(ActionType.Add, row));
        }

        /// <summary>
        /// Ensure we only add a row if it's not already in the collection. Only add if it's a new channel for a pair, or new 2 markers in the case of no pair.
        /// </summary>
        /// <param name="pair"></param>
        /// <param name="e1"></param>
        /// <param name="e2"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        private bool CanAdd(IPlotterEventMarkerPair? pair, IPlotterEventMarker e1, IPlotterEventMarker e2, IPlotterChannel channel)
        {
            // With a pair, there is one row per pair and channel whatever the markers: a second
            // request for pair P on channel C is refused even if its markers moved. Without a pair
            // the key is (e1, e2, channel) in that order, so markers A,B and B,A on the same
            // channel give two rows.
            if (pair != null)
                return !Rows.Any(r => (r as IPlotterMetricsTableRow)!.PairId == pair.EventMarkerPairGuid && (r as IPlotterMetricsTableRow)!.ChannelId == channel.Guid);

            return !Rows.Any(r => (r as IPlotterMetricsTableRow)!.Event1Id == e1.EventId && (r as IPlotterMetricsTableRow)!.Event2Id == e2.EventId && (r as IPlotterMetricsTableRow)!.ChannelId == channel.Guid);
        }

        public override void AddRow(ITableRow metricsTableRow)
        {
            // Averages are recomputed after the base call, so they reflect the row change.
            base.AddRow(metricsTableRow);
            CalculateAverageRow();
        }

        public override void RemoveRow(ITableRow metricsTableRow)
        {
            base.RemoveRow(metricsTableRow);
            CalculateAverageRow();
        }

        public override void AddColumn(ITableColumn column)
        {
            var c = column as IPlotterMetricsTableColumn;
            base.AddColumn(c!);

            // A new Sensor column replaces the old filter; unsubscribing first keeps the discarded
            // filter from setting RowsView.Filter again.
            if (c.ColumnType == ColumnType.Sensor)
            {
                ClearSensorFilter();
                sensorId = c.ColumnId;
                SensorFilter = new FilterMetricsTableColumnViewModel();
                SensorFilter.FilterSelectionChangedEvent += OnSelectedFiltersChanged;
            }

            if (c.ColumnType == ColumnType.Channel)
            {
                ClearChannelFilter();
                channelId = c.ColumnId;
                ChannelFilter = new FilterMetricsTableColumnViewModel();
                ChannelFilter.FilterSelectionChangedEvent += OnSelectedFiltersChanged;
            }

            // Each column starts with an empty averages cell until CalculateAverageRow fills it.
            _averagesRow.Values.Add(c!.ColumnId, null);
        }

        /// <summary>
        /// Drops both filters and resets the column ids, which turns off filtering and option
        /// upkeep until the columns are added again.
        /// </summary>
        public void ClearColumnReferences()
        {
            ClearSensorFilter();
            ClearChannelFilter();
        }

        /// <summary>
        /// A second call does nothing because of the null check.
        /// </summary>
        public void ClearSensorFilter()
        {
            if (SensorFilter != null)
            {
                SensorFilter.FilterSelectionChangedEvent -= OnSelectedFiltersChanged;
                SensorFilter = null;
                sensorId = Guid.Empty;
            }
        }

        public void ClearChannelFilter()
        {
            if (ChannelFilter != null)
            {
                ChannelFilter.FilterSelectionChangedEvent -= OnSelectedFiltersChanged;
                ChannelFilter = null;
                channelId = Guid.Empty;
            }
        }

        /// <summary>
        /// Rewrites the cells of an existing row in place after recomputing metrics; rowId must
        /// match a row in Rows, since FirstOrDefault otherwise gives null. Sensor, Channel and
        /// Units cells stay unchanged, no event is raised and the averages are not recomputed here.
        /// </summary>
        public void RefreshRow(Guid rowId, IPlotterEventMarkerPair pair, IPlotterEventMarker e1, IPlotterEventMarker e2, List<double> data, IPlotterChannel channel)
        {
            // calculate metrics for channel
            _metricsViewModel.CalculateMetrics(e1.TimeStamp, e2.TimeStamp, data, channel.SampleRate, channel.Unit);

            var row = Rows.FirstOrDefault(r => r.RowId == rowId);

            foreach (ITableColumn column in Columns)
            {
                var c = column as IPlotterMetricsTableColumn;

                switch (c!.ColumnType)
                {
                    case ColumnType.Pair:
                        row.Values[column.ColumnId] = pair?.Name ?? "";
                        break;
                    case ColumnType.E1:
                        row.Values[column.ColumnId] = e1.Label;
                        break;
                    case ColumnType.E2:
                        row.Values[column.ColumnId] = e2.Label;
                        break;
                    case ColumnType.T1:
                        row.Values[column.ColumnId] = e1.TimeStamp;
                        break;
                    case ColumnType.T2:
                        row.Values[column.ColumnId] = e2.TimeStamp;
                        break;
                    case ColumnType.V1:
                        // Values come from the sample list: for data [2.0, 5.0, 3.0], V1 is 2.0
                        // and V2 is 3.0; an empty list gives 0 for both.
                        row.Values[column.ColumnId] = data.FirstOrDefault();
                        break;
                    case ColumnType.V2:
                        row.Values[column.ColumnId] = data.LastOrDefault();
                        break;
                    case ColumnType.DeltaT:
                        row.Values[column.ColumnId] = _metricsViewModel.DeltaT;
                        break;
                    case ColumnType.RMS:
                        row.Values[column.ColumnId] = _metricsViewModel.RMS;
                        break;
                    case ColumnType.PKPK:
                        row.Values[column.ColumnId] = _metricsViewModel.PKPK;
                        break;
                    case ColumnType.PeakValue:
                        row.Values[column.ColumnId] = _metricsViewModel.PeakValue;
                        break;
                    case ColumnType.TPK:
                        row.Values[column.ColumnId] = _metricsViewModel.TPK;
                        break;
                    case ColumnType.Integral:
                        row.Values[column.ColumnId] = _metricsViewModel.Integral;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Announces a Remove for every row, then runs refreshTable and recomputes the averages.
        /// </summary>
        public void RefreshMetricsTable()
        {
            // Iterates a copy, so handlers that remove rows from Rows do not disturb the loop.
            foreach (var row in Rows.ToList())
            {
                RefreshMetricsTableRowEvent?.Invoke(this, new PlotterMetricsTableRowEventArgs(ActionType.Remove, row as IPlotterMetricsTableRow));
            }
            refreshTable?.Invoke();
            CalculateAverageRow();
        }

        public override void DeleteRows()
        {
            // Nothing is announced unless the user confirms in the dialog built by CanDelete.
            if (CanDelete())
            {
                foreach (var row in SelectedRows!)
                {
                    // Deletion is announced to listeners as a Remove per selected row; this
                    // method does not remove anything from Rows itself.
                    MetricsTableRowsChangedEvent?.Invoke(this, new PlotterMetricsTableRowEventArgs(ActionType.Remove, row as IPlotterMetricsTableRow));
                }
            }

        }

        /// <summary>
        /// Shows a Yes/No dialog listing each selected row and returns true only for Yes. Column
        /// ids are looked up by type, and a missing type gives Guid.Empty.
        /// </summary>
        protected override bool CanDelete()
        {
            var pairCol = Columns.FirstOrDefault(c => (c as IPlotterMetricsTableColumn).ColumnType == ColumnType.Pair)?.ColumnId ?? Guid.Empty;
            var e1Col = Columns.FirstOrDefault(c => (c as IPlotterMetricsTableColumn).ColumnType == ColumnType.E1)?.ColumnId ?? Guid.Empty;
            var e2Col = Columns.FirstOrDefault(c => (c as IPlotterMetricsTableColumn).ColumnType == ColumnType.E2)?.ColumnId ?? Guid.Empty;
            var sensorCol = Columns.FirstOrDefault(c => (c as IPlotterMetricsTableColumn).ColumnType == ColumnType.Sensor)?.ColumnId ?? Guid.Empty;
            var channelCol = Columns.FirstOrDefault(c => (c as IPlotterMetricsTableColumn).ColumnType == ColumnType.Channel)?.ColumnId ?? Guid.Empty;

            List<string> rowDeletionNames = new();

            foreach (var row in SelectedRows)
            {
                var metricRow = row as IPlotterMetricsTableRow;

                // Pair rows read like 'P1 - S1 - X' and rows without a pair like 'A, B - S1 - X',
                // built from the pair, event label, sensor and channel cells.
                if (metricRow.PairId.HasValue)
                    rowDeletionNames.Add($"{metricRow.Values[pairCol]} - {metricRow.Values[sensorCol]} - {metricRow.Values[channelCol]}");
                else
                    rowDeletionNames.Add($"{metricRow.Values[e1Col]}, {metricRow.Values[e2Col]} - {metricRow.Values[sensorCol]} - {metricRow.Values[channelCol]}");
            }

            return IxdaVik.Resources.CustomMessageBox.Show(Evrelix.Plotter.Properties.Resources.DeleteRows, Evrelix.Plotter.Properties.Resources.AreYouSureYouWantToDeleteTheseRows, 
                System.Windows.MessageBoxButton.YesNo, rowDeletionNames) == System.Windows.MessageBoxResult.Yes;
        }

        /// <summary>
        /// For each column, averages the double cells of the rows RowsView currently shows; T1 and
        /// T2 are skipped, so their averages cells never get a number. Example: visible RMS cells
        /// 1.0 and 3.0 give 2.0, and a hidden row's RMS is ignored.
        /// </summary>
        private void CalculateAverageRow()
        {
            foreach(var col in Columns)
            {
                var c = col as IPlotterMetricsTableColumn;
                double sum = 0;
                int count = 0;

                foreach(var r in RowsView.Cast<IPlotterMetricsTableRow>())
                {
                    var value = r.Values[c.ColumnId];

                    // Non-double cells such as labels and names are not counted.
                    if (value is double x)
                    {
                        if (!ColumnType.T1.Equals(c.ColumnType) && !ColumnType.T2.Equals(c.ColumnType))
                        {
                            sum += x;
                            count++;
                        }
                    }
                }

                // When rows are visible but none has a double in this column, the previous average
                // is kept; the cell is cleared only when no rows are visible.
                if (count > 0)
                {
                    _averagesRow.Values[c.ColumnId] = sum / count;
                }
                else if (!RowsView.Cast<IPlotterMetricsTableRow>().Any())
                {
                    _averagesRow.Values[c.ColumnId] = null;
                }
            }

            refreshAverages?.Invoke();
        }

        /// <summary>
        /// Replaces the RowsView filter. With both Sensor and Channel columns present, a row stays
        /// visible only if its sensor name is among SensorFilter's selected names and its channel
        /// name is among ChannelFilter's; otherwise every row is shown. Example: selected sensors
        /// {S1} and channels {X, Y} keep rows S1/X and S1/Y but hide S2/X.
        /// </summary>
        private void OnSelectedFiltersChanged(object sender, EventArgs args)
        {
            RowsView.Filter = item =>
            {
                if (sensorId != Guid.Empty && channelId != Guid.Empty)
                {
                    string? sensor = (item as IPlotterMetricsTableRow).Values[sensorId] as string;
                    string? channel = (item as IPlotterMetricsTableRow).Values[channelId] as string;

                    if (SensorFilter.SelectedFilterNames.Any(selectedSensor => selectedSensor.Equals(sensor))
                        && ChannelFilter.SelectedFilterNames.Any(selectedChannel => selectedChannel.Equals(channel)))
                        return true;

                    return false;
                }

                return true;
            };

            // Averages follow the filter, so they are recomputed over the rows now visible.
            CalculateAverageRow();
        }

        /// <summary>
        /// Only the first item of OldItems or NewItems is read, and actions other than Add and
        /// Remove change no options.
        /// </summary>
        private void RowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sensorId != Guid.Empty)
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    var sensor = (e.OldItems[0] as IPlotterMetricsTableRow).Values[sensorId] as string;
                    var sensorNames = Rows.Select(r => r.Values[sensorId] as string).ToList();

                    // An option is removed only when no remaining row carries that sensor name, so
                    // deleting one of two S1 rows keeps S1.
                    if (!sensorNames.Contains(sensor))
                        SensorFilter.RemoveOption(sensor);
                }
                else if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    var sensor = (e.NewItems[0] as IPlotterMetricsTableRow).Values[sensorId] as string;
                    SensorFilter.AddOption(sensor);
                }
                    
            }

            if (channelId != Guid.Empty)
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    var channel = (e.OldItems[0] as IPlotterMetricsTableRow).Values[channelId] as string;
                    var channelNames = Rows.Select(r => r.Values[channelId] as string).ToList();

                    if (!channelNames.Contains(channel))
                    {
                        ChannelFilter.RemoveOption(channel);
                        return;
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    var channel = (e.NewItems[0] as IPlotterMetricsTableRow).Values[channelId] as string;
                    ChannelFilter.AddOption(channel);
                }
            }
        }
    }
}
