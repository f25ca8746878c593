// Stand-in for DevExpress WPF (DevExpress.Xpf.Core, not served): the buttons that 030's screens use, each a WPF button.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>The DevExpress button: a WPF button.</summary>
    public class SimpleButton : Button
    {
    }

    /// <summary>The touch-screen button of the produce-task screens: a WPF button.</summary>
    public class XPFButton : Button
    {
    }
}

namespace DevExpress.Xpf.Core
{
    /// <summary>The items control of the touch-screen dialogs (their row of buttons): a WPF items control.</summary>
    public class XPFItemsControl : System.Windows.Controls.ItemsControl
    {
    }
}
