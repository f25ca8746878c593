/*
 * Binding labels onto a parent package for mixed-item packing: it validates the parent label, then
 * loads data through the base handle and fills in the mixed-item packing setting if it is missing.
 */
using CYVIVO.WMS.Common;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CYVIVO.WMS.Labels.Handles
{
    /// <summary>
    /// 标签绑定板托的句柄
    /// </summary>
    [Service(FallbackType = typeof(BindingMixLabelHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class BindingMixLabelHandle : BindingLabelHandle
    {
        public override void ValidatBindingLabels(string bindingParentNo, LabelCollectData bindingParentLabel)
        {
            // A non-empty parent number other than "*" with no label found is rejected; with no
            // label otherwise, checks end; a scrapped or serial-number parent is rejected.
            if (bindingParentNo.IsNotEmpty() && bindingParentNo != "*" && bindingParentLabel == null)
                throw new ValidationException("上级包装[{0}]不存在".FormatArgs(bindingParentNo));
            else if (bindingParentLabel == null)
                return;
            else if (bindingParentLabel.IsScrapped)
                throw new ValidationException("上级包装[{0}]已报废".L10nFormat(bindingParentLabel.No));
            else if (bindingParentLabel.IsSequence)
                throw new ValidationException("上级包装[{0}]是序列号条码".L10nFormat(bindingParentLabel.No));
        }

        public override void LoadData(List<string> bindingNos, string bindingToParentNo)
        {
            base.LoadData(bindingNos, bindingToParentNo);
            // Queried only when still unset, so an existing value is kept.
            if (!IsMixItemPacking.HasValue)
            {
                IsMixItemPacking = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingLabelExIsMixItem();
            }
        }
    }
}
