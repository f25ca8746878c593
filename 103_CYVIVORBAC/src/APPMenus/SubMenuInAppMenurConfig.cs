/*
 * Maps SubMenuInAppMenu to APP_SUBMENU_IN_APPMENU with all properties, enables phantoms and calls
 * DisableInvOrg, without the tree setup that AppSubMenu gets.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.APPMenus
{
    /// <summary>
    /// App菜单下的子菜单对应关系表配置类
    /// </summary>
    class SubMenuInAppMenurConfig:EntityConfig<SubMenuInAppMenu>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APP_SUBMENU_IN_APPMENU").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
        }
    }
}
