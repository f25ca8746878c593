/*
 * Property-editor wrapper for ellipse items that hands the item's underlying WPF Shape to the
 * ShapeProperty base.
 */
using System.Windows.Shapes;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
    public class EllipseShapeProperty : ShapeProperty<EllipseShape>
    {
        protected override Shape Shape
        {
            get
            {
                return Item.Shape;
            }
        }
    }
}
