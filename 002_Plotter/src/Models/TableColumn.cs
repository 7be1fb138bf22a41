/*
 * Notifying table column. It has a fixed id and hidability, plus an editable label, index,
 * selection state and tooltip. Each editable setter raises its property change on every set, even
 * when the value does not change.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Table;
using System;

namespace Plotter.Models
{
    public class TableColumn : PropertyChangedBase, ITableColumn
    {
        private readonly Guid _columnId;
        /// <summary>
        /// Fixed at construction; nothing can change it afterwards.
        /// </summary>
        private readonly bool _isHidable;
        private string _label;
        private int _index;
        private bool _isSelected;
        private string _tooltip;

        public TableColumn(string label, int index, bool isHidable = true, bool isSelected = true, string tooltip = null)
        {
            // A new Guid per column, so two columns with the same label and index are still
            // distinct.
            _columnId = Guid.NewGuid();
            _label = label;
            _index = index;
            _isHidable = isHidable;
            _isSelected = isSelected;
            _tooltip = tooltip;
        }

        public Guid ColumnId { get { return _columnId; } }
        public bool IsHidable { get { return _isHidable; } }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                RaisePropertyChanged(nameof(Label));
            }
        }
        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }
        public string Tooltip
        {
            get { return _tooltip; }
            set
            {
                _tooltip = value;
                RaisePropertyChanged(nameof(Tooltip));
            }
        }

    }
}
