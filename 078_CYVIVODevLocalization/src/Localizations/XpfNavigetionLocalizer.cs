/*
 * Returns Chinese text for ten NavigationStringId values, passing each literal through L10N().
 * Every other id goes to the base NavigationLocalizer and comes back unchanged. Lookups keep no
 * state and use no format placeholders.
 */
using System;
using DevExpress.Xpf.Navigation;
namespace CYVIVO.Dev.Localization.Localizations
{
    public class XpfNavigetionLocalizer : NavigationLocalizer
    {
        public override string GetLocalizedString(NavigationStringId id)
        {
            switch (id)
            {
                case NavigationStringId.NavUICancel:
                    return "取消".L10N();
                case NavigationStringId.NavUIDialogWarningContent:
                    return "导航选项".L10N();
                // NavUIDialogWarningContent1 and NavUIStyleCompact return the same literal but are
                // separate cases, so changing one leaves the other as it is.
                case NavigationStringId.NavUIDialogWarningContent1:
                    return "紧凑导航风格".L10N();
                case NavigationStringId.NavUIDialogWarningContent2:
                    return "按此顺序显示".L10N();
                case NavigationStringId.NavUIDialogWarningContent3:
                    return "可视项最大值:".L10N();
                case NavigationStringId.NavUIOK:
                    return "确定".L10N();
                case NavigationStringId.NavUIReset:
                    return "重置".L10N();
                case NavigationStringId.NavUIStyleCompact:
                    return "紧凑导航风格".L10N();
                case NavigationStringId.NavUIStyleMaxVisibleItem:
                    return "可视项最大数".L10N();
                case NavigationStringId.NavUIStyleNavOption:
                    return "导航风格...".L10N();
                // Unlisted ids skip L10N() and keep the base text.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
