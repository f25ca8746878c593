/*
 * Logs a line changeover for the workcell behind the current task report. A detail dialog built
 * from the DetailsView layout is bound to a LineChangeViewModel that starts from the workcell's
 * resource. The dialog's Closing handler validates the chosen line, saves a LineChangeRecord and
 * then shows a tip on the report. Both a missing line and a save error cancel the close, so the
 * dialog closes only on cancel or on a successful save.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WIP;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using System;
using System.IO.Ports;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [Command(ImageName = "Refresh", Label = "产线换型", ToolTip = "产线换型", GroupType = CommandGroupType.Processing)]
    public class ChangeLineCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // Disabled unless the current detail item is a TaskReportViewModel.
            return base.CanExecute(view) && (view.Current as TaskReportViewModel) != null;
        }
        public override void Execute(DetailLogicalView view)
        {
            var model = view.Current as TaskReportViewModel;

            // The workcell is captured once here and used later inside the Closing handler, both
            // for the starting resource and for the operator id.
            var workcell = model.GetWorkcell();

            var lineChangeView = new LineChangeViewModel(workcell.ResourceId);
            var template = new DetailsUITemplate(typeof(LineChangeViewModel), "DetailsView", null);
            var ui = template.CreateUI();
            ui.MainView.Data = lineChangeView;
            ClientRuntime.Workbench.ShowDialog(ui, w =>
            {
                w.Title = "产线换型".L10N();
                w.Height = 260;
                w.Width = 460;
                // The default buttons are cleared and exactly two are added at indexes 0 and 1,
                // which are the Result values the Closing handler checks.
                w.Commands.Clear();
                w.Commands.Insert(0, "取消");
                w.Commands.Insert(1, "确认");

                // 确认按钮按事件

                w.Closing += (s, e) =>
                {
                    // Result 0 closes without saving anything.
                    if (w.Result == 0) return;

                    if (w.Result == 1)
                    {
                        // A changeover without a target line is rejected, and e.Cancel keeps the
                        // dialog open.
                        if (lineChangeView.ChangeResource==null)
                        {
                            ClientRuntime.MessageService.ShowError("请选择换型产线。".L10N());
                            e.Cancel = true;
                        }
                        else
                        {
                            try
                            {
                                // OperateById is the workcell's employee id only when it is
                                // positive; an id of 0 is stored as null.
                                var log = new LineChangeRecord
                                {
                                    ResourceId = lineChangeView.ChangeResourceId,
                                    ChangeType = lineChangeView.ChangeType,
                                    OperateById = workcell.EmployeeId > 0 ? workcell.EmployeeId : (double?)null
                                };
                                RepositoryFactory.Save(log);
                            }

                            catch (Exception ex)
                            {
                                // The error is shown, the close is cancelled and the handler
                                // returns before the success tip, so a failed save never reports
                                // success.
                                ClientRuntime.MessageService.ShowError(ex.Message);
                                e.Cancel = true;
                                return;
                            }                            

                            // Reached only after the save succeeded; the tip names the selected
                            // line and the changeover type label.
                            model.ShowTips("产线【{0}】换型记录成功，换型方式【{1}】。".L10nFormat(lineChangeView.ChangeResource.Name, lineChangeView.ChangeType.ToLabel()));
                        }
                    }
                };

            });
        }
    }
}
