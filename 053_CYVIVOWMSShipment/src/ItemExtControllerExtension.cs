/*
 * Checks that every serial number allotted to a wave line is among the given label numbers and
 * label serial numbers, and returns the summed allotted quantity, with or without the check.
 */
using System.Linq;
using System.Collections.Generic;

using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 物料扩展控制器的波次序列号校验
    /// </summary>
    public static class ItemExtControllerExtension
    {
        /// <summary>
        /// 校验波次分配明细的序列号：序列号管理的物料，分配的每个序列号都须是该物料、批次、扩展属性的在册序列号；
        /// 返回序列号数量
        /// </summary>
        public static decimal CheckSerialNumberAllotQty(this ItemExtController controller, ItemStockData itemStockData,
            List<WavePlanSn> wavePlanSns, List<LabelBaseDataExt> labels, List<LabelSnBaseData> labelSns, string lineNo)
        {
            // Summed before any check, so items that are not serial-managed, or have no stock
            // data, still get their total.
            var snQty = wavePlanSns.Sum(p => p.Qty);
            if (itemStockData == null || !controller.CheckIsSerialNumber(itemStockData)) return snQty;

            // Label numbers and label serials are merged into one set, and null entries are
            // dropped.
            var serials = new HashSet<string>(labels.Select(p => p.No).Concat(labelSns.Select(p => p.SerialNumber)).Where(p => p != null));
            // Distinct lists a repeated unknown serial only once in the error.
            var unknown = wavePlanSns.Where(p => !serials.Contains(p.SN)).Select(p => p.SN).Distinct().ToList();
            if (unknown.Count > 0)
                throw new ValidationException("行号:[{0}]的序列号:[{1}]不是该物料批次的在册序列号".L10nFormat(lineNo, string.Join(",", unknown)));
            return snQty;
        }
    }
}
