/*
 * Table row for the averages table. It has a fresh RowId per instance and a Guid-keyed dictionary
 * of cell values that starts empty.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Table;

using System;
using System.Collections.Generic;

namespace Plotter.Models
{
    public class MetricsTableAverageRow : PropertyChangedBase, ITableRow
    {
        public Guid RowId { get; }
        public Dictionary<Guid, object> Values { get; } = new Dictionary<Guid, object>();
        public MetricsTableAverageRow()
        {
            RowId = System.Guid.NewGuid();
        }
    }
}
