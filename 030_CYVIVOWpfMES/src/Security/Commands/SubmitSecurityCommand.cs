/*
 * Detail-view command that is enabled only when the view's current item is a SecurityViewModel,
 * and on execution hands that model to its own Submit method.
 */
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    [CommandAttribute(ImageName = "SettingFinish", Label = "提交", ToolTip = "提交", GroupType = CommandGroupType.Export)]
    public class SubmitSecurityCommand : DetailViewCommand
    {
        /// <summary>
        /// 当前数据为防伪视图模型时可用
        /// </summary>
        /// <param name="view"></param>
        public override bool CanExecute(DetailLogicalView view)
        {
            var vm = view.Current as SecurityViewModel;
            if (vm == null)
                return false;
            return true;
        }
        /// <summary>
        /// 提交防伪，保存并打印
        /// </summary>
        /// <param name="view"></param>
        public override void Execute(DetailLogicalView view)
        {
            var vm = view.Current.CastTo<SecurityViewModel>();
            vm.Submit();
        }
    }
}
