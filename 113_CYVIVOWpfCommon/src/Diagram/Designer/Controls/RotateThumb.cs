/*
 * Thumb that rotates the designer item it is bound to through its DataContext. Drag start records
 * the item's rotation centre in canvas coordinates, the vector from that centre to the pointer,
 * and the current angle. Each drag delta turns only the item's resize decorator to the start angle
 * plus the swept angle; drag completion copies that angle onto the item, hides the decorator and
 * records an undo step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CYVIVO.Memento;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    public class RotateThumb : Thumb
    {
        DesignerItem _designerItem;
        DesignerCanvas _designer;

        // Center point of DesignerItem
        Point centerPoint;
        // Angle between center point of DesignerItem and start point while dragging
        double initialAngle;
        // Initial point
        Vector startVector;

        DesignerItem DesignerItem
        {
            get
            {
                // Resolved once from DataContext and cached; a later DataContext change is not
                // picked up.
                return _designerItem ?? (_designerItem = DataContext as DesignerItem);
            }
        }
        DesignerCanvas DesignerCanvas
        {
            get
            {
                // The item must sit directly on a DesignerCanvas; otherwise this is null and every
                // drag handler returns early.
                return _designer ?? (_designer = VisualTreeHelper.GetParent(DesignerItem) as DesignerCanvas);
            }
        }

        public RotateThumb()
        {
            DragDelta += new DragDeltaEventHandler(RotateThumb_DragDelta);
            DragStarted += RotateThumb_DragStarted;
            DragCompleted += RotateThumb_DragCompleted;
        }

        void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (DesignerCanvas == null) return;

            ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(DesignerItem);
            // Both decorator and item must carry a RotateTransform here; DragStarted creates one
            // on the item when missing.
            RotateTransform rotateTransformNew =(adorner.RenderTransform as RotateTransform);
            RotateTransform rotateTransformBack = (DesignerItem.RenderTransform as RotateTransform);
            double oldAngle = rotateTransformBack.Angle;
            double newAngle = rotateTransformNew.Angle;

            rotateTransformBack.Angle = newAngle;
            adorner.Visibility = Visibility.Hidden;

            // The undo and redo closures hold the two angles as captured locals, and each leaves
            // only this item selected.
            DesignerCanvas.MementoManager.AddCommand(new CustomCommand("旋转", (x) =>
            {
                (DesignerItem.RenderTransform as RotateTransform).Angle = newAngle;
                DesignerCanvas.SelectionService.ClearSelection();
                DesignerCanvas.SelectionService.AddToSelection(DesignerItem);
            }, x =>
            {
                (DesignerItem.RenderTransform as RotateTransform).Angle = oldAngle;
                DesignerCanvas.SelectionService.ClearSelection();
                DesignerCanvas.SelectionService.AddToSelection(DesignerItem);
            }));
        }

        void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (DesignerCanvas == null) return;

            // Calculate center point
            Point point = new Point(DesignerItem.Width * DesignerItem.RenderTransformOrigin.X, DesignerItem.Height * DesignerItem.RenderTransformOrigin.Y);
            centerPoint = DesignerItem.TranslatePoint(point, DesignerCanvas);

            // Calculate start vector from Thumb (at design-time placed top right from center)
            Point dragStartPoint = Mouse.GetPosition(DesignerCanvas);                  
            startVector = Point.Subtract(dragStartPoint, centerPoint);
            
            // Get initial angle
            RotateTransform rotateTransform = DesignerItem.RenderTransform as RotateTransform;

            // Any RenderTransform that is not a RotateTransform is replaced too, and the drag then
            // starts from 0 degrees.
            if (rotateTransform == null)
            {
                // Set rotateTransform if RenderTransform was still null
                DesignerItem.RenderTransform = new RotateTransform(0);
                initialAngle = 0;
            }
            else
            {
                initialAngle = rotateTransform.Angle;
            }
        }

        void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (DesignerCanvas == null) return;
            // Calculate drag vector
            Point dragPoint = Mouse.GetPosition(DesignerCanvas);
            // Measured against the vector fixed at drag start, so the angle is the total sweep
            // since the drag began, not the step since the last delta.
            Vector deltaVector = Point.Subtract(dragPoint, centerPoint);

            // Calculate angle between drag vector and starting vector (or last vector)
            double angle = Vector.AngleBetween(startVector, deltaVector);

            // Set Value in Degrees
            ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(DesignerItem);
            adorner.Visibility = Visibility.Visible;
            (adorner.RenderTransform as RotateTransform).Angle = initialAngle + System.Math.Round(angle, 0);
        }
    }
}
