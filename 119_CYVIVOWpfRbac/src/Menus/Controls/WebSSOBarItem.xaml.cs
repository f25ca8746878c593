/*
 * Opens the web portal from a menu item: the base URL comes from configuration or a fallback, the
 * current security ticket and UI culture are inserted into it, and the result is started as a
 * process.
 */
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using DevExpress.Xpf.Bars;
using CYVIVO;
using CYVIVO.Security;
namespace CYVIVO.Wpf.Rbac.Menus.Controls
{
    /// <summary>
    /// WebSSOBarItem.xaml 的交互逻辑
    /// </summary>
    public partial class WebSSOBarItem : UserControl
    {
        public WebSSOBarItem()
        {
            InitializeComponent();
        }

        private void webMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            var baseUrl = AppRuntime.Config.Get("Web.Url");
            if (System.StringExtension.IsNullOrEmpty(baseUrl))
            {
                baseUrl = "http://portal.example/";
            }
            var ticket = SecurityManager.GetTicket();
            // Encoded so the ticket stays intact inside the URL.
            var ring = HttpUtility.UrlEncode(ticket);
            var url = baseUrl.FormatArgs(ring, AppRuntime.ResourceService.Culture);
            Process.Start(url);
        }

    }
}
