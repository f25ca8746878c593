/*
 * Builds the task-report screen layout. OnUIGenerated creates a new TaskReportViewModel and a tab
 * control with three detail lists bound to its step, report-record and defect-record collections;
 * only the first list is editable. It adds a workstation operation area and the tab control to the
 * generated DockLayout. It then assigns the view model as the main view's data before calling the
 * base method.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// TaskReport UI模板
    /// </summary>
    public class TaskReportUITemplate : CollectionUITemplate
    {
        public TaskReportUITemplate()
            : base(typeof(TaskReportViewModel))
        {
        }

        /// <summary>
        /// 生成明细区域
        /// </summary>
        protected override void OnUIGenerated(ControlResult ui)
        {
            // The tab lists are built from this same instance that later becomes ui.MainView.Data,
            // so the tabs and the main view share its collections.
            var viewModel = new TaskReportViewModel();

            //可切换视图
            var tabControl = new DXTabControl();
            tabControl.Margin = new Thickness(5, 5, 5, 0);
            tabControl.Items.Add(this.CreateTabItem("工步清单", this.CreateDetailListControl(ui.MainView, viewModel.EquipParamList, "ListView", canEdit: true)));
            tabControl.Items.Add(this.CreateTabItem("报工记录", this.CreateDetailListControl(ui.MainView, viewModel.ReportRecordList, "ListView", canEdit: false)));
            tabControl.Items.Add(this.CreateTabItem("不良记录", this.CreateDetailListControl(ui.MainView, viewModel.FailProcessRecordList, "ListView", canEdit: false)));

            var panelControl = ui.Control as DockLayout;

            //顶部放置工位的操作区
            panelControl.Children.Add(this.CreateOperationControl(viewModel.Workstation));
            panelControl.Children.Add(tabControl);

            //赋值
            ui.MainView.Data = viewModel;

            base.OnUIGenerated(ui);
        }
    }
}
