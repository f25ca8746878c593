/*
 * Starts the current print task. It is enabled only when the dispatch task status is NotStarted,
 * and it is grouped under Processing. Execute builds an InitLoginModel holding this command's
 * label and PrintViewModel's full name, label and qualified type name, with an empty ParentType
 * and Platform 1. It runs a login, and only when the login passes does it call StartWork.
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
    [Command(ImageName = "Play", Label = "任务开工", ToolTip = "任务开工", GroupType = CommandGroupType.Processing)]
    public class StartTaskReportCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var model = view.Current as PrintViewModel;
            // NotStarted is the only status that enables this command. A running task instead
            // enables StartJobCommand.
            return base.CanExecute(view) && model != null && model.DispatchTask != null && model.DispatchTask.TaskStatus == DispatchTaskStatus.NotStarted;
        }
        public override void Execute(DetailLogicalView view)
        {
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

            // A failed login stops here and leaves the task status unchanged.
            if (!login.IsPass) return;
            var model = view.Current as PrintViewModel;
            // The login result is not passed on, because StartWork is called with no arguments.
            model.StartWork();
        }
    }
}
