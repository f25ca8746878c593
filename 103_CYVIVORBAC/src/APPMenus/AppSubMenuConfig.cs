/*
 * Maps AppSubMenu to APP_MENU_SUB with every registered property, enables tree support and
 * phantoms, and calls DisableInvOrg.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.APPMenus
{
    class AppSubMenuConfig : EntityConfig<AppSubMenu>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APP_MENU_SUB").MapAllProperties();
            Meta.IsTreeEntity = true;
            Meta.SupportTree();
            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
        }
    }
}
