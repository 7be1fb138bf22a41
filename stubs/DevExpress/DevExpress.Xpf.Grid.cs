// Stand-in for the DevExpress WPF suite (not served here): the tree view control and its node,
// selection, filter and drag/drop event types of DevExpress.Xpf.Grid. The tree draws nothing of its
// own but lets the program's code run as the suite's tree would: it builds a node per item of
// ItemsSource (children through ChildNodesPath, sorted by SortFieldName, IsVisible from
// CustomNodeFilter) and again on RefreshData, EndDataUpdate and a change of any of those
// collections; WPF's TreeView shows the visible nodes, each header templated by
// NodeContentTemplateSelector over an EditGridCellData whose Row is the item. A click on a header
// selects its node (Ctrl adds or removes), a drag of the selection raises the record drag events,
// and a right click on a row selects it (alone, unless already selected), gives the context menu
// that row's EditGridCellData and raises its Opening.
namespace DevExpress.Xpf.Grid
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using DevExpress.Xpf.Bars;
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

    public class TreeViewControl : ContentControl
    {
        // The record drag args carry this event, as WPF lets Handled be set only on args that have one.
        internal static readonly RoutedEvent RecordDragDropEvent = EventManager.RegisterRoutedEvent(nameof(RecordDragDropEvent), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(TreeViewControl));

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(TreeViewControl), new PropertyMetadata(null, (d, _) => ((TreeViewControl)d).RefreshData()));

        readonly List<TreeListNode> selectedNodes = new List<TreeListNode>();
        readonly TreeView view = new TreeView();
        readonly HashSet<object> expanded = new HashSet<object>(ReferenceEqualityComparer.Instance);
        readonly List<INotifyCollectionChanged> watched = new List<INotifyCollectionChanged>();
        Dictionary<object, TreeListNode> nodeOf = new Dictionary<object, TreeListNode>(ReferenceEqualityComparer.Instance);
        int dataUpdates;
        bool pressed;
        bool editingText;
        TreeListNode pendingNode;
        Point pressedAt;

        public TreeViewControl()
        {
            Content = view;
            // The rows handle their own clicks first (focus, text boxes); the selection follows them.
            // A press is text editing only in a text box that had the keyboard focus before it.
            view.PreviewMouseLeftButtonDown += (_, e) => editingText = Up(e.OriginalSource, d => d is TextBoxBase || d is TreeViewItem) is TextBoxBase { IsKeyboardFocusWithin: true };
            view.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnRowMouseDown), true);
            view.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnRowMouseUp), true);
            view.PreviewMouseMove += OnRowMouseMove;
            view.PreviewMouseRightButtonUp += OnRowRightClick;
            view.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler((_, e) => expanded.Add(((TreeListNode)((FrameworkElement)e.OriginalSource).Tag).Content)));
            view.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler((_, e) => expanded.Remove(((TreeListNode)((FrameworkElement)e.OriginalSource).Tag).Content)));
            view.DragOver += OnDragOver;
            view.Drop += OnDrop;
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string ChildNodesPath { get; set; }
        public string SortFieldName { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public bool AllowDragDrop { get => view.AllowDrop; set => view.AllowDrop = value; }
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
            if (item is TreeListNode node && !selectedNodes.Contains(node))
            {
                selectedNodes.Add(node);
                OnSelectionChanged(CollectionChangeAction.Add, node);
            }
        }

        public void UnselectItem(object item)
        {
            if (item is TreeListNode node && selectedNodes.Remove(node)) OnSelectionChanged(CollectionChangeAction.Remove, node);
        }

        public void UnselectAll()
        {
            selectedNodes.Clear();
            OnSelectionChanged(CollectionChangeAction.Refresh, null);
        }

        /// <summary>
        /// Builds the nodes again, keeping the node (and so its selection) of every item still
        /// there, and shows the visible ones.
        /// </summary>
        public void RefreshData()
        {
            if (dataUpdates > 0) return;
            foreach (var collection in watched) collection.CollectionChanged -= OnItemsChanged;
            watched.Clear();
            var old = nodeOf;
            nodeOf = new Dictionary<object, TreeListNode>(ReferenceEqualityComparer.Instance);
            Nodes.Clear();
            Nodes.AddRange(Build(ItemsSource, old));
            selectedNodes.RemoveAll(node => !nodeOf.TryGetValue(node.Content, out var kept) || kept != node);
            view.Items.Clear();
            foreach (var node in Nodes.Where(node => node.IsVisible)) view.Items.Add(Row(node));
            ShowSelection();
        }

        public void BeginDataUpdate() => dataUpdates++;

        public void EndDataUpdate()
        {
            if (--dataUpdates == 0) RefreshData();
        }

        public void CollapseAllNodes()
        {
            foreach (var row in Rows(view)) row.IsExpanded = false;
        }

        public void ExpandAllNodes()
        {
            foreach (var row in Rows(view)) row.IsExpanded = true;
        }

        /// <summary>
        /// The menu asked for on a row (a right click there goes through OnRowRightClick) hands the
        /// popup that row's cell data and raises its Opening; off the rows no menu opens.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);
            if (ContextMenu is not PopupMenu menu) return;
            if (Up(e.OriginalSource, d => d is TreeViewItem) is not TreeViewItem row)
            {
                e.Handled = true;
                return;
            }
            menu.DataContext = new EditGridCellData { Row = ((TreeListNode)row.Tag).Content };
            e.Handled = menu.RaiseOpening();
        }

        private List<TreeListNode> Build(IEnumerable items, Dictionary<object, TreeListNode> old)
        {
            var nodes = new List<TreeListNode>();
            if (items == null) return nodes;
            if (items is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged += OnItemsChanged;
                watched.Add(collection);
            }
            var sorted = items.Cast<object>();
            if (SortOrder != ColumnSortOrder.None && SortFieldName != null)
            {
                Func<object, object> key = item => item.GetType().GetProperty(SortFieldName)?.GetValue(item);
                sorted = SortOrder == ColumnSortOrder.Ascending ? sorted.OrderBy(key, Comparer<object>.Default) : sorted.OrderByDescending(key, Comparer<object>.Default);
            }
            foreach (var item in sorted.ToList())
            {
                var node = old.GetValueOrDefault(item) ?? new TreeListNode { Content = item };
                nodeOf[item] = node;
                node.Nodes.Clear();
                node.Nodes.AddRange(Build(ChildNodesPath == null ? null : item.GetType().GetProperty(ChildNodesPath)?.GetValue(item) as IEnumerable, old));
                var filter = new TreeViewNodeFilterEventArgs(node);
                CustomNodeFilter?.Invoke(this, filter);
                node.IsVisible = !filter.Handled || filter.Visible;
                nodes.Add(node);
            }
            return nodes;
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => RefreshData();

        private TreeViewItem Row(TreeListNode node)
        {
            var row = new TreeViewItem
            {
                Header = new EditGridCellData { Row = node.Content },
                HeaderTemplateSelector = NodeContentTemplateSelector,
                IsExpanded = expanded.Contains(node.Content),
                Tag = node,
            };
            foreach (var child in node.Nodes.Where(child => child.IsVisible)) row.Items.Add(Row(child));
            return row;
        }

        private static IEnumerable<TreeViewItem> Rows(ItemsControl parent) =>
            parent.Items.OfType<TreeViewItem>().SelectMany(row => Rows(row).Prepend(row));

        /// <summary>
        /// Selected rows are highlighted; the TreeView's own single selection is kept off the others.
        /// </summary>
        private void ShowSelection()
        {
            foreach (var row in Rows(view))
            {
                if (selectedNodes.Contains((TreeListNode)row.Tag))
                {
                    row.Background = SystemColors.HighlightBrush;
                    continue;
                }
                row.ClearValue(BackgroundProperty);
                if (row.IsSelected) row.IsSelected = false;
            }
            SelectedItems.Clear();
            foreach (var node in selectedNodes) SelectedItems.Add(node.Content);
        }

        private void OnSelectionChanged(CollectionChangeAction action, TreeListNode node)
        {
            ShowSelection();
            SelectionChanged?.Invoke(this, new TreeListSelectionChangedEventArgs(action, node));
        }

        private void SelectOnly(TreeListNode node)
        {
            selectedNodes.Clear();
            selectedNodes.Add(node);
            OnSelectionChanged(CollectionChangeAction.Refresh, null);
        }

        /// <summary>
        /// A press on a row header selects that row alone, or with Ctrl adds or removes it. A press
        /// on a row of a larger selection keeps the selection for a drag until the button is let go.
        /// </summary>
        private void OnRowMouseDown(object sender, MouseButtonEventArgs e)
        {
            var row = HeaderRow(e.OriginalSource);
            if (row == null) return;
            var node = (TreeListNode)row.Tag;
            pendingNode = null;
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (selectedNodes.Contains(node)) UnselectItem(node);
                else SelectItem(node);
            }
            else if (selectedNodes.Contains(node) && selectedNodes.Count > 1) pendingNode = node;
            else SelectOnly(node);
            // Pressing in the text box being edited selects its text rather than dragging the row.
            pressed = AllowDragDrop && !editingText && selectedNodes.Contains(node);
            pressedAt = e.GetPosition(view);
        }

        private void OnRowMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (pendingNode != null) SelectOnly(pendingNode);
            pendingNode = null;
            pressed = false;
        }

        /// <summary>
        /// Moving the pressed row past the drag distance drags the selected records, unless a
        /// StartRecordDrag handler forbids it.
        /// </summary>
        private void OnRowMouseMove(object sender, MouseEventArgs e)
        {
            if (!pressed || e.LeftButton != MouseButtonState.Pressed) return;
            var moved = e.GetPosition(view) - pressedAt;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            pressed = false;
            pendingNode = null;
            var start = new StartRecordDragEventArgs { RoutedEvent = RecordDragDropEvent, Records = selectedNodes.Select(node => node.Content).ToArray() };
            StartRecordDrag?.Invoke(this, start);
            if (!start.AllowDrag) return;
            DragDrop.DoDragDrop(view, new DataObject(typeof(RecordDragDropData), new RecordDragDropData(start.Records)), DragDropEffects.Move);
            CompleteRecordDragDrop?.Invoke(this, new CompleteRecordDragDropEventArgs { RoutedEvent = RecordDragDropEvent });
        }

        /// <summary>
        /// A right click anywhere on a row, its text boxes too, opens the popup for that row in place
        /// of a text box's own menu, first selecting the row alone unless it is already selected.
        /// </summary>
        private void OnRowRightClick(object sender, MouseButtonEventArgs e)
        {
            if (ContextMenu is not PopupMenu menu || Up(e.OriginalSource, d => d is TreeViewItem) is not TreeViewItem row) return;
            e.Handled = true;
            var node = (TreeListNode)row.Tag;
            if (!selectedNodes.Contains(node)) SelectOnly(node);
            menu.DataContext = new EditGridCellData { Row = node.Content };
            if (menu.RaiseOpening()) return;
            menu.PlacementTarget = this;
            menu.IsOpen = true;
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
            e.Effects = DragDropEffects.None;
            if (!e.Data.GetDataPresent(typeof(RecordDragDropData))) return;
            var (target, position) = DropTarget(e);
            var over = new DragRecordOverEventArgs { RoutedEvent = RecordDragDropEvent, TargetRecord = target, DropPosition = position, Effects = DragDropEffects.Move };
            DragRecordOver?.Invoke(this, over);
            e.Effects = over.Effects;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            if (!e.Data.GetDataPresent(typeof(RecordDragDropData))) return;
            var (target, position) = DropTarget(e);
            DropRecord?.Invoke(this, new DropRecordEventArgs { RoutedEvent = RecordDragDropEvent, TargetRecord = target, DropPosition = position, Data = e.Data });
        }

        /// <summary>
        /// The row under the pointer and where on its header: the top quarter drops before it, the
        /// bottom quarter after it, the middle inside it. Off the rows there is no target.
        /// </summary>
        private (object, DropPosition) DropTarget(DragEventArgs e)
        {
            if (Up(e.OriginalSource, d => d is TreeViewItem) is not TreeViewItem row) return (null, DropPosition.After);
            var header = row.Template?.FindName("PART_Header", row) as FrameworkElement ?? row;
            double y = e.GetPosition(header).Y / header.ActualHeight;
            var position = y < 0.25 ? DropPosition.Before : y > 0.75 ? DropPosition.After : DropPosition.Inside;
            return (((TreeListNode)row.Tag).Content, position);
        }

        /// <summary>
        /// The row whose header holds the element, or null for an expander or empty space.
        /// </summary>
        private static TreeViewItem HeaderRow(object source) =>
            (Up(source, d => d is TreeViewItem || d is ContentPresenter { TemplatedParent: TreeViewItem }) as ContentPresenter)?.TemplatedParent as TreeViewItem;

        private static DependencyObject Up(object source, Func<DependencyObject, bool> match)
        {
            var d = source as DependencyObject;
            while (d != null && !match(d)) d = d is ContentElement ? LogicalTreeHelper.GetParent(d) : VisualTreeHelper.GetParent(d);
            return d;
        }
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
