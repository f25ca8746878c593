/*
 * Offers a line-change action on a data-collection detail view and records the change when the
 * user confirms. CanExecute enables the command only for a DataCollectionViewModel. Execute takes
 * that model's workcell, pre-fills a LineChangeViewModel with the workcell's resource, and shows
 * it in a dialog with Cancel and Confirm buttons. The dialog's Closing handler does all validation
 * and saving, and it cancels the close when input is missing or the save throws.
 */
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using System;

namespace CYVIVO.Wpf.MES.WIP.LineChanges
{
    /// <summary>
    /// 产线换型命令
    /// </summary>
    [Command(ImageName = "Refresh", Label = "产线换型", ToolTip = "产线换型", GroupType = CommandGroupType.Production)]
    public class ChangeLineCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // The type check is what lets Execute use the cast result without a null test.
            return base.CanExecute(view) && view.Current is DataCollectionViewModel;
        }

        public override void Execute(DetailLogicalView view)
        {
            DataCollectionViewModel dataCollectionViewModel = view.Current as DataCollectionViewModel;

            CYVIVO.MES.WIP.Workcell workcell = dataCollectionViewModel.GetWorkcell();
            // Seeds the dialog with the workcell's current resource, so confirming without
            // changing the lookup records that same resource.
            LineChangeViewModel viewModel = new LineChangeViewModel(workcell.ResourceId);


            //打开
            ControlResult ctrl = new DetailsUITemplate(typeof(LineChangeViewModel), "DetailsView").CreateUI();
            ctrl.MainView.Data = viewModel;
            ClientRuntime.Workbench.ShowDialog(ctrl, w =>
            {
                w.Title = "产线换型".L10N();
                w.Height = 260;
                w.Width = 460;
                // The commands are rebuilt so their indexes are fixed: 0 is Cancel and 1 is
                // Confirm, matching the w.Result checks in the Closing handler.
                w.Commands.Clear();
                w.Commands.Insert(0, "取消");
                w.Commands.Insert(1, "确认");

                // Runs on every close attempt. Setting e.Cancel to true keeps the dialog open so
                // the user can correct the input.
                w.Closing += (s, e) =>
                {
                    // Result 0 (Cancel) closes the dialog without saving anything.
                    if (w.Result == 0)
                    {
                        //取消
                        return;
                    }

                    if (w.Result == 1)
                    {
                        //确认，保存产线换型记录。
                        if (viewModel.ChangeResource == null)
                        {
                            // With no resource chosen, nothing is saved and the dialog stays open.
                            ClientRuntime.MessageService.ShowError("请选择换型产线。".L10N());
                            e.Cancel = true;
                            return;
                        }

                        try
                        {
                            // OperateById is left null when the workcell has no positive
                            // EmployeeId; for example, EmployeeId 0 saves a null operator.
                            LineChangeRecord record = new LineChangeRecord
                            {
                                ResourceId = viewModel.ChangeResourceId, 
                                ChangeType = viewModel.ChangeType,
                                OperateById = workcell.EmployeeId > 0 ? workcell.EmployeeId : (double?)null
                            };
                            RepositoryFactory.Save(record);
                        }
                        catch (Exception ext)
                        {
                            // A failed save shows the exception message and keeps the dialog open
                            // for a retry, so the success tip below is never shown.
                            ClientRuntime.MessageService.ShowError(ext.Message);
                            e.Cancel = true;
                            return;
                        }

                        // Reached only after the record was saved. The tip is written into the
                        // originating data-collection view, not into the dialog.
                        dataCollectionViewModel.ShowTips("产线【{0}】换型记录成功，换型方式【{1}】。".L10nFormat(viewModel.ChangeResource.Name, viewModel.ChangeType.ToLabel()));
                       
                    }

                   

                };
            });
        }
    }
}
