/*
 * Replaces the message box button captions: four numeric ids each map to a Chinese literal that
 * goes through L10N before it is returned, and every other id falls back to the base localizer's
 * text.
 */
using System;
using DevExpress.Xpf.Core;

namespace CYVIVO.Dev.Localization.Localizations {
    public class XpfDXMessageBoxLocalizer:DevExpress.Xpf.Core.DXMessageBoxLocalizer {
        public override string GetLocalizedString(DevExpress.Xpf.Core.DXMessageBoxStringId id) {
            switch(id) {
                case (DevExpress.Xpf.Core.DXMessageBoxStringId)(1):
                    return "取消".L10N();
                case (DevExpress.Xpf.Core.DXMessageBoxStringId)(3):
                    return "否".L10N();
                case (DevExpress.Xpf.Core.DXMessageBoxStringId)(0):
                    return "确定".L10N();
                case (DevExpress.Xpf.Core.DXMessageBoxStringId)(2):
                    return "是".L10N();
                // Any id outside 0 to 3 keeps its base text, so translating another caption only
                // needs one more case.
                default:
                    return base.GetLocalizedString(id);
            }
        
        }
    }
}
