/*
 * Sets the report form up for one report type by removing the other type's input control and
 * command button, and hides small-label printing for packing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Wpf.MES.ProductionNotes;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// ProductReportForm.xaml 的交互逻辑
    /// </summary>
    public partial class ProductReportForm : UserControl
    {
        public ProductReportForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Elements are removed from their panels, not collapsed, so they take no layout space
        /// afterwards.
        /// </summary>
        public void InitChildren(ProductReportType type,CYVIVO.Core.Processs.Enums.ProcessNameEnum processNameEnum)
        {
            // Automatic weighing keeps the auto control and submit button; any other type keeps
            // the standard control and big-label print button.
            if (type == ProductReportType.AutoWeigh)
            {
                this.reportCtlPanel.Children.Remove(this.stdCtl);
                this.gridCommands.Children.Remove(this.btnPrintBig);
            }
            else
            {
                this.reportCtlPanel.Children.Remove(this.autoCtl);
                this.gridCommands.Children.Remove(this.btnSubmit);
            }
            // Collapsed only for the packing process.
            this.btnPrintSmall.Visibility = processNameEnum==CYVIVO.Core.Processs.Enums.ProcessNameEnum.PACKING?Visibility.Collapsed:System.Windows.Visibility.Visible ;
        }
    }
}
