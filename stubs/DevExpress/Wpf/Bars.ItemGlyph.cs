// Stand-in for DevExpress WPF bars (DevExpress.Xpf.Bars, not served): the bar item's glyph that 113's home-page menu item
// sets. A plain property; it is shown as the menu item's icon.
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    public partial class BarItem
    {
        /// <summary>The item's glyph.</summary>
        public ImageSource Glyph
        {
            get => (this.Icon as Image)?.Source;
            set => this.Icon = value == null ? null : new Image { Source = value, Width = 16, Height = 16 };
        }
    }
}
