/*
 * Thumb that resizes the selected designer items by dragging one edge, the edge being chosen by
 * the thumb's own VerticalAlignment and HorizontalAlignment. While dragging, only each item's
 * ResizeRotateDecorator is moved and scaled and a SizeAdorner shows the size; the items keep their
 * old bounds. On completion every visible decorator's bounds are copied onto its owner, the
 * decorators are hidden, and old and new bounds go into one undo command. Visibility carries state
 * between the handlers: a decorator is committed only if a handler made it Visible during this
 * drag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using CYVIVO.Memento;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// Size display added to the canvas adorner layer at drag start and removed at drag
        /// completion.
        /// </summary>
        Adorner _sizeAdorner;
        DesignerItem _designerItem;
        DesignerCanvas _designer;

        DesignerItem DesignerItem
        {
            get
            {
                // Resolved once from DataContext and cached for the thumb's lifetime.
                return _designerItem ?? (_designerItem = DataContext as DesignerItem);
            }
        }
        DesignerCanvas DesignerCanvas
        {
            get
            {
                // Null unless the item's visual parent is a DesignerCanvas, in which case every
                // handler returns at once.
                return _designer ?? (_designer = VisualTreeHelper.GetParent(DesignerItem) as DesignerCanvas);
            }
        }

        public ResizeThumb()
        {
            DragStarted += new DragStartedEventHandler(this.ResizeThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(this.ResizeThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(this.ResizeThumb_DragCompleted);
        }

        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (DesignerCanvas == null) return;

            var adornerLayer = AdornerLayer.GetAdornerLayer(DesignerCanvas);
            if (adornerLayer != null)
            {
                // The SizeAdorner decorates the dragged item's decorator rather than the item, so
                // it follows the live size during the drag.
                var adorner = ResizeRotateDecorator.Get(DesignerItem);
                adorner.Visibility = Visibility.Visible;
                _sizeAdorner = new SizeAdorner(adorner);
                adornerLayer.Add(_sizeAdorner);
            }
            // Group members of every selected item are made Visible as well, which puts them into
            // the completion step even if no delta touches them.
            foreach (var item in DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>())
            {
                foreach (DesignerItem groupItem in DesignerCanvas.SelectionService.GetGroupMembers(item))
                {
                    ResizeRotateDecorator.Get(groupItem).Visibility = Visibility.Visible;
                }
            }
        }

        void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (DesignerCanvas == null) return;
            List<ResizeSnapshop> snapshops = new List<ResizeSnapshop>();

            // Scans all decorators on the canvas, not only the selection, and takes those left
            // Visible by this drag.
            foreach (ResizeRotateDecorator adorner in DesignerCanvas.Children.OfType<ResizeRotateDecorator>().Where(p => p.Visibility == Visibility.Visible))
            {
                ResizeSnapshop snapshop = new ResizeSnapshop();
                snapshop.Target = adorner.Owner;
                // Old bounds are read before the owner is overwritten from the decorator; swapping
                // these steps would store the new bounds twice.
                snapshop.OldSize = new Size(adorner.Owner.Width, adorner.Owner.Height);
                snapshop.OldLocation = new System.Windows.Point(Canvas.GetLeft(adorner.Owner), Canvas.GetTop(adorner.Owner));

                Canvas.SetLeft(adorner.Owner, Canvas.GetLeft(adorner));
                Canvas.SetTop(adorner.Owner, Canvas.GetTop(adorner));
                adorner.Owner.Width = adorner.Width;
                adorner.Owner.Height = adorner.Height;
                // Hidden rather than Collapsed, so the decorator keeps taking part in layout. Only
                // decorators made Visible again by the next drag get picked up when it completes.
                adorner.Visibility = Visibility.Hidden;

                snapshop.Size = new Size(adorner.Owner.Width, adorner.Owner.Height);
                snapshop.Location = new System.Windows.Point(Canvas.GetLeft(adorner.Owner), Canvas.GetTop(adorner.Owner));
                snapshops.Add(snapshop);
            }
            if (_sizeAdorner != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(DesignerCanvas);
                if (adornerLayer != null)
                    adornerLayer.Remove(_sizeAdorner);
                _sizeAdorner = null;
            }
            // Redo reapplies the new bounds and undo the old ones; both clear the selection,
            // reselect exactly the snapshotted items, and share the snapshots list built above.
            DesignerCanvas.MementoManager.AddCommand(new CustomCommand("修改大小", x =>
            {
                DesignerCanvas.SelectionService.ClearSelection();
                foreach (ResizeSnapshop snapshop in snapshops)
                {
                    Canvas.SetLeft(snapshop.Target, snapshop.Location.X);
                    Canvas.SetTop(snapshop.Target, snapshop.Location.Y);
                    snapshop.Target.Width = snapshop.Size.Width;
                    snapshop.Target.Height = snapshop.Size.Height;
                    DesignerCanvas.SelectionService.AddToSelection(snapshop.Target);
                }
            }, x =>
            {
                DesignerCanvas.SelectionService.ClearSelection();
                foreach (ResizeSnapshop snapshop in snapshops)
                {
                    Canvas.SetLeft(snapshop.Target, snapshop.OldLocation.X);
                    Canvas.SetTop(snapshop.Target, snapshop.OldLocation.Y);
                    snapshop.Target.Width = snapshop.OldSize.Width;
                    snapshop.Target.Height = snapshop.OldSize.Height;
                    DesignerCanvas.SelectionService.AddToSelection(snapshop.Target);
                }
            }));
        }

        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Resizing only starts from a selected item, and then every selected item follows.
            if (DesignerCanvas == null || DesignerItem.IsSelected == false) return;

            var selectedItems = DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
            double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;

            // using mouse displacement change item size 使用鼠标位移调整元素大小
            CalculateDragLimits(selectedItems, out minLeft, out minTop, out minDeltaHorizontal, out minDeltaVertical);

            foreach (var item in selectedItems)
            {
                if (item == null) continue;
                // Only items with an empty ParentID drive a resize here; members returned by
                // GetGroupMembers are scaled inside the Drag helpers.
                if (item.ParentID != Guid.Empty) continue;
                ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(item);
                adorner.Visibility = Visibility.Visible;

                double newWidth, newHeight;

                switch (VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        // The clamped value is a shrink amount, at most the shrink room from
                        // CalculateDragLimits and at least -minTop. Because it adds back the
                        // decorator's difference from the item, the resulting height is the item's
                        // height minus the vertical change: item and decorator both 100 high with
                        // a change of 20 give scale 0.8 and a height of 80.
                        newHeight = Math.Min(Math.Max(-minTop, adorner.ActualHeight - item.ActualHeight + e.VerticalChange), minDeltaVertical);
                        double scaleVertical = (adorner.ActualHeight - newHeight) / adorner.ActualHeight;
                        DragTop(scaleVertical, item, DesignerCanvas.SelectionService);
                        break;
                    case VerticalAlignment.Bottom:
                        // temp is the target height, the item's height plus the vertical change
                        // unless the shrink limit clamps it, e.g. 100 + 15 = 115.
                        newHeight = Math.Min(adorner.ActualHeight - item.ActualHeight - e.VerticalChange, minDeltaVertical);
                        var temp = adorner.ActualHeight - newHeight;
                        // Snapping is skipped only when Shift alone is held; Shift together with
                        // another modifier still snaps.
                        if (DesignerCanvas.SnapToGrid && Keyboard.Modifiers != ModifierKeys.Shift)//步进
                        {
                            var y = Canvas.GetTop(item);
                            var offsetY = y- DesignerCanvas.GridCellMargin.Top;
                            // Rounds the bottom edge down onto a grid line counted from the top
                            // grid margin: top 37, margin 5, height 70 and VStep 10 give offset
                            // 32, then floor(102 / 10) * 10 - 32 = 68.
                            temp = Math.Floor((offsetY + temp) / DesignerCanvas.VStep) * DesignerCanvas.VStep - offsetY;//求y高度最接近变化的(向下)倍数
                            // A snapped height under 5 is raised to reach the first grid line more
                            // than one unit below the top edge; with offset 32 that is floor(43 /
                            // 10) * 10 - 32 = 8.
                            if (temp < 5)
                            {
                                var firstGridLineHeight = Math.Floor((offsetY + DesignerCanvas.VStep + 1) / DesignerCanvas.VStep) * DesignerCanvas.VStep - offsetY;
                                if(temp < firstGridLineHeight)
                                {
                                    temp = firstGridLineHeight;
                                }
                            }
                        }
                        newHeight = temp;
                        // Both grid margins are taken off the height even without snapping, so the
                        // decorator ends up temp minus the top and bottom margins; dividing by its
                        // current height gives the scale DragBottom applies.
                        double scaleVertical2 = (newHeight - DesignerCanvas.GridCellMargin.Bottom - DesignerCanvas.GridCellMargin.Top) / adorner.ActualHeight;
                        DragBottom(scaleVertical2, item, DesignerCanvas.SelectionService);
                        break;
                }
                switch (HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        // Same shrink-amount scheme as the top edge, clamped by minLeft and the
                        // horizontal limit.
                        newWidth = Math.Min(Math.Max(-minLeft, adorner.ActualWidth - item.ActualWidth + e.HorizontalChange), minDeltaHorizontal);
                        double scaleHorizontal = (adorner.ActualWidth - newWidth) / adorner.ActualWidth;
                        DragLeft(scaleHorizontal, item, DesignerCanvas.SelectionService);
                        break;
                    case HorizontalAlignment.Right:
                        newWidth = Math.Min(adorner.ActualWidth - item.ActualWidth - e.HorizontalChange, minDeltaHorizontal);
                        var tempWidth = adorner.ActualWidth - newWidth;
                        if (DesignerCanvas.SnapToGrid && Keyboard.Modifiers != ModifierKeys.Shift)//步进
                        {
                            var x = Canvas.GetLeft(adorner);
                            var offsetX = x- DesignerCanvas.GridCellMargin.Left;
                            tempWidth = Math.Floor((offsetX + tempWidth ) / DesignerCanvas.HStep) * DesignerCanvas.HStep - offsetX;//求x宽度最接近变化的(向下)倍数
                            if (tempWidth < 5)
                            {
                                var firstGridLineWidth = Math.Floor((offsetX + DesignerCanvas.HStep + 1) / DesignerCanvas.HStep) * DesignerCanvas.HStep - offsetX;
                                if (tempWidth < firstGridLineWidth)
                                {
                                    tempWidth = firstGridLineWidth;
                                }
                            }
                        }
                        newWidth = tempWidth;
                        double scaleHorizontal2 = (newWidth - DesignerCanvas.GridCellMargin.Right - DesignerCanvas.GridCellMargin.Left) / adorner.ActualWidth;
                        DragRight(scaleHorizontal2, item, DesignerCanvas.SelectionService);
                        break;
                }
            }
            // Marking the routed event handled stops it from reaching drag handlers higher in the
            // tree.
            e.Handled = true;
        }

        /// <summary>
        /// Keeps the item's right edge (from item.Width) fixed: each group member's decorator left
        /// moves away from it by its distance times (scale - 1), and its width is scaled. With
        /// right 150, left 50 and scale 1.2 the offset is 20, so left moves to 30 and a 100-wide
        /// decorator becomes 120.
        /// </summary>
        void DragLeft(double scale, DesignerItem item, SelectionService selectionService)
        {
            IEnumerable<DesignerItem> groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();

            double right = Canvas.GetLeft(item) + item.Width;
            foreach (DesignerItem groupItem in groupItems)
            {
                ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(groupItem);
                adorner.Visibility = Visibility.Visible;
                double left = Canvas.GetLeft(adorner);
                double offset = (right - left) * (scale - 1);
                Canvas.SetLeft(adorner, left - offset);
                adorner.Width = adorner.ActualWidth * scale;
            }
        }

        /// <summary>
        /// Vertical counterpart of DragLeft, anchored at the item's bottom edge.
        /// </summary>
        void DragTop(double scale, DesignerItem item, SelectionService selectionService)
        {
            IEnumerable<DesignerItem> groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();
            double bottom = Canvas.GetTop(item) + item.Height;
            foreach (DesignerItem groupItem in groupItems)
            {
                ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(groupItem);
                adorner.Visibility = Visibility.Visible;
                double top = Canvas.GetTop(adorner);
                double offset = (bottom - top) * (scale - 1);
                Canvas.SetTop(adorner, top - offset);
                adorner.Height = adorner.ActualHeight * scale;
            }
        }

        /// <summary>
        /// Anchors the item's left edge: each member decorator's left moves by its distance from
        /// that edge times (scale - 1), and its width is scaled. Example: item left 0, member left
        /// 50, scale 1.5 moves the member to 75 and a 40 width to 60.
        /// </summary>
        void DragRight(double scale, DesignerItem item, SelectionService selectionService)
        {
            IEnumerable<DesignerItem> groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();
            double left = Canvas.GetLeft(item);
            foreach (DesignerItem groupItem in groupItems)
            {
                ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(groupItem);
                adorner.Visibility = Visibility.Visible;
                double right = Canvas.GetLeft(adorner);
                double offset = (right - left) * (scale - 1);
                Canvas.SetLeft(adorner, right + offset);
                adorner.Width = adorner.ActualWidth * scale;
            }
        }

        /// <summary>
        /// Vertical counterpart of DragRight, anchored at the item's top edge.
        /// </summary>
        void DragBottom(double scale, DesignerItem item, SelectionService selectionService)
        {
            IEnumerable<DesignerItem> groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();
            double top = Canvas.GetTop(item);
            foreach (DesignerItem groupItem in groupItems)
            {
                ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(groupItem);
                adorner.Visibility = Visibility.Visible;
                double bottom = Canvas.GetTop(adorner);
                double offset = (bottom - top) * (scale - 1);
                Canvas.SetTop(adorner, bottom + offset);
                adorner.Height = adorner.ActualHeight * scale;
            }
        }

        /// <summary>
        /// Computes shared limits so all selected items stop together: minLeft and minTop are the
        /// smallest decorator coordinates, and the delta limits are the smallest room any decorator
        /// has above its item's MinWidth or MinHeight. An empty selection leaves all four at
        /// double.MaxValue.
        /// </summary>
        void CalculateDragLimits(IEnumerable<DesignerItem> selectedItems, out double minLeft, out double minTop, out double minDeltaHorizontal, out double minDeltaVertical)
        {
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;

            // drag only as far as the max/min values of parent canv padding
            foreach (var item in selectedItems)
            {
                ResizeRotateDecorator adorner = ResizeRotateDecorator.Get(item);
                double left = Canvas.GetLeft(adorner);
                double top = Canvas.GetTop(adorner);

                // A decorator without Canvas.Left or Canvas.Top (NaN) sets the limit to 0 outright
                // instead of joining the minimum.
                minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);

                minDeltaVertical = Math.Min(minDeltaVertical, adorner.ActualHeight - item.MinHeight);
                minDeltaHorizontal = Math.Min(minDeltaHorizontal, adorner.ActualWidth - item.MinWidth);
            }
        }
    }
}
