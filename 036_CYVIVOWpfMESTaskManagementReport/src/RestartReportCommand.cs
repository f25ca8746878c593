/*
 * Provides a detail-view command that resets the task-report screen after a login check.
 * CanExecute enables it only when the current item is a TaskReportViewModel. Execute builds an
 * InitLoginModel from this command's label and the view model's type and metadata label, then
 * creates a LoginViewModel from it. Only if IsPass is true does it reset the current view model
 * and move focus to barcode entry.
 */
using System;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 重新开始命令，登录认证后重置报工界面
    /// </summary>
    [Command(ImageName = "Refresh", Label = "重新开始", ToolTip = "重新开始", GroupType = GroupType.BusinessOperation)]
    public class RestartReportCommand : DetailViewCommand
    {
        /// <summary>
        /// 是否可以执行命令
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override bool CanExecute(DetailLogicalView view)
        {
            // Requiring the current item to be a TaskReportViewModel is what lets Execute cast
            // view.Current without a null check.
            return base.CanExecute(view) && view.Current is TaskReportViewModel;
        }

        /// <summary>
        /// 执行
        /// </summary>
        public override void Execute(DetailLogicalView view)
        {
            //打开登录认证窗口后，才继续进行重新开始处理
            var initModel = new WIP.InitLoginModel
            {
                ParentType = "",
                CommandName = this.Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = MetaModel.CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = 1,
            };

            var model = new WIP.LoginViewModel(initModel);
            // If the login check does not pass, the report screen is left untouched.
            if (model.IsPass)
            {
                //登录成功后再重置，并聚焦到扫描条码
                var taskReportViewModel = view.Current as TaskReportViewModel;
                taskReportViewModel.Reset(true);
                taskReportViewModel.FocuseBarcode();
            }
        }
    }
}
