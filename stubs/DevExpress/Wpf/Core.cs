// Stand-in for DevExpress WPF (DevExpress.Xpf.Core, not served): the core windows, dialogs and controls that the desktop
// client's parts use, each the nearest WPF control (DXWindow is a Window, DXTabControl a TabControl, ...). Only the
// members the parts call; no DevExpress behaviour (themes, skins, layout serialization) is rebuilt.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>The DevExpress window: a WPF window.</summary>
    public class DXWindow : Window
    {
    }

    /// <summary>The themed window: a WPF window.</summary>
    public class ThemedWindow : Window
    {
    }

    /// <summary>The tab control: a WPF tab control.</summary>
    public class DXTabControl : TabControl
    {
    }

    /// <summary>A tab of DXTabControl: a WPF tab item.</summary>
    public class DXTabItem : TabItem
    {
    }

    /// <summary>The message box: shows the WPF message box.</summary>
    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => MessageBox.Show(messageBoxText);

        public static MessageBoxResult Show(string messageBoxText, string caption) => MessageBox.Show(messageBoxText, caption);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) => MessageBox.Show(messageBoxText, caption, button);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) => MessageBox.Show(messageBoxText, caption, button, icon);

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) => MessageBox.Show(owner, messageBoxText, caption, button, icon);
    }
}
