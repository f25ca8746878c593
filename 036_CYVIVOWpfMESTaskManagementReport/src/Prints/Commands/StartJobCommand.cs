/*
 * Starts a job on the current PrintViewModel. It is enabled only when the dispatch task status is
 * Running, and it is grouped under Processing. Execute describes the command and the view model's
 * type and label in an InitLoginModel and runs a login. Only a passed login leads to StartJob,
 * which receives the login object.
 */
using System;
using System.Windows;
using CYVIVO;
using System.Security;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using System.Windows.Controls;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WIP;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.MES.TaskManagement.Reports;


namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints.Commands
{
    [Command(ImageName = "Play", Label = "开始作业", ToolTip = "开始作业", GroupType = CommandGroupType.Processing)]
    public class StartJobCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var model = view.Current as PrintViewModel;
            // The command stays disabled when there is no PrintViewModel or dispatch task, or when
            // the status is anything other than Running.
            return base.CanExecute(view) && model != null && model.DispatchTask != null && model.DispatchTask.TaskStatus == DispatchTaskStatus.Running;
        }

        public override void Execute(DetailLogicalView view)
        {
            // The model name is read from the entity metadata label registered for PrintViewModel.
            var init = new InitLoginModel
            {
                ParentType = "",
                CommandName = this.Label,
                FullName = typeof(PrintViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(PrintViewModel)).Label,
                ModelType = typeof(PrintViewModel).GetQualifiedName(),
                Platform = 1
            };
            var login = new LoginViewModel(init);

            // If the login is not passed, the method returns before the view model is touched.
            if (!login.IsPass) return;
            var model = view.Current as PrintViewModel;
            // Unlike StartTaskReportCommand, this passes the login result to the view model.
            model.StartJob(login);
        }
    }
}
