/*
 * Code-behind for a user control whose constructor fills a combo box with one text label per work
 * shift.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// WorkhourReportAssemblyCtl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkhourReportAssemblyCtl : UserControl
    {
        public WorkhourReportAssemblyCtl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates cbx from the XAML. Items are label
            // strings ordered by WorkShift's numeric values, so a selection yields a label, not a
            // WorkShift.
            cbx.ItemsSource = Enum.GetValues(typeof(WorkShift)).Cast<WorkShift>().Select(p => p.ToLabel());
        }
    }
}
