/*
 * For each parameter line with a positive quantity, reads the item's lot and LPN stock at the
 * line's warehouse and location in the order GetLotLpnOnhandsSortByLotAtt01 returns it. It takes
 * up to each row's available quantity until the line is covered, adding one result per lot used.
 * It then sends one MesDeductItemOnhand request per line. A shortfall throws before that line's
 * request, while earlier lines have already been passed to MesDeductItemOnhand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class IShippingOrderDetailController
    {
        /// <summary>
        /// 按仓库/库位的可用批次库存（批次生产日期先进先出）扣减物料，每个参数行一次扣减；
        /// 库存不足时报错；返回各批次的扣减结果
        /// </summary>
        public virtual List<DeductSoResult> DeductInvTransation(List<DeductSoParam> deductSoParams)
        {
            var result = new List<DeductSoResult>();
            // A null or empty parameter list returns an empty result without querying anything.
            if (deductSoParams == null || deductSoParams.Count == 0) return result;
            var now = RF.Find<ShippingOrder>().GetDbTime();
            var employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // Lines with zero or negative Qty are skipped and add no results.
            foreach (var param in deductSoParams.Where(p => p.Qty > 0))
            {
                var onhands = onhandController.GetLotLpnOnhandsSortByLotAtt01(param.WarehouseId, param.LocationId, new List<double> { param.ItemId });
                var data = new MesDeductItemOnhandData
                {
                    OpType = 2,
                    WoId = param.BillId,
                    WoNo = param.BillNo,
                    BillDtlId = param.DetailId,
                    BillDetailNo = param.BillNo,
                    EmpCode = employee?.Code,
                };
                var remain = param.Qty;
                foreach (var onhand in onhands)
                {
                    if (remain <= 0) break;
                    // Example: a need of 50 against rows with 30 then 40 available takes 30, then
                    // 20, and the loop stops with nothing left.
                    var qty = Math.Min(remain, onhand.AvailableQty);
                    // Rows with no available quantity are passed over.
                    if (qty <= 0) continue;
                    data.LotDatas.Add(new MesLotData { ItemId = param.ItemId, LotCode = onhand.LotCode, StorageLocationId = onhand.StorageLocationId, Qty = qty, IsFail = false });
                    result.Add(new DeductSoResult
                    {
                        CostDate = now,
                        ItemId = param.ItemId,
                        FeedRecordId = param.RecordId,
                        BillDetailId = param.DetailId,
                        LotCode = onhand.LotCode,
                        TransQty = qty,
                    });
                    remain -= qty;
                }
                // Any shortfall throws with the missing amount. For example, a need of 50 against
                // 30 available reports 20.
                if (remain > 0)
                    throw new ValidationException("物料[{0}]库存不足，还差{1}".L10nFormat(param.ItemCode, remain));
                AppRuntime.Service.Resolve<ILotLpnOnhand>().MesDeductItemOnhand(data);
            }
            return result;
        }
    }
}
