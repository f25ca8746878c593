/*
 * Base class for the property sets of shape items. Subclasses supply Shape, and stroke thickness,
 * stroke brush and fill map directly onto it. BorderDash is the only value stored here, because it
 * is turned into the shape's StrokeDashArray rather than read back from it.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CYVIVO.Wpf.Common.Diagram.Components
{

   public abstract class ShapeProperty<T> : ComponentProperty<T> where T : ComponentItem
   {
      private double _borderDash;
      /// <summary>
      /// Every property reads or writes through this shape, so it must not be null when the grid
      /// touches them.
      /// </summary>
      protected abstract Shape Shape { get; }


      [Category("外观")]
      [Description("图形边框的宽度")]
      [DisplayName("边框宽度")]
      public virtual double BorderThickness
      {
         get { return Shape.StrokeThickness; }
         set
         {
            Shape.StrokeThickness = value;
         }
      }

      [Category("外观")]
      [Description("图形边框的笔刷")]
      [DisplayName("边框笔刷")]
      public virtual System.Windows.Media.Brush Stroke
      {
         get { return Shape.Stroke; }
         set { Shape.Stroke = value; }
      }
      [Category("外观")]
      [Description("图形勾勒形状轮廓的短划线和间隙的模式")]
      [DisplayName("边框间隙")]
      public virtual double BorderDash
      {
         // This returns the cached number, not anything read from StrokeDashArray.
         get { return _borderDash; }
         set
         {
            _borderDash = value;
            SetDash();
         }
      }

      private void SetDash()
      {
         // Clearing first replaces any earlier dash pattern instead of adding to it.
         Shape.StrokeDashArray.Clear();
         // Zero or a negative value leaves the array empty, which draws a solid border; a value of
         // 2 gives a single-entry array, so dashes and gaps are both 2 stroke thicknesses long.
         if (_borderDash > 0)
         {
            Shape.StrokeDashArray.Add(_borderDash);
         }
      }



      [Category("外观")]
      [Description("图形填充笔刷")]
      [DisplayName("填充笔刷")]
      public virtual Brush Fill
      {
         get { return Shape.Fill; }
         set { Shape.Fill = value; }
      }
   }
}
