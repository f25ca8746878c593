/*
 * Records a production line changeover from the task report detail view. It finds the current
 * report's workcell and opens a dialog bound to a LineChangeViewModel seeded with that workcell's
 * resource. When the user confirms, it saves a LineChangeRecord. All checks and the save run in
 * the dialog's Closing handler, so a failed check cancels the close and leaves the dialog open for
 * correction.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MES.WIP;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.View.Framework;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.View.Framework;
using System;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    /// <summary>
    /// 产线换型
    /// </summary>
    [CommandAttribute(ImageName = "Refresh", Label = "产线换型", ToolTip = "产线换型", GroupType = 10)]
    public class ChangeLineCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // The button is available only when the detail view shows a task report.
            return base.CanExecute(view) && view.Current is TaskReportViewModel;
        }

        public override void Execute(DetailLogicalView view)
        {
            var model = view.Current as TaskReportViewModel;
            var current = model.GetWorkcell();
            // The dialog's view model starts from the workcell's current resource id, which is the
            // line being changed over.
            var lineChangeView = new LineChangeViewModel(current.ResourceId);
            var changeView = new DetailsUITemplate(typeof(LineChangeViewModel), "DetailsView", null).CreateUI();
            changeView.MainView.Data = lineChangeView;
            ClientRuntime.Workbench.ShowDialog(changeView, w =>
            {
                w.Title = "产线换型".L10N();
                w.Height = 260;
                w.Width = 460;
                // The stock buttons are removed and two are inserted at indexes 0 and 1, matching
                // the Result values tested in the Closing handler.
                w.Commands.Clear();
                w.Commands.Insert(0, "取消");
                w.Commands.Insert(1, "确认");
                w.Closing += (s, e) =>
                {
                    if (w.Result == 0)
                        return;
                    //产线切换
                    if (w.Result == 1)
                    {
                        // e.Cancel keeps the dialog open, so the user can still pick a line
                        // instead of losing the entry.
                        if (lineChangeView.ChangeResource == null)
                        {
                            ClientRuntime.MessageService.ShowError("请选择换型产线。".L10N());
                            e.Cancel = true;
                            return;
                        }
                        try
                        {
                            // OperateById stays null unless the workcell has a positive employee
                            // id; for example EmployeeId 0 gives null and 15 gives 15.
                            var changeRecord = new LineChangeRecord { ResourceId = lineChangeView.ChangeResourceId, ChangeType=lineChangeView.ChangeType, OperateById= current.EmployeeId > 0 ? current.EmployeeId : (double?)null };
                            RepositoryFactory.Save(changeRecord);
                        }
                        catch (Exception ex)
                        {
                            // On a failed save the close is cancelled and the method returns, so
                            // no success tip is shown and the user can retry.
                            ClientRuntime.MessageService.ShowError(ex.Message);
                            e.Cancel = true;
                            return;
                        }

                        // The success tip is shown only after the record saved, and it names the
                        // chosen line and the label of the changeover type.
                        model.ShowTips("产线【{0}】换型记录成功，换型方式【{1}】。".L10nFormat(lineChangeView.ChangeResource.Name, lineChangeView.ChangeType.ToLabel()));
                    }
                };
            });
        }
    }
}
