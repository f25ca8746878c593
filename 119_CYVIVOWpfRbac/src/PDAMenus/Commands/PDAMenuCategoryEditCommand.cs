/*
 * Edit command for menu categories that prepares the entity before editing by splitting its
 * combined Pictures bytes into ActPicture and InactPicture.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.PDAMenus;
using CYVIVO.Wpf.Command;
using System;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Rbac.PDAMenus.Commands
{
    [Command(Label = "修改", GroupType = CommandGroupType.CommonEditGroup , ImageName = "Edit")]
    public class PdaMenuCategoryEditCommand : ListEditCommand
    {

        protected override Entity GetEditEntity()
        {
            var view = base.GetEditEntity() as PdaMenuCategory;
            if (view.Pictures != null && view.Pictures.Length > 0)
            {
                List<byte[]> list = PictureCombine.Split(view.Pictures);
                view.ActPicture = list[0];
                view.InactPicture = list[1];
                view.Pictures = null;
                // The split changes properties, so an existing entity is marked saved again and
                // the edit starts without those changes counted; a new entity keeps its New
                // status.
                if (view.PersistenceStatus != PersistenceStatus.New)
                {
                    view.MarkSaved();
                }
            }
            return view;
        }
    }
}
