/*
 * Creates a traceability sub-lot for the current task report. It needs a passed login and a
 * dispatch task in Issued status. It clears the view model's item, lot and serial list, fetches a
 * fresh sub-lot record number from ReportController, and then shows the same view model in a
 * CreateChildLotView dialog. Closing that dialog with Result 0 calls CreateSubLotRecord with the
 * logged-in employee id.
 */
using CYVIVO;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.View.Framework;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.View.Framework;
using System;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
	/// <summary>
	/// 创建子批次
	/// </summary>
	[CommandAttribute(ImageName = "AddEntity", Label = "创建追溯子批", ToolTip = "创建追溯子批", GroupType = 10)]
	public class CreateChildBatchCommand : DetailViewCommand
	{
		public override bool CanExecute(DetailLogicalView view)
		{
            var vm = view.Current as TaskReportViewModel;
			// All three checks are needed: a task report, an attached dispatch task, and that task
			// in Issued status.
			return base.CanExecute(view) && vm != null  && vm.DispatchTask != null && vm.DispatchTask.TaskStatus == DispatchTaskStatus.Issued;
		}

        public override void Execute(DetailLogicalView view)
        {
            #region 登录工程师
            var logReq = new InitLoginModel
            {
                ParentType = "",
                CommandName = Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = MetaModel.CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = MarkType.Wpf
            };
            var login = new LoginViewModel(logReq);
            // Without a passed login the command stops before anything on the view model is
            // touched.
            if (!login.IsPass) return;
            #endregion

            var vm = view.Current as TaskReportViewModel; 
            try
            {
                // The previous item, lot number and collected serials are cleared first, so each
                // sub-lot starts empty. Because the dialog is bound to this same view model,
                // whatever the user enters lands directly on vm.
                vm.ItemLotNo = null;
                vm.ItemId = null;
                vm.Item = null;
                vm.SubLotRecordSnList.Clear();
                // A new record number is requested every time the command runs, even if the dialog
                // is then closed without creating anything.
                vm.RetrospectNo = AppRuntime.Service.Resolve<ReportController>().GetSubLotRecordNo();
                var ui = new DetailsUITemplate(vm.GetType(), "CreateChildLotView", view.ModuleKey).CreateUI();
                // The dialog edits the live view model rather than a separate object.
                ui.MainView.Data = vm;                      
                ClientRuntime.Workbench.ShowDialog(ui, w =>
                    {
                        w.Width = 800;
                        w.Height = 500;
                        w.DefaultButton = 1994;
                        w.Title = "创建追溯子批";
                        w.Closing += (s, e) =>
                            {
                                if (w.Result == 0)
                                {
                                    // The logged-in user's employee id is passed, or null when the
                                    // login has no LoginUser.
                                    vm.CreateSubLotRecord(login.LoginUser?.EmployeeId);
                                }
                            };
                    });
            }
            catch (Exception ex)
            {
                // Failures while resetting fields, fetching the number or opening the dialog are
                // shown through the view model instead of propagating.
                vm.ShowError(ex.Message);
            }
        }
    }
}
