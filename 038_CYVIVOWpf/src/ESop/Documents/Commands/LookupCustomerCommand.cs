/*
 * Lookup command for picking customers, enabled only while the parent view has a current record
 * whose persistence status is not New.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.ESOP.Documents.Commands
{
    [Command(ImageName = "PlaylistCheck", Label = "选择", ToolTip = "选择", GroupType = 10, DisplayMode = CommandDisplayMode.Default)]
    public class LookupCustomerCommand : LookupCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // The command stays disabled both when nothing is selected and when the parent record
            // is still New.
            return view.Parent.Current != null && !(view.Parent.Current.PersistenceStatus == PersistenceStatus.New);
        }

        protected override void OnAccept()
        {
            base.OnAccept();
        }
    }
}
