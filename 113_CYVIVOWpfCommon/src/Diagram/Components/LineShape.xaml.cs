/*
 * Line shape component that, after building its XAML content, registers a LineShapeProperty
 * through UseProperty.
 */
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
    /// <summary>
    /// Interaction logic for LineShape.xaml
    /// </summary>
    [DesignerIgnore]
    public partial class LineShape : ComponentItem
    {

        public LineShape()
        {
            InitializeComponent();
            this.UseProperty<LineShapeProperty>();
        }

    }

}
