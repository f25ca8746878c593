/*
 * Temporarily saves the repair information of a RepairViewModel, also bound to Ctrl+S. It is
 * enabled only while the model can submit and its defect list has unsaved changes.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Wpf.Command;
using System;

namespace CYVIVO.Wpf.MES.WIP.Repairs.Commands
{
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "暂存维修信息", Gestures = "Ctrl+S", GroupType = DXToolBarItemAlignment.Left)]
    public class SaveRepairRecord : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            RepairViewModel model = view.Current as RepairViewModel;
            return model != null && model.CanSubmit() && model.RepairDefectList.IsDirty;
        }

        public override void Execute(DetailLogicalView view)
        {
            RepairViewModel model = view.Current.CastTo<RepairViewModel>();
            model.SaveRepairRecord();
            // Marking the list saved after a successful save lets the IsDirty check in CanExecute
            // disable the command until the defects change again.
            model.RepairDefectList.MarkSaved();
            ClientRuntime.MessageService.ShowInstantMessage("保存成功！".L10N(), "提示".L10N(), 3);
        }
    }
}
