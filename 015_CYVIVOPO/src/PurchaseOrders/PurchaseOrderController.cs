/*
 * Reads and updates purchase orders and their detail lines through the framework's Query and DB
 * builders, and reads purchase-order settings through ConfigService. Each public method is a
 * standalone lookup or update; the only shared state is the dictionary that callers of
 * SetLotAttrVisible pass in, which caches batch-program details across calls. GetPurchaseOrders
 * narrows headers by item-level conditions by first querying detail lines, collecting their order
 * ids, and only then running the paged header query.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Common;

using CYVIVO.WMS;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Resources;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using CYVIVO.PO.PurchaseOrders.configs;
using CYVIVO.PO.PurchaseOrders.Models;

#endregion

namespace CYVIVO.PO.PurchaseOrders
{
    public partial class PurchaseOrderController : DomainController
    {

        #region 服务方法


        /// <summary>
        /// 更新KittingOn采购订单状态
        /// </summary>
        /// <returns></returns>
        public virtual void UpdateKittingOn(EntityList<PurchaseOrder> purchaseOrders)
        {
            // An empty list returns at once and issues no update.
            if (purchaseOrders.Count < 1)
            {
                return;
            }

            purchaseOrders.ForEach(order =>
            {
                // Only orders whose KittingOn is still unset and whose transaction code equals
                // this literal are touched; orders already holding true or false are left as they
                // are.
                if (order.KittingOn == null && order.TransactionCode == "CGDD11")
                {
                    // Issues one database update per matching order, keyed by Id.
                    DB.Update<PurchaseOrder>().Set(x => x.KittingOn, true).Where(x => x.Id == order.Id).Execute();
                }
            });
        }


        /// <summary>
        /// 是否配置了采购订单编码规则
        /// </summary>
        /// <returns></returns>
        public virtual bool IsConfigPurchaseOrderNo()
        {
            bool isConfig = true;
            var cfg = ConfigService.GetConfig(new PurchaseOrderNoConfig(), typeof(PurchaseOrder));
            // Either a missing config or a config without a number rule counts as not configured.
            if (cfg == null || cfg.PurchaseOrderNoRule == null)
            {
                isConfig = false;
            }
            return isConfig;
        }
















        /// <summary>
        /// 获取采购订单详细数据
        /// </summary>
        /// <param name="no">采购订单编号</param>
        /// <returns>PurchaseOrderModel</returns>
        public virtual PurchaseOrder GetPurchaseOrder(string no)
        {
            // Matches any order whose number contains the argument, so a partial number can match
            // several orders and only the first is returned; null when none match.
            return Query<PurchaseOrder>().Where(p => p.No.Contains(no)).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取待退供的采购订单详细数据
        /// </summary>
        /// <param name="no">采购订单编号</param>
        /// <returns>PurchaseOrderModel</returns>
        public virtual PurchaseOrder GetPurchaseOrderData(string no)
        {
            // Same substring match as GetPurchaseOrder, but orders in the Saved or Close state are
            // excluded.
            return Query<PurchaseOrder>().Where(p => p.No.Contains(no) && p.State != State.Saved && p.State != State.Close).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }













        /// <summary>
        /// 根据采购订单编码和订单行查询订单明细信息
        /// </summary>
        /// <param name="poNo">采购订单编码</param>
        /// <param name="lineNo">订单行号</param>
        /// <returns></returns>
        public virtual PurchaseOrderDetail GetPurchaseOrderDetailData(string poNo, string lineNo)
        {
            // Joins each detail to its header; both the order number and the line number are
            // substring matches, so the first detail satisfying both is returned.
            var query = Query<PurchaseOrderDetail>().Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id).Where<PurchaseOrder>((p, d) => d.No.Contains(poNo) && p.LineNo.Contains(lineNo));
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

        }


        /// <summary>
        /// 系统是否需要管控数量
        /// 是否允许超采超收配置
        /// </summary>
        /// <returns></returns>
        public virtual bool GetIsControlCount()
        {
            var cfgCan = ConfigService.GetConfig(new PoCanOverChargeConfig());
            // Returns the CanOverCharge flag itself; a missing config yields false.
            if (cfgCan != null && cfgCan.CanOverCharge)
            {
                return true;
            }
            return false;
        }



        #region 采购入库单物料的批号类型的一些方法
        private void SetLotAttrVisible(CreateAsnPoDtlModel data, Dictionary<double, List<ItemBatchProgramDetail>> dics)
        {
            var dicChilds = new Dictionary<string, InputType>();
            List<ItemBatchProgramDetail> lotDetails;
            // BatchProgramId must have a value, since .Value throws otherwise; callers only reach
            // here for batch-managed items.
            if (dics.ContainsKey(data.BatchProgramId.Value))
            {
                lotDetails = dics[data.BatchProgramId.Value];
            }
            else
            {
                // On a cache miss the program's details are loaded once and stored, so later rows
                // sharing the same program reuse them through the caller's dictionary.
                lotDetails = AppRuntime.Service.Resolve<ItemBatchProgramController>().
                                          GetItemBatchProgramDetailByProgramId(data.BatchProgramId.Value).ToList();
                dics.Add(data.BatchProgramId.Value, lotDetails);
            }
            for (int i = 0; i < lotDetails.Count; i++)
            {
                // Add throws if a program lists the same code twice.
                dicChilds.Add(lotDetails[i].Code, lotDetails[i].InputType);
            }
            // Each lookup throws if the program lacks that code, so every program used here must
            // define all twelve codes LotAtt01 to LotAtt12.
            data.IsProductDate = dicChilds["LotAtt01"];
            data.IsInvalidDate = dicChilds["LotAtt02"];
            data.IsCollectDate = dicChilds["LotAtt03"];
            data.IsProductBatch = dicChilds["LotAtt04"];
            data.IsBatchArr05 = dicChilds["LotAtt05"];
            data.IsBatchArr06 = dicChilds["LotAtt06"];
            data.IsBatchArr07 = dicChilds["LotAtt07"];
            data.IsBatchArr08 = dicChilds["LotAtt08"];
            data.IsBatchArr09 = dicChilds["LotAtt09"];
            data.IsBatchArr10 = dicChilds["LotAtt10"];
            data.IsBatchArr11 = dicChilds["LotAtt11"];
            data.IsBatchArr12 = dicChilds["LotAtt12"];
        }
        #endregion
        /// <summary>
        /// 根据采购订单明细，来查询可交量
        /// </summary>
        /// <returns></returns>
        public virtual decimal GetFDeliveryMaxQtyByItemId(double itemId,decimal quantity)
        {
            //物料的收发控制
            var ioLimit = Query<ItemIOLimit>().Where(p => p.ItemId == itemId)
                          .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // An item with no receive/issue limit record cannot be checked, so the request is
            // rejected.
            if(ioLimit == null)
            {
                throw new ValidationException("该物料未维护收发控制".L10N());
            }

            if (ioLimit.InUpLimitMultiple != null)   //入库上限
            {
                // The multiple is a percentage of the ordered quantity, rounded up; for quantity
                // 95 and multiple 110, 95 × 110 / 100 = 104.5, which becomes 105.
                return Math.Ceiling(quantity * ioLimit.InUpLimitMultiple.Value / 100);
            }
            else
            {
                // With no inbound upper limit set, zero is returned.
                return decimal.Zero;
            }
        }

        /// <summary>
        /// 根据srcBillNo获取下游采购订单明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetOutSourceItemPurchaseOrderDetails(List<string> srcBillNos, List<string> srcIds,EagerLoadOptions elo)
        {
            return srcIds.SplitContains(srcIdList =>
            {
                return srcBillNos.SplitContains(nos =>
                {
                    // Both conditions are checked separately, so a detail matches when its
                    // SrcBillNo is anywhere in one list and its SrcId is anywhere in the other,
                    // not only when the two form a given pair.
                    return Query<PurchaseOrderDetail>().Where(p => nos.Contains(p.SrcBillNo) && srcIdList.Contains(p.SrcId)).ToList(null,elo);
                });
            });
        }


        #endregion

        /// <summary>
        /// 按查询条件分页查询采购订单；物料相关条件按订单明细匹配
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrders(PurchaseOrderCriteria criteria)
        {
            // Each condition below is added to this query object in turn, and all of them must
            // hold.
            var query = Query<PurchaseOrder>();
            if (criteria.No.IsNotEmpty()) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.SupplierCode.IsNotEmpty()) query.Where(p => p.Supplier.Code.Contains(criteria.SupplierCode));
            if (criteria.SupplierName.IsNotEmpty()) query.Where(p => p.Supplier.Name.Contains(criteria.SupplierName));
            if (criteria.State.HasValue) query.Where(p => p.State == criteria.State.Value);
            // NoClose applies on top of any explicit State filter.
            if (criteria.NoClose) query.Where(p => p.State != State.Close);
            // Either end of a date range may be omitted, giving an open-ended range.
            if (criteria.AduitTime != null)
            {
                if (criteria.AduitTime.BeginValue.HasValue) query.Where(p => p.AuditDate >= criteria.AduitTime.BeginValue);
                if (criteria.AduitTime.EndValue.HasValue) query.Where(p => p.AuditDate <= criteria.AduitTime.EndValue);
            }
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // Item fields and undelivered quantity live on detail lines, so these filters run
            // against details first.
            if (criteria.ItemCode.IsNotEmpty() || criteria.ItemName.IsNotEmpty() || criteria.ItemSpecificationModel.IsNotEmpty()
                || criteria.ItemManagerId.HasValue || criteria.HasUnDelivered)
            {
                var detailQuery = Query<PurchaseOrderDetail>();
                if (criteria.ItemCode.IsNotEmpty()) detailQuery.Where(p => p.Item.Code.Contains(criteria.ItemCode));
                if (criteria.ItemName.IsNotEmpty()) detailQuery.Where(p => p.Item.Name.Contains(criteria.ItemName));
                if (criteria.ItemSpecificationModel.IsNotEmpty()) detailQuery.Where(p => p.Item.SpecificationModel.Contains(criteria.ItemSpecificationModel));
                if (criteria.ItemManagerId.HasValue) detailQuery.Where(p => p.Item.ItemManagerId == criteria.ItemManagerId);
                if (criteria.HasUnDelivered) detailQuery.Where(p => p.NotReceiveQty > 0);
                // All matching details are loaded into memory to collect their distinct order ids.
                var orderIds = detailQuery.ToList().Select(p => p.PurchaseOrderId).Distinct().ToList();
                // No matching detail means no order can match, so an empty list is returned
                // without running the header query.
                if (orderIds.Count == 0) return new EntityList<PurchaseOrder>();
                query.Where(p => orderIds.Contains(p.Id));
            }
            query.OrderBy(criteria.OrderInfoList);
            // Paging counts orders, not detail lines, because it applies to the header query after
            // all filters.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }

}
