/*
 * Rectangle shape component that, after building its XAML content, registers a RectShapeProperty
 * through UseProperty.
 */
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
    /// <summary>
    /// Interaction logic for RectShape.xaml
    /// </summary>
    [DesignerIgnore]
    public partial class RectShape : ComponentItem
    {
  
        public RectShape()
        {
            InitializeComponent();
            this.UseProperty<RectShapeProperty>();
        }

   
    }
}
