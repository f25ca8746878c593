/*
 * Shows one ResizeRotateChrome over a ContentControl as its adorner. The chrome's DataContext is
 * set to that control, so the chrome's bindings act on the adorned item. The VisualCollection
 * makes the chrome the adorner's only visual child. ArrangeOverride stretches the chrome over the
 * whole adorner area.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    public class ResizeRotateAdorner : Adorner {
        System.Windows.Media.VisualCollection visuals;
        ResizeRotateChrome chrome;

        protected override int VisualChildrenCount {
            get { return visuals.Count; }
        }

        public ResizeRotateAdorner(ContentControl designerItem) : base(designerItem) {
            this.SnapsToDevicePixels = true;

            chrome = new ResizeRotateChrome();
            chrome.DataContext = designerItem;

            visuals = new System.Windows.Media.VisualCollection(this);
            visuals.Add(chrome);
        }

        protected override Size ArrangeOverride(Size arrangeBounds) {
            chrome.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }


        protected override Visual GetVisualChild(int index) {
            return visuals[index];
        }

    }
}
