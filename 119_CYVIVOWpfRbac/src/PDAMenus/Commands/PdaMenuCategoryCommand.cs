/*
 * Manager-group command that opens the category list in the workbench, passing ShowView a key
 * built from the view name and the PdaMenuCategory type, plus a factory that builds the list UI
 * and sets a localized title.
 */
using System;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.PDAMenus;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.Rbac.PDAMenus.Commands
{
    [Command(ImageName = "FormatListBulletedType", Label = "分类维护", GroupType = CommandGroupType.ManagerGroup)]
    public class PdaMenuCategoryCommand : ClientCommand
    {
        protected override void ExecuteCore()
        {
            var key = Workbench.CreateKey("ListView", typeof(PdaMenuCategory));
            Workbench.ShowView(key, v =>
            {
                var control = new ListUITemplate(typeof(PdaMenuCategory), "ListView").CreateUI();
                v.Title = "菜单分类".L10N();

                return control;
            });
        }

    }
}
