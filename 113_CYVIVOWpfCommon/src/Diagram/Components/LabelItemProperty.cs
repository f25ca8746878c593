/*
 * Exposes a LabelItem's text and appearance as property-grid entries. Each property reads and
 * writes straight through to the item's Label or Grid and keeps no state of its own, so an edit
 * shows on the item at once. The Category, Description and DisplayName attributes group the
 * entries and label them in the grid.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Diagram.Components
{

   public class LabelItemProperty : ComponentProperty<LabelItem>
   {
      [Category("公共")]
      [Description("文本")]
      [DisplayName("文本")]
      public virtual string Text
      {
         // Content.ToString() needs a non-null Content; the setter stores a string, so a value set
         // here reads back the same way.
         get { return Item.Label.Content.ToString(); }
         set { Item.Label.Content = value; }
      }
      [Category("外观")]
      [Description("字体颜色")]
      [DisplayName("字体颜色")]
      public virtual Brush Foreground
      {
         get { return Item.Label.Foreground; }
         set { Item.Label.Foreground = value; }
      }

      [Category("外观")]
      [Description("背景颜色")]
      [DisplayName("背景颜色")]
      public virtual Brush Background
      {
         // Background targets the item's Grid rather than the Label, so it colours the whole item
         // area and not just the text.
         get { return Item.Grid.Background; }
         set { Item.Grid.Background = value; }
      }

      [Category("外观")]
      [Description("字体粗细")]
      [DisplayName("字体粗细")]
      public virtual System.Windows.FontWeight FontWeight
      {
         get { return Item.Label.FontWeight; }
         set { Item.Label.FontWeight = value; }
      }

      [Category("外观")]
      [Description("字体样式")]
      [DisplayName("字体样式")]
      public virtual System.Windows.FontStyle FontStyle
      {
         get { return Item.Label.FontStyle; }
         set { Item.Label.FontStyle = value; }
      }

      [Category("外观")]
      [Description("字体系列")]
      [DisplayName("字体系列")]
      public virtual FontFamily FontFamily
      {
         get { return Item.Label.FontFamily; }
         set { Item.Label.FontFamily = value; }
      }

      [Category("外观")]
      [Description("字体大小")]
      [DisplayName("字体大小")]
      public virtual double FontSize
      {
         get { return Item.Label.FontSize; }
         set { Item.Label.FontSize = value; }
      }

   }
}
