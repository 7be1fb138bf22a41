/*
 * Tells a listener which table column changed and whether it was added or removed.
 */
using System;
using IxdaVik.Enums;

namespace IxdaVik.MVVM.Table
{
    public class TableColumnChangedEventArgs : EventArgs
    {
        public ActionType Action { get; }

        public ITableColumn TableColumn { get; }
        public TableColumnChangedEventArgs(ActionType action, ITableColumn metricsTableColumn)
        {
            Action = action;
            TableColumn = metricsTableColumn;
        }
    }
}
