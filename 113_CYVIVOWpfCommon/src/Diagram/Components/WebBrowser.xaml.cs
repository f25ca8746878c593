/*
 * A diagram component that hosts a WPF WebBrowser. The constructor loads the XAML and attaches a
 * WebBrowserProperty through UseProperty. When the component runs, OnRun collapses the grid, shows
 * the browser and navigates to the configured Url.
 */
using CYVIVO.Wpf.Common.Diagram.Designer;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
   /// <summary>
   /// WebBrowser.xaml 的交互逻辑
   /// </summary>
   [DesignerIgnore]
   public partial class WebBrowser : ComponentItem
   {
      private WebBrowserProperty Property { get; set; }
      public WebBrowser()
      {
         InitializeComponent();
         this.Property = this.UseProperty<WebBrowserProperty>();
      }

      private void btnRefresh_Click(object sender, RoutedEventArgs e)
      {
         // Refresh reloads the page the browser is currently showing.
         webBrowser.Refresh();
      }
      protected override void OnRun()
      {
         grid.Visibility = System.Windows.Visibility.Collapsed;
         webBrowser.Visibility = System.Windows.Visibility.Visible;
         // An empty Url still shows the browser but navigates nowhere.
         if (Property.Url.IsNotEmpty())
         {
            webBrowser.Navigate(Property.Url);
         }
      }
   }
}
