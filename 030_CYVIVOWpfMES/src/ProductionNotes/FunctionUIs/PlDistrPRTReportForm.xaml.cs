/*
 * Code-behind for a report panel that corrects its date editor: for the PRINT, COATING and CUTTING
 * processes, a date picked at midnight is moved to 08:00 of the same day.
 */
using DevExpress.Xpf.Editors;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.Wpf.MES.Controls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// PlDistrPRTReportForm.xaml 的交互逻辑
    /// </summary>
    public partial class PlDistrPRTReportForm : UserControl
    {
        public PlDistrPRTReportForm()
        {
            InitializeComponent();
        }

        private void dateEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            var uiModel = this.DataContext as PlDistrPRTReportViewModel;
            if (uiModel != null)
                if (uiModel.PrimaryName == ProcessNameEnum.PRINT|| uiModel.PrimaryName == ProcessNameEnum.COATING|| uiModel.PrimaryName == ProcessNameEnum.CUTTING)
                {
                    // The value is read now, and the change is queued with BeginInvoke so it is
                    // applied after the current change event finishes.
                    DateTime selectedDateTime = dateEdit.DateTime;
                    Dispatcher.BeginInvoke((Action)delegate
                    {
                        // Only an exact midnight is moved, e.g. 00:00 becomes 08:00. Setting it
                        // fires this handler again, but the time is no longer zero, so nothing
                        // further happens.
                        if (selectedDateTime.TimeOfDay == TimeSpan.Zero)
                        {
                            var d = selectedDateTime.Date.AddHours(8);
                            dateEdit.DateTime = d;
                        }
                    });
                }
        }
    }
}
