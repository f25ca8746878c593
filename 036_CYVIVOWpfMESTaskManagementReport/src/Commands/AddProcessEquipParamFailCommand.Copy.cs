/*
 * Adds a fail row under the selected process equipment parameter. CanExecute enables the command
 * only when a parent parameter row is selected, and CreateNewItem links each new row to that
 * parent.
 */
using CYVIVO;
using CYVIVO.View.Framework;
using CYVIVO.Wpf.View.Framework;
using CYVIVO.Wpf.Command;
using CYVIVO.MES.ProcessEquipParams;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [CommandAttribute(Label = "添加", ImageName = "AddEntity", GroupType = 10)]
    public class AddProcessEquipParamFailCommand : ListAddCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var parent = view.Parent?.Current as ProcessEquipParamViewModel;
            return view.CanAddItem() && parent != null;
        }

        protected override Domain.Entity CreateNewItem()
        {
            var item = base.CreateNewItem() as ProcessEquipParamFailViewModel;
            // The parent is read again at creation time, so the new row takes the Id of whichever
            // parameter row is current when the add happens.
            var parent = base.View.Parent.Current as ProcessEquipParamViewModel;
            //设置查询参数
            item.ProcessStepId = parent.Id;
            return item;
        }
    }
}
