// Stand-in for the DevExpress WPF suite (not served here): the menu items of DevExpress.Xpf.Bars as
// plain WPF content controls and a context menu; no bar is drawn.
namespace DevExpress.Xpf.Bars
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public class BarStaticItem : ContentControl { }

    [ContentProperty(nameof(Items))]
    public class BarSubItem : ContentControl
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    [ContentProperty(nameof(Items))]
    public class BarLinkContainerItem : ContentControl
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public class PopupMenu : ContextMenu
    {
        public event CancelEventHandler Opening;
    }

    public static class PopupMenuManager
    {
        public static void CloseAllPopups() { }
    }

    public static class BarManager
    {
        public static readonly DependencyProperty DXContextMenuProperty =
            DependencyProperty.RegisterAttached("DXContextMenu", typeof(PopupMenu), typeof(BarManager));

        public static PopupMenu GetDXContextMenu(DependencyObject obj) => (PopupMenu)obj.GetValue(DXContextMenuProperty);
        public static void SetDXContextMenu(DependencyObject obj, PopupMenu value) => obj.SetValue(DXContextMenuProperty, value);
    }
}
