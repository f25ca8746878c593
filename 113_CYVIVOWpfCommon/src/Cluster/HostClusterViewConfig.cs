/*
 * Sets up the WPF views for HostCluster: the view carries the Stop and Start list commands, and
 * the list view shows seven properties; the details, selection and query overrides add nothing.
 * Both commands are available only while the current list item is a HostCluster.
 */
using System.IO;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Command;
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.Common.Cluster
{
    internal class HostClusterViewConfig : WPFViewConfig<HostCluster>
    {
        protected override void ConfigView()
        {
            View.UseCommands(typeof(StopCommand), typeof(StartCommand));
        }

        protected override void ConfigListView()
        {
            // Of the entity's eight value properties, only Fail is left out of the list.
            View.Property(p => p.Address).ShowInList();
            View.Property(p => p.IsActived).ShowInList();
            View.Property(p => p.Performance).ShowInList();
            View.Property(p => p.Success).ShowInList();
            View.Property(p => p.TotalFail).ShowInList();
            View.Property(p => p.IsStop).ShowInList();
            View.Property(p => p.Master).ShowInList();
        }

        protected override void ConfigDetailsView()
        {

        }

        protected override void ConfigSelectionView()
        {

        }

        protected override void ConfigQueryView()
        {

        }
    }

    [Command(ImageName = "Pause", Label = "暂停", ToolTip = "暂停", GroupType= CommandGroupType.File)]
    public class StopCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // False with no current item, since an is test on null is false.
            return view.Current is HostCluster;
        }

        public override void Execute(ListLogicalView view)
        {
            ClientRuntime.MessageService.AskQuestion("请确保不要把所有HOST暂停，否则客户端会报错，确定要暂停吗？");
        }
    }

    [Command(ImageName = "RefreshData", Label = "恢复", ToolTip = "恢复", GroupType = CommandGroupType.File)]
    public class StartCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // Same rule as StopCommand: enabled only for a current HostCluster.
            return view.Current is HostCluster;
        }

        public override void Execute(ListLogicalView view)
        {
        }
    }
}
