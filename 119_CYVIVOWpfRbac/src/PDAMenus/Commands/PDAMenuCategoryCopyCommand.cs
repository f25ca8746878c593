/*
 * Copy-and-add command for menu categories: after the base copy creates the new item, a stored
 * combined picture is split back into its two separate picture fields.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.PDAMenus;
using CYVIVO.Wpf.Command;
using System;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Rbac.PDAMenus.Commands
{
    [Command(ImageName = "ContentCopy", Label = "复制添加", ToolTip = "复制并添加当前行数据", Gestures = "Ctrl+Shift+C", GroupType = CommandGroupType.CommonEditGroup, Location = CommandLocation.AfterToolBarItemAsButton)]
    public class PdaMenuCategoryCopyCommand : ListCopyCommand
    {

        protected override void OnItemCreated(Entity entity)
        {
            base.OnItemCreated(entity);
            var view = entity as PdaMenuCategory;
            if(view.Pictures == null ||  view.Pictures.Length == 0)
            {
                return;
            }
            // The first split part becomes ActPicture and the second InactPicture; clearing
            // Pictures afterwards leaves only the two separate fields set.
            List<byte[]> list = PictureCombine.Split(view.Pictures);
            view.ActPicture = list[0];
            view.InactPicture = list[1];
            view.Pictures = null;
        }
    }
}
