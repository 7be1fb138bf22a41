using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxdaVik.MVVM.Table
{
    /// <summary>
    /// We call an ITableRow a boxed class or a representation
    /// of an information object we want to track in tabular form on the GUI.
    /// </summary>
    public interface ITableRow : INotifyPropertyChanged
    {
        /// <summary>
        /// A unique row identifier.
        /// </summary>
        Guid RowId { get; }

        /// <summary>
        /// A dictionary that determines what object is in what column for a 
        /// given row.  The object is some item of information we want to track
        /// on the GUI, and the key is the column number.  There will likely be
        /// reserved columns and unreserved columns.
        /// </summary>
        Dictionary<Guid, object> Values { get; }
    }
}
