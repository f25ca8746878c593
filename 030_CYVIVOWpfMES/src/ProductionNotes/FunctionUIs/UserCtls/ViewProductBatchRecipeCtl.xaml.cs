/*
 * Hosts a product batch recipe view, with a dialog load handler that enlarges the dialog's command
 * buttons.
 */
using CYVIVO.Wpf.Workbench;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// ViewProductBatchRecipeCtl.xaml 的交互逻辑
    /// </summary>
    public partial class ViewProductBatchRecipeCtl : UserControl
    {
        public ViewProductBatchRecipeCtl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expects the sender to be a DialogContent, gets a DevExpress items control from its
        /// logical children, and sets each SimpleButton item to 120 wide and 50 high, skipping
        /// items of other types.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent dc = sender as DialogContent;
            var list = dc.GetLogicalChild<DevExpress.Xpf.Core.XPFItemsControl>();
            foreach (var item in list.Items)
            {
                var ctl = item as DevExpress.Xpf.Core.SimpleButton;
                if (ctl != null)
                {
                    ctl.Height = 50;
                    ctl.Width = 120;
                }
            }
        }
    }
}
