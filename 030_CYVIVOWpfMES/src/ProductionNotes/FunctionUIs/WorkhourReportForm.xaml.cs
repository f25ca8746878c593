/*
 * Code-behind for the work-hour report user control. Its constructor only loads the XAML-defined
 * layout and adds no handlers or logic of its own.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// WorkhourReportForm.xaml 的交互逻辑
    /// </summary>
    public partial class WorkhourReportForm : UserControl
    {
        public WorkhourReportForm()
        {
            InitializeComponent();
        }
    }
}
