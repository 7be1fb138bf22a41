/*
 * Minimal notifying table row with a fresh RowId per instance and a Guid-keyed cell dictionary
 * that starts empty.
 */
using System;
using System.Collections.Generic;

using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Table;

namespace Plotter.Models
{
    public class TableRow : PropertyChangedBase, ITableRow
    {
        public Guid RowId { get; } = Guid.NewGuid();
        public Dictionary<Guid, object> Values { get; } = new Dictionary<Guid, object>();
    }

}
