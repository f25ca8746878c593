// Stand-in for DevExpress WPF bars (DevExpress.Xpf.Bars, not served): the toolbar and its items that the desktop client's
// toolbar items (menus, favourites, inventory organization) use. ToolBarControl is a WPF tool bar, a bar item a WPF menu
// item (Content is its header, ItemClick is raised on its click). Only the members the parts call; no DevExpress bar
// behaviour (bar manager, customization, merging) is rebuilt.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    /// <summary>The toolbar: a WPF tool bar.</summary>
    public class ToolBarControl : ToolBar
    {
    }

    /// <summary>Handles a bar item's click.</summary>
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>The click of a bar item.</summary>
    public class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            this.Item = item;
        }

        /// <summary>The clicked item.</summary>
        public BarItem Item { get; }
    }

    /// <summary>A bar item: a WPF menu item whose header is Content.</summary>
    public partial class BarItem : MenuItem
    {
        /// <summary>The item's content (the menu item's header).</summary>
        public static readonly new DependencyProperty ContentProperty = HeaderProperty;

        /// <summary>The item's content (the menu item's header).</summary>
        public object Content
        {
            get => this.Header;
            set => this.Header = value;
        }

        /// <summary>The template of the item's glyph.</summary>
        public DataTemplate GlyphTemplate { get; set; }

        /// <summary>Raised when the item is clicked.</summary>
        public event ItemClickEventHandler ItemClick;

        protected override void OnClick()
        {
            base.OnClick();
            this.ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    /// <summary>A button on a bar.</summary>
    public class BarButtonItem : BarItem
    {
    }

    /// <summary>A sub menu on a bar: its items are the menu item's items.</summary>
    public class BarSubItem : BarItem
    {
    }
}
