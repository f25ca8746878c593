/*
 * Finds in-stock, unscrapped packing label serials whose item, lot, product batch, colour
 * masterbatch and warehouse match the return, and whose linked onhand row can cover the whole
 * requested quantity. It then deducts from them, largest first, until the requested quantity is
 * met.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController
    {
        /// <summary>
        /// 退料扣减的包装标签序列：在库、未报废、物料/批次/产品批次/颜色母粒/仓库与退料一致且库存行可用数够整笔净重的序列，
        /// 按数量从大到小扣减，直到扣够退料数量
        /// </summary>
        /// <param name="param">退料库存条件（物料、批次、产品批次、颜色母粒、仓库、数量）</param>
        /// <returns>扣减的标签信息</returns>
        public virtual List<LabelInfo> GetSubtractionPackingLabelSns(OnhandParamInfo param)
        {
            var loadOps = new EagerLoadOptions();
            loadOps.LoadWithViewProperty();
            // Each serial is paired with its onhand row through warehouse, location, LPN, storer,
            // state, project and task. The onhand row's AvailableQty is compared with the full
            // param.Qty, not with what is still left to deduct.
            var list = DB.Query<PackingLabelSn>("d")
                .Where(p => p.SNState == SNState.InStock)
                .Join<LotLpnOnhand>("o", (d, o) => d.WarehouseId == o.WarehouseId && d.StorageLocationId == o.StorageLocationId && d.Lpn == o.Lpn && d.StorerCode == o.StorerCode && d.OnhandState == (OnhandState)o.State && d.ProjectNo == o.ProjectNo && d.TaskNo == o.TaskNo)
                .Join<PackingLabelEx>("l", (d, l) => d.PackingLabelId == l.Id)
                .Where<PackingLabelEx, LotLpnOnhand>((d, l, o) =>
                    l.Lot == o.LotCode && l.ItemId == o.ItemId &&
                    (!l.IsScrapped) && l.Qty > 0 &&
                    o.AvailableQty >= param.Qty && o.ItemId == param.ItemId &&
                    o.WarehouseId == param.WarehouseId && o.Lot.LotAtt04 == param.ProductBatch && o.LotCode == param.LotCode &&
                    l.ColorMasterBatch == param.ColorMasterBatch)
                .OrderByDescending(p => p.Qty).ToList(null, loadOps);

            var labelInfos = new List<LabelInfo>();
            var qty = param.Qty;
            // Because the total is checked before the loop, the loop always brings qty down to
            // zero.
            if (qty > list.Sum(p => p.Qty)) throw new ValidationException("库存可拆分投料条码数量少于扫描条码数量。".L10N());
            foreach (var item in list)
            {
                // For example, a request of 30 against labels of 20 and 15 deducts 20 and then 10.
                var qtyToSub = item.Qty >= qty ? qty : item.Qty;
                qty = item.Qty >= qty ? 0 : (qty - item.Qty);
                // IsScrap is set only when a label is used up completely. In the example above, it
                // is true for the 20 label and false for the 15 label.
                labelInfos.Add(new LabelInfo
                {
                    PackingLabelId = item.PackingLabelId,
                    LabelNo = item.Sn,
                    SubtractionQty = qtyToSub,
                    IsScrap = item.Qty == qtyToSub
                });
                // Once the request is covered, any smaller labels that remain are left untouched.
                if (qty <= 0) break;
            }
            return labelInfos;
        }
    }
}
