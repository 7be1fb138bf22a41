// Stand-in for the DevExpress WPF suite (not served here): the menu items of DevExpress.Xpf.Bars as
// plain WPF content controls and a context menu; no bar is drawn.
namespace DevExpress.Xpf.Bars
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public abstract class BarItem : ContentControl
    {
        public object Command { get; set; }
        public object CommandParameter { get; set; }
    }

    public class BarButtonItem : BarItem { }

    public class BarCheckItem : BarItem
    {
        public bool? IsChecked { get; set; }
    }

    public class BarStaticItem : BarItem { }

    [ContentProperty(nameof(Items))]
    public class BarSubItem : BarItem
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    [ContentProperty(nameof(Items))]
    public class BarLinkContainerItem : BarItem
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    [ContentProperty(nameof(Items))]
    public class PopupMenu : ContextMenu
    {
        public event CancelEventHandler Opening;
    }

    public static class PopupMenuManager
    {
        public static void CloseAllPopups() { }
    }

    public class BarManager : Control
    {
        public static readonly DependencyProperty DXContextMenuProperty =
            DependencyProperty.RegisterAttached("DXContextMenu", typeof(PopupMenu), typeof(BarManager));

        public static PopupMenu GetDXContextMenu(DependencyObject obj) => (PopupMenu)obj.GetValue(DXContextMenuProperty);
        public static void SetDXContextMenu(DependencyObject obj, PopupMenu value) => obj.SetValue(DXContextMenuProperty, value);
    }
}
