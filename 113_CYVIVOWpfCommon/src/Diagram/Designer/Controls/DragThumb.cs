using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CYVIVO.Memento;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls {
    public class DragThumb : Thumb {
        /// <summary>
        /// Cached item, cleared and re-subscribed whenever DataContext changes; the canvas cache is
        /// kept.
        /// </summary>
        DesignerItem _designerItem;
        DesignerCanvas _designer;

        private DesignerItem DesignerItem => _designerItem ?? (_designerItem = DataContext as DesignerItem);

        /// <summary>
        /// The canvas must be the item's direct visual parent; if it is not a DesignerCanvas, this
        /// stays null and every move and commit returns early.
        /// </summary>
        private DesignerCanvas DesignerCanvas => _designer ?? (_designer = VisualTreeHelper.GetParent(DesignerItem) as DesignerCanvas);

        public DragThumb() {
            DragDelta += DragThumb_DragDelta;
            DragCompleted += DragThumb_DragCompleted;
            DataContextChanged += DragThumb_DataContextChanged;
        }

        /// <summary>
        /// Handlers are detached from the previous item before the cache is cleared, so a reused
        /// thumb stops reacting to keys on the old item.
        /// </summary>
        private void DragThumb_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (_designerItem != null) {
                _designerItem.KeyDown -= DesignerItem_KeyDown;
                _designerItem.LostFocus -= DesignerItem_LostFocus;
                _designerItem.KeyUp -= DesignerItem_KeyUp;
                _designerItem = null;
            }

            // Reading DesignerItem here re-resolves it from the new DataContext. A locked item
            // hides the thumb and gets no key handlers, so it can be neither dragged nor nudged.
            if (DesignerItem.IsLock) {
                Visibility = Visibility.Hidden;
            } else {
                DesignerItem.KeyDown += DesignerItem_KeyDown;
                DesignerItem.LostFocus += DesignerItem_LostFocus;
                DesignerItem.KeyUp += DesignerItem_KeyUp;

                if (DesignerItem.Content is UIElement content) {
                    ControlTemplate dragThumbTemplate = DesignerItem.GetDragThumbTemplate(content);
                    // The template is replaced only when the item supplies one for its content;
                    // otherwise the current template stays.
                    if (dragThumbTemplate != null) {
                        Template = dragThumbTemplate;
                    }
                }
            }
        }

        /// <summary>
        /// Releasing an arrow key commits, so nudges repeated while a key is held become one undo
        /// step per release.
        /// </summary>
        private void DesignerItem_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down) {
                MoveComplated();
            }
        }

        private void DesignerItem_LostFocus(object sender, RoutedEventArgs e) {
            // Move focuses the item, so focus passing between the item and its content does not
            // commit; only focus going elsewhere does.
            if ((DesignerItem.Content != Keyboard.FocusedElement) && (DesignerItem != Keyboard.FocusedElement)) {
                MoveComplated();
            }
        }

        private void DesignerItem_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Left) {
                MoveLeft();
            } else if (e.Key == Key.Right) {
                MoveRight();
            } else if (e.Key == Key.Up) {
                MoveUp();
            } else if (e.Key == Key.Down) {
                MoveDown();
            }
        }

        private void DragThumb_DragCompleted(object sender, DragCompletedEventArgs e) {
            MoveComplated();
        }

        /// <summary>
        /// Commits every visible decorator on the canvas, not just this item's, because a move
        /// shifts the decorators of the whole selection.
        /// </summary>
        public void MoveComplated() {
            if (DesignerCanvas == null) {
                return;
            }

            // Only decorators that are Visible are committed.
            var selects = DesignerCanvas.Children.OfType<ResizeRotateDecorator>().Where(p => p.Visibility == Visibility.Visible);

            // Captured by both command delegates, so it holds the old and new positions for later
            // undo and redo.
            List<DragSnapshot> snapshops = new List<DragSnapshot>();

            foreach (ResizeRotateDecorator decorator in selects) {
                var left = Canvas.GetLeft(decorator);
                var top = Canvas.GetTop(decorator);
                // The old position is read from the owner before the SetLeft/SetTop below
                // overwrite it.
                snapshops.Add(new DragSnapshot {
                    Target = decorator.Owner,
                    Left = left,
                    Top = top,
                    OldLeft = Canvas.GetLeft(decorator.Owner),
                    OldTop = Canvas.GetTop(decorator.Owner)
                });
                Canvas.SetLeft(decorator.Owner, left);
                Canvas.SetTop(decorator.Owner, top);

                // Hiding the decorator makes the next ResizeRotateDecorator.Get re-sync it from
                // the item, and excludes it from the next commit.
                decorator.Visibility = Visibility.Hidden;
            }

            // A commit with no visible decorators, such as LostFocus after nothing moved, adds no
            // command.
            if (snapshops.Count > 0) {
                DesignerCanvas.MementoManager.AddCommand(new CustomCommand("移动", (x) => {
                    // The first delegate reapplies the committed positions and the second restores
                    // the old ones. Each rebuilds the selection from the moved items.
                    DesignerCanvas.SelectionService.ClearSelection();

                    foreach (var item in snapshops) {
                        Canvas.SetLeft(item.Target, item.Left);
                        Canvas.SetTop(item.Target, item.Top);
                        DesignerCanvas.SelectionService.AddToSelection(item.Target);
                    }
                }, (x) => {
                    DesignerCanvas.SelectionService.ClearSelection();

                    foreach (var item in snapshops) {
                        Canvas.SetLeft(item.Target, item.OldLeft);
                        Canvas.SetTop(item.Target, item.OldTop);

                        DesignerCanvas.SelectionService.AddToSelection(item.Target);
                    }
                }));
            }
        }

        public void MoveLeft() {
            if (DesignerCanvas == null) {
                return;
            }

            // With HStep 10 this moves by -10. With Shift alone held, or with SnapToGrid off, it
            // moves by -5. Shift combined with another modifier still snaps.
            if (DesignerCanvas.SnapToGrid && Keyboard.Modifiers != ModifierKeys.Shift) {
                Move(-DesignerCanvas.HStep, 0);
            } else {
                Move(-5, 0);
            }
        }

        public void MoveRight() {
            if (DesignerCanvas == null) {
                return;
            }

            if (DesignerCanvas.SnapToGrid && Keyboard.Modifiers != ModifierKeys.Shift) {
                Move(DesignerCanvas.HStep, 0);
            } else {
                Move(5, 0);
            }
        }

        public void MoveUp() {
            if (DesignerCanvas == null) {
                return;
            }

            if (DesignerCanvas.SnapToGrid && Keyboard.Modifiers != ModifierKeys.Shift) {
                Move(0, -DesignerCanvas.VStep);
            } else {
                Move(0, -5);
            }
        }
        public void MoveDown() {
            if (DesignerCanvas == null) {
                return;
            }

            if (DesignerCanvas.SnapToGrid && Keyboard.Modifiers != ModifierKeys.Shift) {
                Move(0, DesignerCanvas.VStep);
            } else {
                Move(0, 5);
            }
        }

        /// <summary>
        /// Returns false when this thumb's item is not selected, so only a selected item can move
        /// the selection. The first pass finds the smallest left and top across the selection. A
        /// NaN coordinate sets the running minimum to 0.
        /// </summary>
        private bool Move(double horizontalChange, double verticalChange, bool decoratorChange = true) {
            if (DesignerCanvas == null || !DesignerItem.IsSelected) {
                return false;
            }

            var minLeft = double.MaxValue;
            var minTop = double.MaxValue;

            var selects = DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();

            foreach (var item in selects) {
                var left = 0.0;
                var top = 0.0;
                // Key nudges build on the decorator's current position, because the item does not
                // move until the commit. A drag uses the item's position as its base.
                if (decoratorChange) {
                    var decorator = ResizeRotateDecorator.Get(item);
                    left = Canvas.GetLeft(decorator);
                    top = Canvas.GetTop(decorator);
                } else {
                    left = Canvas.GetLeft(item);
                    top = Canvas.GetTop(item);
                }
                minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);
            }

            // Clamps the delta so that no item goes left of or above 0. For example, minLeft 3 and
            // a change of -10 give max(-3, -10) = -3.
            double deltaHorizontal = Math.Max(-minLeft, horizontalChange);// determined delta
            double deltaVertical = Math.Max(-minTop, verticalChange);// determined delta

            foreach (var item in selects) {
                // Get creates or re-syncs the decorator. Making it visible marks it for the next
                // MoveComplated.
                ResizeRotateDecorator decorator = ResizeRotateDecorator.Get(item);
                decorator.Visibility = Visibility.Visible;
                var left = 0.0;
                var top = 0.0;
                if (decoratorChange) {
                    left = Canvas.GetLeft(decorator);
                    top = Canvas.GetTop(decorator);
                } else {
                    left = Canvas.GetLeft(item);
                    top = Canvas.GetTop(item);
                }

                if (double.IsNaN(left)) {
                    left = 0;
                }

                if (double.IsNaN(top)) {
                    top = 0;
                }

                // Floors the position to whole units. With snapping on, it aligns down to the grid
                // and adds the cell margin. For example, top 37 plus a delta of 10 gives 47, and
                // with VStep 10 and margin 2 this becomes 4*10+2 = 42.
                double newTop = Math.Floor(top + deltaVertical);
                double newLeft = Math.Floor(left + deltaHorizontal);

                if (DesignerCanvas.SnapToGrid && Keyboard.Modifiers != ModifierKeys.Shift) {
                    newTop = Math.Floor(newTop / DesignerCanvas.VStep) * DesignerCanvas.VStep + DesignerCanvas.GridCellMargin.Top;
                    newLeft = Math.Floor(newLeft / DesignerCanvas.HStep) * DesignerCanvas.HStep + DesignerCanvas.GridCellMargin.Left;
                }

                Canvas.SetLeft(decorator, newLeft);
                Canvas.SetTop(decorator, newTop);
            }

            // Focus lets the arrow-key handlers receive keys and lets a later LostFocus commit.
            DesignerItem.Focus();

            return true;
        }

        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e) {
            if (DesignerCanvas == null) {
                return;
            }

            Point dragDelta = new Point(e.HorizontalChange, e.VerticalChange);

            // Rotates the drag vector by the item's rotation before it is applied.
            if (DesignerItem.RenderTransform is RotateTransform transform) {
                dragDelta = transform.Transform(dragDelta);
            }

            // Handled is set only when the selection actually moved.
            bool moved = Move(dragDelta.X, dragDelta.Y, false);
            if (moved) {
                e.Handled = true;
            }
        }
    }
}
