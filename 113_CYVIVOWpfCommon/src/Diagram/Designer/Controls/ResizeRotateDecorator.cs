using CYVIVO.Memento;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    public class ResizeRotateDecorator : Control
    {
        public static readonly DependencyProperty DecoratorProperty;

        static ResizeRotateDecorator()
        {
            DecoratorProperty = DependencyProperty.RegisterAttached("Decorator", typeof(ResizeRotateDecorator), typeof(ResizeRotateAdorner), new PropertyMetadata(null));
            // Lets the control's look come from a style keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeRotateDecorator), new FrameworkPropertyMetadata(typeof(ResizeRotateDecorator)));
        }

        public static ResizeRotateDecorator GetDecorator(DependencyObject obj)
        {
            return (ResizeRotateDecorator)obj.GetValue(DecoratorProperty);
        }

        public static void SetDecorator(DependencyObject obj, ResizeRotateDecorator value)
        {
            obj.SetValue(DecoratorProperty, value);
        }

        public DesignerItem Owner { get; set; }

        /// <summary>
        /// Creating a decorator needs the item's visual parent to be a DesignerCanvas. A new
        /// decorator starts hidden.
        /// </summary>
        public static ResizeRotateDecorator Get(DesignerItem item)
        {
            ResizeRotateDecorator decorator = GetDecorator(item);

            if (decorator == null)
            {
                decorator = new ResizeRotateDecorator();
                decorator.Owner = item;
                // Set so the decorator rotates about its own center.
                decorator.RenderTransformOrigin = new Point(.5, .5);
                decorator.RenderTransform = new RotateTransform();
                (VisualTreeHelper.GetParent(item) as DesignerCanvas).Children.Add(decorator);
                SetDecorator(item, decorator);
                decorator.Visibility = Visibility.Hidden;

            }

            // A visible decorator is returned unchanged, so moves build up on it until the commit.
            // A hidden one is re-synced from the item's size, rotation angle and Canvas position.
            // Its ZIndex is set one above the item's so it draws on top.
            if (decorator.Visibility != Visibility.Visible)
            {
                decorator.Width = item.Width;
                decorator.Height = item.Height;
                var t1 = item.RenderTransform as RotateTransform;
                if (t1 != null) (decorator.RenderTransform as RotateTransform).Angle = t1.Angle;
                Canvas.SetLeft(decorator, Canvas.GetLeft(item));
                Canvas.SetTop(decorator, Canvas.GetTop(item));
                Panel.SetZIndex(decorator, Panel.GetZIndex(item) + 1);
            }

            return decorator;
        }
    }
}
