/*
 * The constructor fills two combo boxes, one with WorkShift labels and one with WorkGroupEnum
 * members.
 */
using CYVIVO.Barcodes;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.EMS.ScadaDataCollects;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// 成品卷称重单
    /// </summary>
    public partial class StdWeighReportCtl : UserControl
    {
        public StdWeighReportCtl()
        {
            InitializeComponent();
            // Items are the ToLabel results, so a selection here is a label, not a WorkShift
            // value.
            cbx.ItemsSource = Enum.GetValues(typeof(WorkShift)).Cast<WorkShift>().Select(p => p.ToLabel());
            cbxWorkGroup.ItemsSource = Enum.GetValues(typeof(WorkGroupEnum)).Cast<WorkGroupEnum>();
        }
    }

}
