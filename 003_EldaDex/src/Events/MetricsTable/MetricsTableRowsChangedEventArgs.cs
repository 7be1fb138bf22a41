/*
 * Carries one metrics-table row change: the action kind and the affected rows. The single-row
 * constructor wraps its row in a one-element array, so handlers always get a sequence.
 */
using System;
using System.Collections.Generic;
using EldaDex.Events.MetricsTable;
using EldaDex.Models;
using IxdaVik.Enums;

namespace EldaDex.Events.MetricsTable;

public class MetricsTableRowsChangedEventArgs : EventArgs
{
    public MetricsTableRowsChangedEventArgs(ActionType action, IEnumerable<MasterBridgeMetricsTableRow> metricsTableRows)
    {
        Action = action;
        MetricsTableRows = metricsTableRows;
    }
    public MetricsTableRowsChangedEventArgs(ActionType action, MasterBridgeMetricsTableRow metricsTableRow) : this(action, new[] {metricsTableRow}){}

    public ActionType Action { get; }
    public IEnumerable<MasterBridgeMetricsTableRow> MetricsTableRows { get; }
}
