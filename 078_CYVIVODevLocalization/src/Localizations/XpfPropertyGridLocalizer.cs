/*
 * Supplies property grid captions for four string IDs by passing fixed Chinese texts through
 * L10N(), and hands every other ID to the inherited localizer.
 */
using System;
using DevExpress.Xpf.PropertyGrid;

namespace CYVIVO.Dev.Localization.Localizations
{
    public class XpfPropertyGridLocalizer : PropertyGridControlLocalizer
    {
        public override string GetLocalizedString(PropertyGridControlStringID id)
        {
            switch (id)
            {
                case PropertyGridControlStringID.CustomizationFormNewCategoryItem:
                    return "新建".L10N();
                case PropertyGridControlStringID.RefreshButton:
                    return "刷新".L10N();
                case PropertyGridControlStringID.ResetButton:
                    return "重置".L10N();
                case PropertyGridControlStringID.Search:
                    return "搜索属性".L10N();
            }
            // Any ID not matched above reaches the base implementation, so only these four
            // captions are overridden.
            return base.GetLocalizedString(id);
        }
    }
}
