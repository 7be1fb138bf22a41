using System;
using System.ComponentModel;

namespace IxdaVik.MVVM.Table
{
    /// <summary>
    /// A column of a GUI table. ColumnId is a Guid, matching the Guid keys of ITableRow.Values, so
    /// a row's cell for this column is looked up by that id.
    /// </summary>
    public interface ITableColumn : INotifyPropertyChanged
    {
        /// <summary>
        /// This is the ID of the column.
        /// </summary>
        Guid ColumnId { get; }

        /// <summary>
        /// When we hide a column, we may want to hide reserved columns from view or not, this is
        /// the value that tells us whether or not we can hide this column as an option, returns true
        /// if allowed to hide, false if not.
        /// </summary>
        bool IsHidable { get; }

        /// <summary>
        /// Whether the column is selected.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// The label for a column.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// The index of the column in the GUI Table.
        /// </summary>
        int Index { get; set; }

        string Tooltip { get; }
    }
}
