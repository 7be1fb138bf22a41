// Stand-in for the DevExpress WPF suite (not served here): the menu items of DevExpress.Xpf.Bars as
// plain WPF menu items and content controls and a context menu; no bar is drawn. A link container
// lists its items in place within the popup, a sub item opens them as a submenu, and a click on an
// item, like PopupMenuManager.CloseAllPopups, closes the popup.
namespace DevExpress.Xpf.Bars
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public class BarStaticItem : ContentControl { }

    public class BarButtonItem : MenuItem
    {
        public object Content { get => Header; set => Header = value; }
    }

    public class BarSubItem : MenuItem
    {
        public BarSubItem()
        {
            // The submenu closes with the popup holding this item.
            IsVisibleChanged += (_, _) => { if (!IsVisible) IsSubmenuOpen = false; };
        }

        public object Content { get => Header; set => Header = value; }
    }

    [ContentProperty(nameof(Items))]
    public class BarLinkContainerItem : ContentControl
    {
        private readonly ItemsControl _items = new ItemsControl();

        public BarLinkContainerItem()
        {
            Content = _items;
        }

        public ItemCollection Items => _items.Items;
    }

    public class PopupMenu : ContextMenu
    {
        internal static readonly List<PopupMenu> Open = new List<PopupMenu>();

        public PopupMenu()
        {
            AddHandler(MenuItem.ClickEvent, new RoutedEventHandler((_, _) => IsOpen = false));
        }

        public event CancelEventHandler Opening;

        /// <summary>
        /// Raises Opening; true when a handler cancels the opening.
        /// </summary>
        internal bool RaiseOpening()
        {
            var e = new CancelEventArgs();
            Opening?.Invoke(this, e);
            return e.Cancel;
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is BarLinkContainerItem || base.IsItemItsOwnContainerOverride(item);

        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);
            Open.Add(this);
        }

        protected override void OnClosed(RoutedEventArgs e)
        {
            base.OnClosed(e);
            Open.Remove(this);
        }
    }

    public static class PopupMenuManager
    {
        public static void CloseAllPopups()
        {
            foreach (var menu in PopupMenu.Open.ToList()) menu.IsOpen = false;
        }
    }

    public static class BarManager
    {
        public static readonly DependencyProperty DXContextMenuProperty =
            DependencyProperty.RegisterAttached("DXContextMenu", typeof(PopupMenu), typeof(BarManager));

        public static PopupMenu GetDXContextMenu(DependencyObject obj) => (PopupMenu)obj.GetValue(DXContextMenuProperty);
        public static void SetDXContextMenu(DependencyObject obj, PopupMenu value) => obj.SetValue(DXContextMenuProperty, value);
    }
}
