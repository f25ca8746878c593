/*
 * Back-flushes materials for outsourced item bills in stages. Recording ASN deliveries raises each
 * bill's SetQty to the delivered count, capped at the bill quantity. The pull job then picks bills
 * whose SetQty exceeds LastSetQty and handles each one in its own transaction. For each bill it
 * builds an outsourcing shipping order for the back-flush quantity still unissued, allocated from
 * qualified stock in the supplier's warehouse. The order goes through the same validation and
 * stock deduction as orders received from outside, is uploaded to the ERP, and the bill's
 * LastSetQty is then advanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MES.OutSourceStocks;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Common;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 采购建ASN时登记委外用料清单待倒冲套数（取累计送货数，不超过清单数量），由拉式物料倒冲任务 CreatePullJob 扣料
        /// </summary>
        /// <param name="osItemBillPullQtyDic">委外用料清单, 累计送货数</param>
        public virtual void CreateAsnOutSourceItemBillPullJob(Dictionary<OutSourceItemBill, decimal> osItemBillPullQtyDic)
        {
            if (osItemBillPullQtyDic == null || osItemBillPullQtyDic.Count == 0) return;
            var bills = new EntityList<OutSourceItemBill>();
            foreach (var kv in osItemBillPullQtyDic)
            {
                var bill = kv.Key;
                // The set count never exceeds the bill quantity: 12 delivered against a bill of 10
                // gives 10.
                var setQty = Math.Min(kv.Value, bill.Qty);
                // 套数只增不减
                if (setQty > bill.SetQty) bill.SetQty = setQty;
                bills.Add(bill);
            }
            RepositoryFactory.Save(bills);
        }

        /// <summary>
        /// 委外用料清单拉式物料倒冲：套数(SetQty)大于上次倒冲套数(LastSetQty)的清单，倒冲物料扣料后记下本次套数
        /// </summary>
        /// <param name="billId">指定清单Id；为空时处理全部</param>
        public virtual void CreatePullJob(double? billId = null)
        {
            // LastSetQty marks the set count already back-flushed, so only bills with new sets
            // since the last run are picked up.
            var query = Query<OutSourceItemBill>().Where(p => p.SetQty > p.LastSetQty);
            if (billId.HasValue) query.Where(p => p.Id == billId.Value);
            var bills = query.ToList(null, new EagerLoadOptions().LoadWith(OutSourceItemBill.BomListProperty));

            var errors = new List<string>();
            foreach (var bill in bills)
            {
                try
                {
                    using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                    {
                        CreateOutSourceItemBillPullSo(bill, bill.BomList);
                        // LastSetQty is saved in the same transaction as the pull, so a failed
                        // pull leaves the bill eligible for the next run.
                        bill.LastSetQty = bill.SetQty;
                        RepositoryFactory.Save(bill);
                        tran.Complete();
                    }
                }
                catch (ValidationException ex)
                {
                    // 一张清单失败不影响其他清单，最后一并报错
                    errors.Add("[{0}]{1}".L10nFormat(bill.No, ex.Message));
                }
            }
            if (errors.Count > 0)
                throw new ValidationException(string.Join(";", errors));
        }

        /// <summary>
        /// 倒冲委外用料清单明细：倒冲类物料的已发数补足到清单套数所需用量（需求数/清单数量×套数），
        /// 从供应商对应仓库的合格库存先进先出直接发货（委外发运单），回写明细已发货数量
        /// </summary>
        /// <param name="bill">委外用料清单</param>
        /// <param name="dtls">清单明细</param>
        public virtual void CreateOutSourceItemBillPullSo(OutSourceItemBill bill, EntityList<OutSourceItemBillDtl> dtls)
        {
            // A zero or negative bill quantity returns early, which also keeps the per-set ratio
            // below from dividing by zero.
            if (bill == null || dtls == null || bill.Qty <= 0) return;
            var pullQtyDic = new Dictionary<OutSourceItemBillDtl, decimal>();
            foreach (var dtl in dtls.Where(p => p.FIssueTypeEnum == FIssueTypeEnum.BackFlushing || p.FIssueTypeEnum == FIssueTypeEnum.BackFlushingPiece))
            {
                // Required usage for the current sets, minus what was already shipped or
                // first-issued. Example: RequireQty 100, Qty 10 and SetQty 3 give 30; with 10
                // shipped and 5 first-issued, 15 remains to pull.
                var qty = dtl.RequireQty * bill.SetQty / bill.Qty - dtl.ShippingQty - dtl.FirstIssuanceQty;
                // Lines already covered are skipped, and if none need more, no order is created.
                if (qty > 0) pullQtyDic[dtl] = qty;
            }
            if (pullQtyDic.Count == 0) return;

            var warehouse = Resolve<OutSourceStockController>().GetStockDetailWarehouse(bill.SupplierId);
            var remoteSo = new RemoteSOEvent
            {
                OrderType = (int)OrderType.OutSourcing,
                TransCode = "普通委外领料",
                PriorityType = (int)PriorityType.None,
                SupplierId = bill.SupplierId,
                ShippingWareHouseId = warehouse.Id,
                IsPartShipping = true,
                IsItemPull = true,
                RequireNo = bill.No,
                Remark = "委外用料清单倒冲"
            };
            // Line numbers count per detail, while allocation ids run across all lines of the
            // order as P1, P2 and so on.
            int lineNo = 1, assignNo = 1;
            foreach (var kv in pullQtyDic)
            {
                var dtl = kv.Key;
                var left = kv.Value;
                var soDtl = new RemoteSODTLEvent
                {
                    LineNo = (lineNo++).ToString(),
                    WorkNo = bill.No,
                    ItemId = dtl.ItemId,
                    ExpectQty = kv.Value,
                    SourceKey = dtl.SourceKey,
                    ErpWarehouseId = dtl.ErpWarehouseId
                };
                // Stock is taken oldest record first by Id, and only qualified rows with available
                // quantity count.
                var onhands = Query<LotLpnOnhand>()
                    .Where(p => p.WarehouseId == warehouse.Id && p.ItemId == dtl.ItemId && p.AvailableQty > 0 && p.State == OnhandState.Qualified)
                    .OrderBy(p => p.Id)
                    .ToList();
                foreach (var onhand in onhands)
                {
                    if (left <= 0) break;
                    // Example: 15 needed against rows of 10 and 8 takes 10, then 5 from the second
                    // row.
                    var qty = Math.Min(left, onhand.AvailableQty);
                    soDtl.RemoteSOAssignEventList.Add(new RemoteSOAssignEvent
                    {
                        AssignId = "P" + (assignNo++),
                        ItemId = onhand.ItemId,
                        ItemExtProp = onhand.ItemExtProp,
                        ItemExtPropName = onhand.ItemExtPropName,
                        LotId = onhand.LotId,
                        LotLpnOnhandId = onhand.Id,
                        Lpn = onhand.Lpn,
                        StorageLocationId = onhand.StorageLocationId,
                        Qty = qty
                    });
                    left -= qty;
                }
                // A shortage throws before anything is saved, so the bill is rejected rather than
                // pulled in part.
                if (left > 0)
                    throw new ValidationException("委外用料清单[{0}]物料[{1}]在仓库[{2}]可用库存不足，缺{3}，不允许倒冲".L10nFormat(bill.No, dtl.ItemCode, warehouse.Code, left));
                remoteSo.DetailList.Add(soDtl);
                // ShippingQty grows by the full pulled amount and is persisted below, so the next
                // calculation excludes it.
                dtl.ShippingQty += kv.Value;
            }

            var remoteSOList = new List<RemoteSOEvent> { remoteSo };
            // This is the same validation used for incoming orders, which yields released orders
            // in the Delivery state and their allocation rows.
            var soList = ValidateRemoteSOEventData(remoteSOList);
            var assignList = ValidateRemoteSODTLEventData(remoteSOList, soList);
            foreach (var so in soList)
            {
                // The validation marks orders as work-order sourced; here they are re-marked and
                // linked back to the bill.
                so.SourceType = SourceType.OutSourceItemBillSource;
                so.OutSourceItemBillId = bill.Id;
            }
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Orders, allocations, the stock deduction and the updated bill lines commit
                // together or not at all.
                RepositoryFactory.Save(soList);
                RepositoryFactory.Save(assignList);
                UpdateWmsOnhand(soList, assignList);
                var pulledDtls = new EntityList<OutSourceItemBillDtl>();
                pulledDtls.AddRange(pullQtyDic.Keys);
                RepositoryFactory.Save(pulledDtls);
                scope.Complete();
            }
            Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(soList.ToList());
        }
    }
}
