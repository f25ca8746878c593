/*
 * Opens the database migration window from a list view, marshalling the call onto the main thread
 * when invoked elsewhere.
 */
using CYVIVO.Wpf.Mda.DbManagement;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Mda.Domain.Command
{
    [Command(Label = "升级数据库", GroupType = KnownCommandGroup.Unknown, ImageName = "Upgrade")]
    public class UpgradeDatabaseCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            ClientRuntime.MainThread.InvokeIfRequired(() =>
            {
                DbMigrationDialog.ShowWindow(false);
            });
        }
    }
}
