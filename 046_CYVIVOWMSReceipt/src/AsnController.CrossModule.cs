/*
 * Turns events and bills from other modules into receipt work. A sales-outbound event becomes
 * grouped other-in ASN parameter data, which is handed to the receipt service. A silk-scrap event
 * becomes cost-center ASNs that are built and saved here. An outsourcing bill reversal is passed
 * straight to the shipping-order controller. Both event handlers validate their source document
 * first and throw ValidationException on missing data, but return quietly when there is nothing to
 * receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.SilkScraps;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// 委外回冲：按清单套数倒冲委外用料清单明细中的倒冲类物料（见 ShippingOrderController.CreateOutSourceItemBillPullSo）
        /// </summary>
        /// <param name="bill">委外用料清单</param>
        /// <param name="dtls">清单明细</param>
        public virtual void ReverseOutSourceItemBillDtls(OutSourceItemBill bill, EntityList<OutSourceItemBillDtl> dtls)
        {
            // All the work is done by the shipping-order controller, and this method adds no
            // checks of its own.
            AppRuntime.Service.Resolve<ShippingOrderController>().CreateOutSourceItemBillPullSo(bill, dtls);
        }

        /// <summary>
        /// 销售出库转其他入库：已发货的销售出库单按货主、项目、任务号生成收货仓库的其他入库通知单（同周转通知单）
        /// </summary>
        /// <param name="e">销售出库转其他入库事件</param>
        public virtual void CreateSaleOutToOtherIn(SaleOutToOtherInEvent e)
        {
            var so = RF.GetById<ShippingOrder>(e.ShippingOrderId);
            if (so == null)
                throw new ValidationException("销售出库单[{0}]不存在".L10nFormat(e.ShippingOrderId));
            // The receiving warehouse is required because every generated notice uses it as its
            // WarehouseId.
            if (so.RecWarehouseId == null)
                throw new ValidationException("销售出库单[{0}]未维护收货仓库，不能生成其他入库单".L10nFormat(so.No));

            // Only assignments that shipped a positive quantity are read, with their view
            // properties eager-loaded.
            var assigns = Query<ShippingOrderAssign>()
                .Where(p => p.ShippingOrderId == so.Id && p.ShippingQty > 0)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // An order with nothing shipped produces no notice and no error.
            if (assigns.Count == 0) return;

            var asnParamDatas = new List<OtherInAsnParamData>();
            // One notice is built for each distinct combination of storer, project and task.
            foreach (var g in assigns.GroupBy(p => new { p.StorerCode, p.ProjectNo, p.TaskNo }))
            {
                var asnParamData = new OtherInAsnParamData
                {
                    SoNo = so.No,
                    WarehouseId = so.RecWarehouseId.Value,
                    ShipperCode = g.Key.StorerCode,
                    ProjectNo = g.Key.ProjectNo,
                    TaskNo = g.Key.TaskNo
                };
                // Assignments that share the order line, item, extended property, onhand state and
                // lot merge into one detail whose Qty is the sum of their ShippingQty. For
                // example, two assignments of 4 and 6 on the same line and lot give one detail of
                // 10.
                foreach (var d in g.GroupBy(t => new { t.ShippingOrderDetailLineNo, t.ItemId, t.ItemExtProp, t.ItemExtPropName, t.OnhandState, t.LotId, t.LotCode }))
                {
                    asnParamData.AsnDtlParamDatas.Add(new OtherInAsnDtlParamData
                    {
                        SoDtlLineNo = d.Key.ShippingOrderDetailLineNo,
                        ItemId = d.Key.ItemId,
                        ItemExtProp = d.Key.ItemExtProp,
                        ItemExtPropName = d.Key.ItemExtPropName,
                        LotId = d.Key.LotId,
                        LotCode = d.Key.LotCode,
                        OnhandState = (int)d.Key.OnhandState,
                        Qty = d.Sum(s => s.ShippingQty ?? 0)
                    });
                }
                asnParamDatas.Add(asnParamData);
            }
            AppRuntime.Service.Resolve<IReceipt>().CreateOtherInAsnData(asnParamDatas);
        }

        /// <summary>
        /// 草丝报废生成成本中心收货单：报废明细按收货仓库各生成一张已审核的成本中心收货ASN，
        /// 明细为废丝料号、报废数量、成本中心，收货库位取仓库暂收区
        /// </summary>
        /// <param name="e">草丝报废到成本中心入库事件</param>
        public virtual void CreateCostCenterAsn(SilkScrapToCostCenterAsnEvent e)
        {
            var silkScrap = RF.GetById<SilkScrap>(e.SilkScrapId);
            if (silkScrap == null)
                throw new ValidationException("草丝报废单[{0}]不存在".L10nFormat(e.SilkScrapId));
            var dtls = Query<SilkScrapDetail>().Where(p => p.SilkScrapId == silkScrap.Id).ToList();
            // A scrap bill without details creates nothing and does not throw.
            if (dtls.Count == 0) return;
            // Every detail is checked before anything is built, so the Value reads below cannot
            // fail.
            if (dtls.Any(p => p.RecWarehouseId == null || p.ScrapItemId == null))
                throw new ValidationException("草丝报废单[{0}]明细收货仓库、废丝料号不能为空".L10nFormat(silkScrap.No));

            var itemIds = dtls.Select(p => p.ScrapItemId.Value).Distinct().ToList();
            var packageController = AppRuntime.Service.Resolve<PackageController>();
            // When an item has several default package rules, the first one returned is kept.
            var itemPacks = packageController.GetDefaultItemPackageRuleByItemId(itemIds).GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.First());
            var itemMasterPacks = packageController.GetItemsMasterUnit(itemIds);
            // A missing default transaction fails before any ASN is built.
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetDefaultTransactions(OrderType.CostCenterAsn, false);
            if (transaction == null)
                throw new ValidationException("单据小类:[成本中心收货]未维护".L10N());

            var asnList = new EntityList<Asn>();
            // One ASN is built per receiving warehouse. For example, details going to two
            // warehouses give two ASNs, each holding only its own lines.
            foreach (var g in dtls.GroupBy(p => p.RecWarehouseId.Value))
            {
                // The stage location of this warehouse becomes the receive location of every line
                // in the ASN.
                var stageLoc = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(g.Key);
                var asn = new Asn();
                asn.GenerateId();
                asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(OrderType.CostCenterAsn);
                asn.OrderType = OrderType.CostCenterAsn;
                asn.TransactionId = transaction.Id;
                asn.WarehouseId = g.Key;
                asn.EnterpriseId = silkScrap.EnterpriseId;
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
                asn.ProjectNo = "*";
                asn.TaskNo = "*";
                asn.DeliveryDate = DateTime.Now;
                // The ASN and its lines are created already audited and released, so they pass the
                // release and audit-detail checks in CollectAsn without a separate step.
                asn.AsnState = AsnState.Audit;
                asn.AsnSource = AsnSource.Internal;
                asn.IsRelease = true;
                asn.ReleaserId = AppRuntime.IdentityId;
                asn.ReleaseDate = DateTime.Now;
                asn.IsEnableDelivery = false;
                asn.RequireNo = silkScrap.No;

                // Line numbers restart at 1 for each ASN.
                int lineNo = 1;
                foreach (var d in g)
                {
                    var itemId = d.ScrapItemId.Value;
                    // An item that lacks either a default package rule or a master unit throws
                    // here. Saving happens only at the end, so then no ASN from this bill is
                    // stored.
                    if (!itemPacks.ContainsKey(itemId) || !itemMasterPacks.ContainsKey(itemId))
                        throw new ValidationException("废丝料号[{0}]不存在默认的包装规则！".L10nFormat(d.ScrapItemName));
                    var dtl = new AsnDetail();
                    dtl.GenerateId();
                    dtl.AsnId = asn.Id;
                    dtl.LineNo = (lineNo++).ToString();
                    dtl.AsnState = AsnState.Audit;
                    dtl.ItemId = itemId;
                    dtl.ExpectQty = d.ScrapQty;
                    dtl.ItemPackageRuleId = itemPacks[itemId].Id;
                    dtl.ItemPackageRuleDetailId = itemMasterPacks[itemId].Id;
                    dtl.ItemPackQty = itemMasterPacks[itemId].Qty;
                    dtl.Lpn = "*";
                    dtl.ReceiveStorageLocationId = stageLoc.Id;
                    dtl.CostCenterId = d.CostCenterId;
                    dtl.SoNo = silkScrap.No;
                    dtl.SoDtlLineNo = d.LineNo.ToString();
                    asn.AsnDetailList.Add(dtl);
                }
                asnList.Add(asn);
            }
            // All ASNs are saved together in one WMS transaction, so either every one is stored or
            // none is.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(asnList);
                tran.Complete();
            }
        }
    }
}
