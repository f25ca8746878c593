/*
 * Maps five NavBarStringId values to Chinese literals, each passed through L10N(), and leaves
 * every other id to the base NavBarLocalizer. The class keeps no state, so each call depends only
 * on its id.
 */
using System;
using DevExpress.Xpf.NavBar;
namespace CYVIVO.Dev.Localization.Localizations
{
    public class XpfNavBarLocalizer : NavBarLocalizer
    {
        public override string GetLocalizedString(NavBarStringId id)
        {
            switch (id)
            {
                case NavBarStringId.AlreadyInGroupMessage:
                    return "当前组已存在".L10N();
                case NavBarStringId.AlreadyInGroupMessage1:
                    return "当前项已存在".L10N();
                case NavBarStringId.NavItemsButtonTitle:
                    return "添加或删除按钮".L10N();
                case NavBarStringId.NavItemsLess:
                    return "显示更少按钮".L10N();
                case NavBarStringId.NavItemsMore:
                    return "显示更多按钮".L10N();
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
