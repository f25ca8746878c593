/*
 * Opens a menu's module in the workbench, using the menu's target.
 */
using CYVIVO.MetaModel;
using CYVIVO.Rbac.Menus;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Rbac.Menus.Models
{
    public static class MenuViewModelExtension
    {
        /// <summary>
        /// 打開模塊
        /// </summary>
        /// <param name="menu"></param>
        public static void OpenModule(this Menu menu)
        {
            // The module is looked up by key and cast with as, so a missing or non-WPF module
            // reaches the workbench as null.
            var currentModel = CommonModel.Modules.FindModule(menu.ModuleKey) as WPFModuleMeta;
            ClientRuntime.Workbench.OpenModule(currentModel, menu.Target);
        }
    }
}
