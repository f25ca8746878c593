// Stand-in for the parts of DevExpress WinForms (DevExpress.XtraEditors, DevExpress.Utils) that 088's Gantt control
// uses: DevExpress is not served by any registry here. Only the members 088 calls; each hands on to the WinForms
// scroll bar, panel and tooltip.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// The common base of the editors' scroll bars, as an event's sender (its Value). The bars below are the WinForms
    /// ones, whose common base is System.Windows.Forms.ScrollBar: only a bar derived from this one is a ScrollBarBase.
    /// </summary>
    public abstract class ScrollBarBase : ScrollBar
    {
    }

    /// <summary>The horizontal scroll bar: the WinForms one.</summary>
    public class HScrollBar : System.Windows.Forms.HScrollBar
    {
        /// <summary>Whether the bar takes the system's scroll bar height (the WinForms bar always does).</summary>
        public bool ScrollBarAutoSize { get; set; }
    }

    /// <summary>The vertical scroll bar: the WinForms one.</summary>
    public class VScrollBar : System.Windows.Forms.VScrollBar
    {
        /// <summary>Whether the bar takes the system's scroll bar width (the WinForms bar always does).</summary>
        public bool ScrollBarAutoSize { get; set; }
    }

    /// <summary>A bordered panel: the WinForms panel with a single border.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}

namespace DevExpress.Utils
{
    public enum ToolTipLocation
    {
        BottomLeft,
        TopCenter
    }

    public enum ToolTipType
    {
        Standard,
        SuperTip
    }

    /// <summary>Font and colour of a tooltip's text, and which of them are set.</summary>
    public class AppearanceObject
    {
        public Font Font { get; set; }

        public Color ForeColor { get; set; }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }

        public bool UseForeColor { get; set; }
    }

    /// <summary>What one hint shows: its text, kind and place.</summary>
    public class ToolTipControllerShowEventArgs
    {
        public string ToolTip { get; set; }

        public ToolTipType ToolTipType { get; set; }

        public ToolTipLocation ToolTipLocation { get; set; }
    }

    /// <summary>Shows hints through a WinForms tooltip.</summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip _toolTip = new ToolTip();

        public ToolTipController(IContainer container)
        {
            container?.Add(this);
        }

        public bool AllowHtmlText { get; set; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public AppearanceObject AppearanceTitle { get; } = new AppearanceObject();

        public bool Rounded { get; set; }

        public bool ShowBeak
        {
            get => _toolTip.IsBalloon;
            set => _toolTip.IsBalloon = value;
        }

        public ToolTipLocation ToolTipLocation { get; set; }

        public ToolTipType ToolTipType { get; set; }

        public ToolTipControllerShowEventArgs CreateShowArgs()
        {
            return new ToolTipControllerShowEventArgs { ToolTipType = ToolTipType, ToolTipLocation = ToolTipLocation };
        }

        /// <summary>Shows the hint at a screen point, over the active form, for five seconds.</summary>
        public void ShowHint(ToolTipControllerShowEventArgs args, Point screenPoint)
        {
            var form = Form.ActiveForm;
            if (form == null || args == null) return;
            _toolTip.Show(args.ToolTip, form, form.PointToClient(screenPoint), 5000);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
