/*
 * Triangle shape component that, after building its XAML content, registers a
 * TriangleShapeProperty through UseProperty.
 */
using CYVIVO.Wpf.Common.Diagram.Designer;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
    /// <summary>
    /// Interaction logic for TriangleShape.xaml
    /// </summary>
    [DesignerIgnore]
    public partial class TriangleShape : ComponentItem
    {
     
        public TriangleShape()
        {
            InitializeComponent();
            this.UseProperty<TriangleShapeProperty>();
        }

  
    }

}
