/*
 * Two toolbar commands for the burn report detail view pass their work to the view model's async
 * methods. One sends the burn configuration, but only once an SN is entered, and clears the SN
 * when that succeeds. The other tests the connection and, on success, sets RequestFocus so the
 * dialog puts focus back on the SN input.
 */
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.BurnRecords.Commands
{
    /// <summary>
    /// 下发烧录配置命令
    /// </summary>
    [CYVIVO.Command(
        ImageName = "ArrowWithCircleDown",
        Label = "下发配置",
        ToolTip = "下发烧录配置到烧录机",
        GroupType = CommandGroupType.工具)]
    public class SendBurnConfigCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // 检查当前视图数据是否为烧录报工模型
            if (view.Current is not BurnReportViewModel vm) return false;

            // SN条码输入框不为空时才能执行
            return !string.IsNullOrWhiteSpace(vm.Sn);
        }

        /// <summary>
        /// As an async void override, this returns to the command framework at the first await; the
        /// remaining steps run when the send completes.
        /// </summary>
        public override async void Execute(DetailLogicalView view)
        {
            if (view.Current is not BurnReportViewModel vm) return;

            // 调用下发方法
            bool success = await vm.SendBurnConfigAsync();

            // 清空条码输入框
            if (success)
            {
                // With Sn cleared, CanExecute returns false until the next scan fills it.
                vm.Sn = string.Empty;
            }
        }
    }

    /// <summary>
    /// 测试烧录机通讯命令
    /// </summary>
    [CYVIVO.Command(
        ImageName = "PlaylistCheck",
        Label = "测试通讯",
        ToolTip = "测试与烧录机的通讯",
        GroupType = CommandGroupType.工具)]
    public class TestBurnConnectionCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            return view.Current is BurnReportViewModel;
        }

        public override async void Execute(DetailLogicalView view)
        {
            if (view.Current is not BurnReportViewModel vm) return;

            // 调用测试方法
            bool success = await vm.TestConnectionAsync();
            if (success)
            {
                // BurnReportCommand's PropertyChanged handler reacts to this flag by focusing the
                // SN input and resetting the flag to false.
                vm.RequestFocus = true;
            }
        }
    }
}
