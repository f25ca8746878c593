/*
 * Gives ShapeProperty the rectangle item's Shape and adds a Radius for rounded corners.
 */
using System.ComponentModel;
using System.Windows.Shapes;

namespace CYVIVO.Wpf.Common.Diagram.Components
{

   public class RectShapeProperty : ShapeProperty<RectShape>
   {

      protected override Shape Shape
      {
         get { return Item.Shape; }
      }
      [Category("外观")]
      [Description("矩形边角改为圆角的椭圆半径")]
      [DisplayName("圆角")]
      public virtual double Radius
      {
         get { return Item.Shape.RadiusX; }
         set
         {
            // The setter writes both RadiusX and RadiusY but the getter reads only RadiusX; a
            // value of 8 gives circular corners of radius 8.
            Item.Shape.RadiusX = Item.Shape.RadiusY = value;
         }
      }
   } 
}
