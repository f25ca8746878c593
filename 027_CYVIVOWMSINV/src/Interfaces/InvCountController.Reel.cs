/*
 * Checks that a scanned serial is inside a count order's scope. It throws a validation error
 * unless the order has a detail for the serial's item, and one of those details has the serial's
 * on-hand state.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController
    {
        /// <summary>
        /// 扫描的序列号要在盘点单的范围内：盘点单有该物料的明细，且其中有与序列号库存状态相同的明细
        /// </summary>
        private void ValidationCountRange(CountScanData data, StockCount stockCount, PackingLabelSn sn, List<CountScanReturnData> rst)
        {
            var itemDetails = stockCount.StockCountDetailList.Where(p => p.ItemId == sn.ItemId).ToList();
            if (itemDetails.Count == 0)
                throw new ValidationException("标签[{0}]的物料不在盘点单[{1}]中！".L10nFormat(data.RID, stockCount.No));
            // Only the same item's details are searched. A matching state on another item's line
            // does not count.
            if (!itemDetails.Any(p => p.OnhandState == sn.OnhandState))
                throw new ValidationException("标签[{0}]的库存状态不在盘点单[{1}]中！".L10nFormat(data.RID, stockCount.No));
        }
    }
}
