/*
 * Gives ShapeProperty the line item's Shape, so the inherited border, dash and fill properties act
 * on the line.
 */
using DevExpress.Xpf.Docking;
using System.Windows.Shapes;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
   public class LineShapeProperty : ShapeProperty<LineShape>
   {
      protected override Shape Shape
      {
         get { return Item.Shape; }
      }
   }
}
