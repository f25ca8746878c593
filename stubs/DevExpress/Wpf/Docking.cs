// Stand-in for DevExpress WPF docking (DevExpress.Xpf.Docking, not served): the dock layout that the desktop client's
// menu screen arranges its panels in. The manager is a content control, a layout group a stack panel of its panels, a
// panel a content control. Only the members the parts call; no DevExpress docking behaviour (floating, auto-hide,
// splitters, layout serialization) is rebuilt.
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    /// <summary>The dock layout manager: a content control holding the root group.</summary>
    public class DockLayoutManager : ContentControl
    {
    }

    /// <summary>A layout group: a stack panel of panels (Orientation is the stack's).</summary>
    public class LayoutGroup : StackPanel
    {
    }

    /// <summary>A layout panel: a content control.</summary>
    public class LayoutPanel : ContentControl
    {
        /// <summary>Whether the caption is shown.</summary>
        public bool ShowCaption { get; set; } = true;

        /// <summary>Whether the panel can be closed.</summary>
        public bool AllowClose { get; set; } = true;
    }
}
