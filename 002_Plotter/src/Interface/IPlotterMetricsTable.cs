/*
 * Declares the column and row contracts of a metrics table; each row ties a channel to two events
 * and an optional pair.
 */
using IxdaVik.MVVM.Table;

using Plotter.Enums;

using System;
using System.ComponentModel;

namespace Plotter.Interface;

public interface IPlotterMetricsTableColumn : ITableColumn, INotifyPropertyChanged
{
    string Name { get; }
    ColumnType ColumnType { get; }
}

public interface IPlotterMetricsTableRow : ITableRow, INotifyPropertyChanged
{
    public Guid ChannelId { get; }
    public Guid? PairId { get; }
    public Guid Event1Id { get; }
    public Guid Event2Id { get; }
}
