/*
 * Code-behind for a XAML form with no logic beyond loading its markup.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using CYVIVO.Resources;
using CYVIVO.Wpf.Common;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// ReportInfoForm.xaml 的交互逻辑
    /// </summary>
    public partial class ReportInfoForm
    {
        public ReportInfoForm()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
