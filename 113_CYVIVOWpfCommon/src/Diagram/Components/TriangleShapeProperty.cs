/*
 * Gives ShapeProperty the triangle item's Shape, so the shared border, dash and fill properties
 * act on it.
 */
using System.Windows.Shapes;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
   public class TriangleShapeProperty : ShapeProperty<TriangleShape>
   {
      protected override Shape Shape
      {
         get { return Item.Shape; }
      }
   }
}
