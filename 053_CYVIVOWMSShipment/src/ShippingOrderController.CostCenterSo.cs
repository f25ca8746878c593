/*
 * Turns a scrap record into cost center picking orders, one per shipping warehouse. The method
 * loads the record and its lines and rejects lines without a warehouse or cost center. It resolves
 * cost centers and lots by code in bulk and needs a default transaction for the order type. Each
 * warehouse group becomes an audited, released order. Its lines carry the scrap quantity, the
 * assign and turnover rules, and the appointed location and lot. All orders are saved together at
 * the end, so any error raised before that writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.SilkScraps;
using ResourceCostCenter = CYVIVO.Resources.CostCenters.CostCenter;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 草丝报废生成成本中心领料出库单：报废明细按发货仓库各生成一张已审核的成本中心领料单，
        /// 明细为报废料号、报废数量，指定库位/批次取报废明细，成本中心按编码对应
        /// </summary>
        /// <param name="e">草丝报废到成本中心出库事件</param>
        public virtual void CreateCostCenterSo(SilkScrapToCostCenterSoEvent e)
        {
            var silkScrap = RF.GetById<SilkScrap>(e.SilkScrapId);
            // A missing record is an error, while a record with no lines simply returns below.
            if (silkScrap == null)
                throw new ValidationException("草丝报废单[{0}]不存在".L10nFormat(e.SilkScrapId));
            var dtls = Query<SilkScrapDetail>().Where(p => p.SilkScrapId == silkScrap.Id)
                .ToList(null, new EagerLoadOptions().LoadWith(SilkScrapDetail.CostCenterProperty));
            if (dtls.Count == 0) return;
            // Checked before grouping because the grouping reads WarehouseId.Value and the line
            // loop reads CostCenter.Code.
            if (dtls.Any(p => p.WarehouseId == null || p.CostCenterId == null))
                throw new ValidationException("草丝报废单[{0}]明细发货仓库、成本中心不能为空".L10nFormat(silkScrap.No));

            // 报废单的成本中心(基础资料)按编码对应领料单明细的成本中心
            var costCenterCodes = dtls.Select(p => p.CostCenter.Code).Distinct().ToList();
            var costCenters = Query<ResourceCostCenter>().Where(p => costCenterCodes.Contains(p.Code)).ToList();
            var lotCodes = dtls.Where(p => !string.IsNullOrEmpty(p.LotCode)).Select(p => p.LotCode).Distinct().ToList();
            // The lot lookup is skipped when no line has a lot code, and an empty list keeps the
            // later matching returning null.
            var lots = lotCodes.Count > 0 ? Resolve<LotController>().GetLot(lotCodes) : new EntityList<Lot>();

            var transaction = Resolve<TransactionController>().GetDefaultTransactions(OrderType.CostcenterPicking, false);
            if (transaction == null)
                throw new ValidationException("单据小类:[成本中心领料]未维护".L10N());

            var soList = new EntityList<CostCenterSO>();
            // Five lines spread over two warehouses produce two orders.
            foreach (var g in dtls.GroupBy(p => p.WarehouseId.Value))
            {
                var so = new CostCenterSO();
                so.GenerateId();
                so.OrderType = OrderType.CostcenterPicking;
                so.No = Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
                so.TransactionId = transaction.Id;
                so.ShippingWareHouseId = g.Key;
                so.EnterpriseId = silkScrap.EnterpriseId;
                so.ShipperCode = "*";
                so.ShipperName = "*";
                so.RequireNo = silkScrap.No;
                so.SourceNo = silkScrap.No;
                so.SourceType = SourceType.Onhand;
                so.PriorityType = PriorityType.None;
                so.IsPartShipping = false;
                so.DeliveryDate = DateTime.Now;
                so.OrderState = ShippingOrderState.Audited;
                so.IsRelease = true;
                so.ReleaserId = AppRuntime.IdentityId;
                so.ReleaseDate = DateTime.Now;

                // Numbering restarts for each order and is stored as text, giving "1", "2" and so
                // on.
                int lineNo = 1;
                foreach (var d in g)
                {
                    var costCenter = costCenters.FirstOrDefault(p => p.Code == d.CostCenter.Code);
                    // A code with no matching cost center stops the whole run, since nothing has
                    // been saved yet.
                    if (costCenter == null)
                        throw new ValidationException("成本中心[{0}]不存在".L10nFormat(d.CostCenter.Code));
                    // Rules are looked up for each line by item, warehouse and order type; a
                    // missing rule for any item aborts every order.
                    var rule = Resolve<StrategyCommonController>().GetEnabelAssignRuleData(d.ItemId, g.Key, so.OrderType);
                    if (rule == null)
                        throw new ValidationException("未配置默认分配规则".L10N());
                    var turnOverRule = Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(d.ItemId, g.Key, so.OrderType);
                    if (turnOverRule == null)
                        throw new ValidationException("未配置默认周转规则".L10N());

                    var dtl = new CostCenterSODetail();
                    dtl.GenerateId();
                    dtl.ShippingOrderId = so.Id;
                    dtl.LineNo = (lineNo++).ToString();
                    dtl.ItemId = d.ItemId;
                    dtl.ExpectQty = d.ScrapQty;
                    dtl.OrderState = ShippingOrderState.Audited;
                    dtl.AssignRuleId = rule.Id;
                    dtl.TurnOverRuleId = turnOverRule.Id;
                    dtl.AppointStorageLocationId = d.StorageLocationId;
                    // No lot code, or a code with no matching lot, leaves the appointed lot unset.
                    var lot = lots.FirstOrDefault(p => p.Code == d.LotCode);
                    if (lot != null) dtl.AppointLotId = lot.Id;
                    dtl.CostCenterId = costCenter.Id;
                    dtl.Remark = d.Remark;
                    so.ShippingOrderDetailList.Add(dtl);
                }
                soList.Add(so);
            }
            // Saving inside one WMS transaction scope commits every order together or none of
            // them.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(soList);
                tran.Complete();
            }
        }
    }
}
