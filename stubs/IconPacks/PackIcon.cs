// Stand-in for the icon pack library (Resources.IconPacks, not served): the icon control and the icon kinds the client's
// parts name (119's menu platform icons and glyph templates). A plain WPF control: it keeps its kind and draws no glyph.
using System.Windows;
using System.Windows.Controls;

namespace Resources.IconPacks
{
    /// <summary>The icon kinds that the parts name.</summary>
    public enum PackIconKind
    {
        None,
        Cellphone,
        Laptop,
        GooglePlay,
        Search
    }

    /// <summary>An icon of a kind.</summary>
    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register(nameof(Kind), typeof(PackIconKind), typeof(PackIcon), new PropertyMetadata(PackIconKind.None));

        /// <summary>The icon's kind.</summary>
        public PackIconKind Kind
        {
            get => (PackIconKind)this.GetValue(KindProperty);
            set => this.SetValue(KindProperty, value);
        }
    }
}
