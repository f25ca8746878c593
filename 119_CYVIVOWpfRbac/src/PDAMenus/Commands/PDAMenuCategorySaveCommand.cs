/*
 * Save command for the category details form that, after the base refresh, splits the combined
 * Pictures bytes of the current category into its two picture fields.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.PDAMenus;
using CYVIVO.Wpf.Command;
using System;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Rbac.PDAMenus.Commands
{
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存当前数据", Gestures = "Ctrl+S", GroupType = CommandGroupType.CommonEditGroup)]
    public class PdaMenuCategorySaveCommand : FormSaveCommand
    {
        protected override void OnRefresh(DetailLogicalView view)
        {
            base.OnRefresh(view);
            var cView = view.Current as PdaMenuCategory;
            if (cView.Pictures == null || cView.Pictures.Length == 0)
            {
                return;
            }
            List<byte[]> list = PictureCombine.Split(cView.Pictures);
            cView.ActPicture = list[0];
            cView.InactPicture = list[1];
            cView.Pictures = null;
            // MarkSaved resets the status after the split, so the property changes made here do
            // not leave the refreshed entity marked as modified.
            cView.MarkSaved();
        }
    }
}
