/*
 * Adorner that overlays one SizeChrome on a control, with the control as the chrome's data
 * context; ResizeThumb places one over the resize decorator while a drag is in progress.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    public class SizeAdorner : Adorner
    {
        SizeChrome chrome;
        VisualCollection visuals;
        Control designerItem;

        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        public SizeAdorner(Control designerItem)
            : base(designerItem)
        {
            SnapsToDevicePixels = true;
            this.designerItem = designerItem;
            chrome = new SizeChrome();
            chrome.DataContext = designerItem;

            visuals = new VisualCollection(this);
            visuals.Add(chrome);
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The chrome is stretched over the whole adorned area, so it tracks the control's size
            // on every arrange.
            chrome.Arrange(new Rect(new Point(0, 0), arrangeBounds));
            return arrangeBounds;
        }
    }
}
