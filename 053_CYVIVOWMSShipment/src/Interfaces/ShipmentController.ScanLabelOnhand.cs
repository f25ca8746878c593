/*
 * Checks scanned labels and finds the stock and shipping orders they relate to, reading serial
 * location data through PackingLabelSnService. ValidateSn first runs the general label check, then
 * requires every serial lowest-level label to be in the current warehouse. GetLabelOnhand turns a
 * list of label numbers into one onhand row with its LPN and location code, and rejects labels
 * spread over different stock. GetStandardPickingOrder builds a paged shipping-order query from
 * warehouse, keyword and delivery-date filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces.Data;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货服务：配件备货扫描校验、标准拣货发运单查询
    /// </summary>
    public partial class ShipmentController
    {
        /// <summary>
        /// 校验扫描的标签：标签与最下级标签可用（见 VailidateLable），有序列号的最下级标签须在当前仓库
        /// </summary>
        /// <param name="warehouseId">当前仓库Id</param>
        /// <param name="label">扫描的标签</param>
        /// <param name="labels">扫描标签追溯到的最下级标签</param>
        /// <param name="isSameOnhand">是否同实物</param>
        /// <param name="isAutoUnBind">是否自动解绑</param>
        public virtual void ValidateSn(double warehouseId, PackingLabelEx label, EntityList<PackingLabelEx> labels, bool isSameOnhand, bool isAutoUnBind)
        {
            VailidateLable(label, labels, isSameOnhand, isAutoUnBind);
            // Only serial lowest-level labels are checked for warehouse, each number once; with
            // none, nothing beyond the label check applies.
            var sns = labels.Where(p => p.IsSequence).Select(p => p.No).Distinct().ToList();
            if (!sns.Any()) return;
            var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(sns);
            // The message names the scanned label, even when the mismatch comes from one of its
            // lowest-level labels.
            if (labelSns.Any(p => p.WarehouseId != warehouseId))
                throw new ValidationException("标签[{0}]所在仓库不是当前登录的仓库！".L10nFormat(label.No));
        }

        /// <summary>
        /// 标签所在的库存：按标签序列号的库位、物料、批次、LPN、货主/项目/任务、扩展属性与库存状态定位一行库存，
        /// 这些标签须在同一库存；没有序列号记录（非序列号管理的标签）时只带回标签号
        /// </summary>
        private LabelOnhandData GetLabelOnhand(List<string> labelNos)
        {
            var result = new LabelOnhandData { LabelNos = labelNos };
            // On a null or empty list the result carries only LabelNos, with no onhand id.
            if (labelNos == null || !labelNos.Any()) return result;
            var sns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(labelNos);
            if (!sns.Any()) return result;
            var onhandKeys = sns.Select(p => new { p.StorageLocationId, p.Lpn, p.ItemId, p.Lot, p.ItemExtProp, p.StorerCode, p.ProjectNo, p.TaskNo, p.OnhandState }).Distinct().ToList();
            // Example: two serials at the same location, item and lot but with different LPNs give
            // two keys and throw.
            if (onhandKeys.Count > 1)
                throw new ValidationException("标签[{0}]不在同一库存中".L10nFormat(string.Join(",", labelNos)));
            // All rows share one key here, so the first row stands for every label.
            var sn = sns.First();
            if (!sn.StorageLocationId.HasValue)
                throw new ValidationException("标签[{0}]没有所在库位".L10nFormat(sn.Sn));
            var onhand = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(sn.StorageLocationId.Value, sn.ItemId, sn.Lot, new InvOptionalParam
            {
                Lpn = sn.Lpn,
                StorerCode = sn.StorerCode,
                ProjectNo = sn.ProjectNo,
                TaskNo = sn.TaskNo,
                ItemExtProp = sn.ItemExtProp,
                State = sn.OnhandState
            });
            if (onhand == null)
                throw new ValidationException("标签[{0}]所在的库存不存在".L10nFormat(sn.Sn));
            result.OnhandId = onhand.Id;
            result.LPN = onhand.Lpn;
            // The location code stays null if the location cannot be loaded.
            result.StorageLocCode = RF.GetById<StorageLocation>(sn.StorageLocationId.Value)?.Code;
            return result;
        }

        /// <summary>
        /// 标准拣货的发运单：本仓库、未申请取消、有已确认未拣货的分配明细；
        /// 关键字按发运单号，发货日期按当天（含当天零点，不含次日零点）
        /// </summary>
        private EntityList<ShippingOrder> GetStandardPickingOrder(double warehouseId, string keyword, DateTime? shippingDate, PagingInfo pagingInfo)
        {
            var query = Query<ShippingOrder>().Where(p => p.ShippingWareHouseId == warehouseId && !p.IsReqCancel);
            // Keeps only orders with at least one assign that is confirmed but not yet picked.
            query.Exists<ShippingOrderAssign>((o, a) => a.Where(p => p.ShippingOrderId == o.Id && p.IsConfirm && !p.IsPicking));
            if (!string.IsNullOrEmpty(keyword))
            {
                keyword = ToolController.ConvertKeyword(keyword);
                query.Where(p => p.No.Contains(keyword));
            }
            if (shippingDate.HasValue)
            {
                // The window is 24 hours from shippingDate itself, so a date with a time of day
                // shifts the range.
                var endTime = shippingDate.Value.AddDays(1);
                query.Where(p => p.DeliveryDate >= shippingDate && p.DeliveryDate < endTime);
            }
            // Higher OrderState values come first, then order number ascending, and paging is
            // applied to that order.
            return query.OrderByDescending(p => p.OrderState).ThenBy(p => p.No)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
