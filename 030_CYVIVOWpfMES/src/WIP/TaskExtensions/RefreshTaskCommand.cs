/*
 * List command that asks the related main data-collection view to refresh its report tasks. It
 * picks batch or serial retrospect from the view model's concrete type, and it is enabled only
 * while the main view has a current item.
 */
using CYVIVO.Resources.WipResources;
using CYVIVO.Wpf.MES.WIP.TaskMan;
using System;
using System.Threading.Tasks;
using System.Windows;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.WIP.TaskExtensions
{
    /// <summary>
    /// 刷新任务列表命令
    /// </summary>
    [Command(GroupType = CommandGroupType.Data,
      Label = "刷新",
      ToolTip = "刷新任务列表",
      ImageName = "Refresh")]
    public class RefreshTaskCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            return view.Relations.Find("mainView")?.Current != null;
        }

        public override void Execute(ListLogicalView view)
        {
            var mainViewModel = view.Relations.Find("mainView")?.Current as DataCollectionViewModel;
            // A BatchDataCollectionViewModel gives Batch and any other model gives Serial. A null
            // model also gives Serial, but the check below returns before the value is used.
            var retrospectType = mainViewModel is BatchDataCollectionViewModel ? CYVIVO.Items.RetrospectType.Batch : CYVIVO.Items.RetrospectType.Serial;
            if (mainViewModel == null)
            {
                return;
            }

            mainViewModel.RefrshReportTasks(retrospectType);
        }
    }
}
