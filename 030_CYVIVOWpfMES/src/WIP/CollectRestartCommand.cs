/*
 * Restarts collection on a detail view whose current object is a DataCollectionViewModel: it
 * resets the model, clears tips and errors, then puts focus back on the barcode.
 */
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.WIP
{
    /// <summary>
    /// 采集界面重新开始：清空本次采集的信息，光标回到条码
    /// </summary>
    [Command(ImageName = "Refresh", Label = "重新开始", ToolTip = "清空本次采集的信息，重新开始", GroupType = CommandGroupType.Business)]
    public class CollectRestartCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            return base.CanExecute(view) && view.Current is DataCollectionViewModel;
        }

        public override void Execute(DetailLogicalView view)
        {
            // The cast relies on CanExecute having confirmed this type.
            var model = (DataCollectionViewModel)view.Current;
            model.Reset();
            model.ClearInfos();
            model.FocuseBarcode();
        }
    }
}
