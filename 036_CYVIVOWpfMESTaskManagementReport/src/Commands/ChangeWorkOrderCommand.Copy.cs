/*
 * Lets an operator switch the work order running at the current workstation. Execute first asks
 * for an engineer login and stops if it fails. It then checks fail-process records on the current
 * TaskReportViewModel and opens a dialog listing work orders for that workcell. When the dialog
 * closes, the switch is applied only if the dialog result is 0, a different work order was chosen,
 * and the WIP skill check passes.
 */
using CYVIVO;
using CYVIVO.MES.WIP;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.View.Framework;
using CYVIVO.View.Framework;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [CommandAttribute(ImageName = "Magnify", Label = "切换在制工单", ToolTip = "切换在制工单", GroupType = 10)]
    public class ChangeWorkOrderCommand : DetailViewCommand
    {
        /// <summary>
        /// The command is enabled only while the detail view's current data is a
        /// DataCollectionViewModel.
        /// </summary>
        public override bool CanExecute(DetailLogicalView view)
        {
            return base.CanExecute(view) && view.Current is DataCollectionViewModel;
        }

        public override void Execute(DetailLogicalView view)
        {
            #region 登录工程师
            // Describes this command to the login dialog: its label, the TaskReportViewModel type
            // and its label, and the WPF platform.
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
            if (!login.IsPass) return;
            #endregion

            var model = View.Current as TaskReportViewModel;//当前工作站下的工单

            model.CheckFailProcessRecord();//切换工单  再修复记录
            var workcell = model.GetWorkcell();
            var changeWorkOrderView = new ChangeWorkOrderViewModel(workcell);
            // The dialog uses the ChangeWorkOrderViewModel type with the "TaskReportSelectView"
            // view in this module, bound to the view model that holds the chosen work order.
            var changeUi = new DetailsUITemplate(typeof(ChangeWorkOrderViewModel), "TaskReportSelectView", view.ModuleKey).CreateUI();
            changeUi.MainView.Data = changeWorkOrderView;
            ClientRuntime.Workbench.ShowDialog(changeUi, w =>
            {
                w.Title = "选择当前工位要切换到的工单".L10N();
                w.Height = 350;
                w.Width = 550;
                w.Closing += (s, e) =>
                {
                    // The check runs in Closing, so a result other than 0 closes the dialog
                    // without any change.
                    if (w.Result == 0)
                    {
                        // Nothing happens if no work order was picked or the picked one is already
                        // the model's work order.
                        if (changeWorkOrderView.WorkOrder == null || changeWorkOrderView.WorkOrder.Id == model.WorkOrderId)
                        {
                            return;
                        }

                        // The check takes both the picked work order and the workcell; on failure
                        // an error is shown and the work order is left unchanged.
                        if(!AppRuntime.Service.Resolve<WipController>().ValidateWipResourceWorkOrder(changeWorkOrderView.WorkOrder.Id, workcell))
                        {
                            model.ShowError("员工不拥有机型技能所要求的技能".L10N());
                            return;
                        }
                        model.ChangeWorkStationWorkOrder(workcell,changeWorkOrderView.WorkOrder.Id);
                    }
                }; 
            });
        }
    }
}
