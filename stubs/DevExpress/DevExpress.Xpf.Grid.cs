// Stand-in for the DevExpress WPF suite (not served here): the tree view control and its node,
// selection, filter and drag/drop event types of DevExpress.Xpf.Grid. A plain control holding its
// properties and raising nothing by itself; no grid is built.
namespace DevExpress.Xpf.Grid
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Data;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Grid.TreeList;

    public class TreeListNode
    {
        public object Content { get; set; }
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public bool HasChildren => Nodes.Count > 0;
        public bool IsVisible { get; set; } = true;
    }

    public class TreeListSelectionChangedEventArgs : EventArgs
    {
        public TreeListSelectionChangedEventArgs(CollectionChangeAction action, TreeListNode node)
        {
            Action = action;
            Node = node;
        }

        public CollectionChangeAction Action { get; }
        public TreeListNode Node { get; }
    }

    public delegate void TreeListSelectionChangedEventHandler(object sender, TreeListSelectionChangedEventArgs e);

    public class StartRecordDragEventArgs : RoutedEventArgs
    {
        public object[] Records { get; set; } = Array.Empty<object>();
        public bool AllowDrag { get; set; } = true;
    }

    public class DragRecordOverEventArgs : RoutedEventArgs
    {
        public object TargetRecord { get; set; }
        public DropPosition DropPosition { get; set; }
        public DragDropEffects Effects { get; set; }
    }

    public class DropRecordEventArgs : RoutedEventArgs
    {
        public object TargetRecord { get; set; }
        public DropPosition DropPosition { get; set; }
        public IDataObject Data { get; set; }
    }

    public class CompleteRecordDragDropEventArgs : RoutedEventArgs
    {
    }

    public class EditGridCellData
    {
        public object Row { get; set; }
    }

    public class TreeViewControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(TreeViewControl));

        readonly List<TreeListNode> selectedNodes = new List<TreeListNode>();

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string ChildNodesPath { get; set; }
        public string SortFieldName { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public bool AllowDragDrop { get; set; }
        public DataTemplateSelector NodeContentTemplateSelector { get; set; }
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public System.Collections.ObjectModel.ObservableCollection<object> SelectedItems { get; } = new System.Collections.ObjectModel.ObservableCollection<object>();

        public event TreeListSelectionChangedEventHandler SelectionChanged;
        public event EventHandler<TreeViewNodeFilterEventArgs> CustomNodeFilter;
        public event EventHandler<StartRecordDragEventArgs> StartRecordDrag;
        public event EventHandler<DragRecordOverEventArgs> DragRecordOver;
        public event EventHandler<DropRecordEventArgs> DropRecord;
        public event EventHandler<CompleteRecordDragDropEventArgs> CompleteRecordDragDrop;

        public IList<TreeListNode> GetSelectedNodes() => selectedNodes;

        public void SelectItem(object item)
        {
            if (item is TreeListNode node && !selectedNodes.Contains(node)) selectedNodes.Add(node);
        }

        public void UnselectItem(object item)
        {
            if (item is TreeListNode node) selectedNodes.Remove(node);
        }

        public void UnselectAll() => selectedNodes.Clear();
        public void RefreshData() { }
        public void BeginDataUpdate() { }
        public void EndDataUpdate() { }
        public void CollapseAllNodes() { }
        public void ExpandAllNodes() { }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    using System;
    using DevExpress.Xpf.Grid;

    public class TreeViewNodeFilterEventArgs : EventArgs
    {
        public TreeViewNodeFilterEventArgs(TreeListNode node) { Node = node; }

        public TreeListNode Node { get; }
        public bool Visible { get; set; } = true;
        public bool Handled { get; set; }
    }
}
