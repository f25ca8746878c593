// Stand-in for the DevExpress WPF layout control (DevExpress.Xpf.LayoutControl, not served): the layout control, its groups
// and items that the desktop client's XAML and layouts use. A group is a WPF stack panel (Orientation, its children in
// order), the layout control the outermost group, an item a content control that shows its label before its content.
// Only the members the parts set; no DevExpress layout behaviour (customization, sizing, tabs, splitters) is rebuilt.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>Where an item's label stands.</summary>
    public enum LayoutItemLabelPosition
    {
        Left,
        Top,
        Right,
    }

    /// <summary>A group of layout items and groups: a WPF stack panel.</summary>
    public class LayoutGroup : StackPanel
    {
        /// <summary>The space between the group's items.</summary>
        public double ItemSpace { get; set; }

        /// <summary>The group's header.</summary>
        public object Header { get; set; }
    }

    /// <summary>The layout control: the outermost group.</summary>
    public class LayoutControl : LayoutGroup
    {
    }

    /// <summary>A layout item: its label, then its content.</summary>
    public class LayoutItem : ContentControl
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(object), typeof(LayoutItem));

        public static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register(nameof(LabelPosition), typeof(LayoutItemLabelPosition), typeof(LayoutItem),
            new PropertyMetadata((d, e) => d.SetValue(LayoutItemLabelPositionProperty, e.NewValue)));

        /// <summary>The label's position as the item shows it (styles trigger on it).</summary>
        public static readonly DependencyProperty LayoutItemLabelPositionProperty = DependencyProperty.Register(nameof(LayoutItemLabelPosition), typeof(LayoutItemLabelPosition), typeof(LayoutItem));

        public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register(nameof(LabelStyle), typeof(Style), typeof(LayoutItem));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(LayoutItem));

        static LayoutItem()
        {
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            var label = new FrameworkElementFactory(typeof(TextBlock));
            label.SetBinding(TextBlock.TextProperty, new Binding(nameof(Label)) { RelativeSource = RelativeSource.TemplatedParent });
            label.SetBinding(FrameworkElement.StyleProperty, new Binding(nameof(LabelStyle)) { RelativeSource = RelativeSource.TemplatedParent });
            label.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
            label.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            panel.AppendChild(label);
            panel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            TemplateProperty.OverrideMetadata(typeof(LayoutItem), new FrameworkPropertyMetadata(new ControlTemplate(typeof(LayoutItem)) { VisualTree = panel }));
        }

        /// <summary>The label.</summary>
        public object Label { get => this.GetValue(LabelProperty); set => this.SetValue(LabelProperty, value); }

        /// <summary>Where the label stands.</summary>
        public LayoutItemLabelPosition LabelPosition { get => (LayoutItemLabelPosition)this.GetValue(LabelPositionProperty); set => this.SetValue(LabelPositionProperty, value); }

        /// <summary>The label's position as the item shows it.</summary>
        public LayoutItemLabelPosition LayoutItemLabelPosition => (LayoutItemLabelPosition)this.GetValue(LayoutItemLabelPositionProperty);

        /// <summary>The label's style.</summary>
        public Style LabelStyle { get => (Style)this.GetValue(LabelStyleProperty); set => this.SetValue(LabelStyleProperty, value); }

        /// <summary>The item's corner radius.</summary>
        public CornerRadius CornerRadius { get => (CornerRadius)this.GetValue(CornerRadiusProperty); set => this.SetValue(CornerRadiusProperty, value); }

        /// <summary>The space beside the item.</summary>
        public double ItemSpace { get; set; }
    }
}
