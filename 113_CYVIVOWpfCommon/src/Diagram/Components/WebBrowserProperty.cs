/*
 * Property-grid entries for the WebBrowser component: Url is stored here, and the border thickness
 * and brush pass straight through to the item's Border.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
   public class WebBrowserProperty:ComponentProperty<WebBrowser>
   {
      [DisplayName("网页地址")]
      [Category("数据")]
      [Description("浏览器打开指定的网页地址")]
      public virtual string Url { get; set; }

      [DisplayName("边框")]
      [Category("外观")]
      [Description("边框大小")]
      public virtual Thickness BorderThickness
      {
         get { return Item.Border.BorderThickness; }
         set { Item.Border.BorderThickness = value; }
      }

      [DisplayName("边框画刷")]
      [Category("外观")]
      [Description("边框画刷")]
      public virtual Brush BorderBrush
      {
         get { return Item.Border.BorderBrush; }
         set { Item.Border.BorderBrush = value; }
      }
   }
}
