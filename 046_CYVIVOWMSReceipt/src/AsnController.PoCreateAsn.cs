/*
 * Creates an advance shipping notice (ASN) from purchase order lines and validates
 * outsourced-material kitting before an ASN is built. PoCreateAsn loads the PO details and
 * validates them. It then adds each requested quantity to a new or existing ASN, either as
 * delivery lines or through PoCreateAsnDetail, and subtracts it from the PO line's undelivered
 * quantity. For suppliers that are outsourced and pulled from the supplier warehouse, it also
 * links the matching outsourcing bills to the PO lines and collects pull quantities. It runs
 * ValidationPOKitting next, creates the pull job, and saves the ASN, the PO details and the PO
 * state in one WMS transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

using CYVIVO.Core.Items;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

using CYVIVO.Services;

using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac.Users;
using CYVIVO.Warehouses;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;

using CYVIVO.Util;
using CYVIVO.Log;
using CYVIVO.Domain.Validation;

using CYVIVO.ERPInterface.Request;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.PO;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common.Configs;
using CYVIVO.Inventory;
using CYVIVO.CSM;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.WMS.Shipment;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Core;
using CYVIVO.MES;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController: DomainController, IAsnService
    {
        /// <summary>
        /// 创建ASN前，判断采购订单是否启用标准委外物料领料不齐套控制
        /// </summary>
        /// <param name="createAsnData"></param>
        /// <returns></returns>
        public virtual bool ValidationPOKitting(CreateAsnData createAsnData)
        {
            // Reloads every PO detail named in the request, with view properties, so the kitting
            // check sees the stored lines rather than objects held by the caller.
            EntityList<PurchaseOrderDetail> poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>()
              .GetPurchaseOrderDetailList(createAsnData.Details.Select(a => a.PoDtlId).ToList(),
                                          new EagerLoadOptions().LoadWithViewProperty());
            // First needs at least one detail to be loaded. The purchase order of the first detail
            // is taken to stand for the whole request.
            PurchaseOrder purchaseOrder =  poDtls.First().PurchaseOrder;
            //PO标准委外
            if (purchaseOrder.KittingOn == true)
            {

                //创建前验证采购订单明细数量是否合法
                ValidatePoDtls(poDtls, createAsnData.Details, createAsnData.WarehouseId);

                //从WW配置文件获取类型转换成委外数组[委外采购,受托品采购]

                PoTransactionConfigValue wwConfig = ConfigService.GetConfig<PoTransactionConfigValue>(new PoTransactionConfig(),
                                                                                                      typeof(PurchaseOrder));
                //null空检测
                if (wwConfig == null || string.IsNullOrEmpty(wwConfig.WwTransactionName)) throw new ValidationException("未找到标准委外配置项,请检查配置项[采购订单单据小类配置]".L10N());

                // The configured names are split on commas with no trimming, so each entry must
                // match the transaction name exactly. For example, "A,B" gives "A" and "B", but
                // "A, B" gives "A" and " B".
                var tranNameArray = wwConfig.WwTransactionName.Split(',');
                List<string> tranNameList = new List<string>();
                foreach (var tranName in tranNameArray)
                {
                    tranNameList.Add(tranName);
                }

                //检查采购订单是否为委外采购小类
                if (tranNameList.Contains(purchaseOrder.Transaction?.Name))
                {
                    //从中间库提取委外P03子请购单
                    var subReqOrderList = GetSubReqOrderParams(purchaseOrder.No);

                    foreach (var item in createAsnData.Details)
                    {
                        //子请购单中需求数量=领料数量
                        var poDtl = poDtls.FirstOrDefault(p => p.Id == item.PoDtlId);
                        // Request lines whose PO detail was not loaded are skipped instead of
                        // failing the check.
                        if (poDtl == null)
                        {
                            continue;
                        }
                       // Each line's delivered quantity is checked against the sub-requisitions
                       // fetched once for the whole PO, tagged as the create-purchase-ASN
                       // operation.
                       ValidationPoDtlKitting(poDtl,subReqOrderList,item.Qty, OperationNode.CreatePurAsn);
                    }
                }

                // The result is true whenever kitting control is on and every check passed;
                // failures surface as exceptions rather than as false.
                return true;
            }
            else
            {
                // False means the PO has kitting control off, so no kitting validation ran.
                return false;
            }
        }

        /// <summary>
        /// 标准采购订单基于采购建ASNbyPoNo
        /// </summary>
        /// <param name="createAsnData"></param>
        /// <returns></returns>
        public virtual string PoCreateAsn(CreateAsnData createAsnData)
        {
            // Loads the referenced PO details in one query; the same objects are changed below and
            // saved at the end.
            EntityList<PurchaseOrderDetail> poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>()
               .GetPurchaseOrderDetailList(createAsnData.Details.Select(a => a.PoDtlId).ToList(),
                                           new EagerLoadOptions().LoadWithViewProperty());

            ValidatePoDtls(poDtls, createAsnData.Details, createAsnData.WarehouseId);

            // Outsource pull handling needs three things: the supplier exists, it is marked as
            // outsourced, and its pull mode is the supplier warehouse. Every outsourcing step
            // below depends on this flag.
            bool isOutSourcePull = false;
            Supplier supplier = RF.GetById<Supplier>(createAsnData.SupplierId);
            //供应商是委外 且供应商拉动方式是供应商仓库
            if (supplier != null && supplier.IsOutSource && supplier.PullMode == PullMode.Supplier)
            {
                isOutSourcePull = true;
            }

            EntityList<OutSourceItemBill> osItemBills = new EntityList<OutSourceItemBill>();
            EntityList<OutSourceItemBillDtl> osItemBillDtls = new EntityList<OutSourceItemBillDtl>();
            Dictionary<OutSourceItemBill, decimal> osItemBillPullQtyDic = new Dictionary<OutSourceItemBill, decimal>();
            if (isOutSourcePull)
            {
                // The store query matches bills on the concatenation of bill number and ERP line
                // key. The per-line lookup further down compares the two fields separately.
                List<string> keys = poDtls.Select(p => p.SrcBillNo + p.SrcId).ToList();
                osItemBills = Query<OutSourceItemBill>()
                    .Where(p => keys.Contains((p.BillNo + p.BillLineErpKey)))
                    .ToList();
                // Only backflush and piece-backflush details are kept; their SetQty values later
                // cap the quantity that needs a pull.
                List<double> osItemBillIds = osItemBills.Select(p => p.Id).ToList();
                List<FIssueTypeEnum?> fIssueTypeEnums = new List<FIssueTypeEnum?>
                {
                    FIssueTypeEnum.BackFlushing,
                    FIssueTypeEnum.BackFlushingPiece
                };
                osItemBillDtls = Query<OutSourceItemBillDtl>()
                    .Where(p => osItemBillIds.Contains(p.OutSourceItemBillId) && fIssueTypeEnums.Contains(p.FIssueTypeEnum))
                    .ToList();
            }

            // This is null when no details were loaded; it only feeds the header built by
            // SetAsnData.
            PurchaseOrderDetail firstPoDtl = poDtls.FirstOrDefault();

            Asn asn;
            // With no AsnId a new ASN header is built from the request and the first PO line.
            // Otherwise the lines are appended to the stored ASN.
            if (!createAsnData.AsnId.HasValue)
            {
                //获取AsnHead
                asn = SetAsnData(createAsnData, firstPoDtl);
            }
            else
            {
                //根据指定ASNId创建送货明细
                asn = RF.GetById<Asn>(createAsnData.AsnId.Value);
            }

            // ASNs that use delivery lines cannot target a virtual warehouse. A missing warehouse
            // record does not block them.
            if (asn.IsEnableDelivery)
            {
                Warehouse emp = RF.GetById<Warehouse>(asn.WarehouseId);
                if (emp != null && emp.LibraryType == LibraryType.Virtual) throw new ValidationException("ASN启用送货明细,不能创建虚拟仓库的ASN单".L10N());
            }
            var enableSupplierBatch = false;
            // Supplier batch entry is enforced only for purchase-type ASNs with a known supplier.
            // When the supplier requirement enables it, every request line needs both a batch and
            // a production time.
            if (asn.OrderType == OrderType.Purchase)
            {
                if (supplier != null)
                {
                    enableSupplierBatch = AppRuntime.Service.Resolve<SupplierExtController>()
                                              .GetSupplierRequire(createAsnData.SupplierId)?.EnableProdBatch ??
                                          false;
                    if (enableSupplierBatch)
                    {
                        if (createAsnData.Details.Any(t => string.IsNullOrEmpty(t.SupplierProdBatch) || !t.SupplierProdTime.HasValue))
                        {
                            throw new ValidationException("请填写供应商批次信息！".L10N());
                        }
                    }
                }
            }
            //获取接驳仓库库位
            StorageLocation loc = AppRuntime.Service.Resolve<WarehouseController>()
                 .GetStageStorageLocation(asn.WarehouseId);

            //获取接驳转运事务Id
            Function fun = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);
            //检索出当前Asn的送货明细;
            EntityList<AsnDeliveryDetail> asnDeliverys = asn.AsnDeliveryDetailList;
            // Lines are split by PO detail id. Ids that appear more than once go to sameDetails,
            // and each entry there gets its own delivery line. Ids that appear once go to details,
            // which may merge into an existing delivery line.
            var listData = createAsnData.Details.GroupBy(p => p.PoDtlId).ToList();
            List<CreateAsnDataDetail> sameDetails = new List<CreateAsnDataDetail>();
            List<CreateAsnDataDetail> details = new List<CreateAsnDataDetail>();
            foreach (var item in listData)
                if (item.Count() > 1)
                    sameDetails.AddRange(item);
                else
                    details.AddRange(item);
            //数量合并
            sameDetails.ForEach(p =>
            {
                //查询采购订单明细
                PurchaseOrderDetail poDtl = poDtls.FirstOrDefault(a => a.Id == p.PoDtlId);
                // The total is taken over request lines whose LineNo equals the PO line number. It
                // is checked against the undelivered quantity carried on the request line, and the
                // check repeats for every entry of the group. For example, entries of 30 and 50
                // against 70 give 80 and throw.
                List<CreateAsnDataDetail> list = sameDetails.Where(x => x.LineNo == poDtl.LineNo).ToList();
                // 取出采购行号和超收给过来列表
                decimal totalQty = list.Sum(o => o.Qty);
                if (totalQty > p.UnDeliveredQty)
                {
                    throw new ValidationException("采购明细行号为【{0}】的送货数量【{1}】大于其未建单未收数【{2}】".L10nFormat(poDtl.LineNo, totalQty, p.UnDeliveredQty));
                }

                //扩量优化：根据明细行存放扩量部分（超收+子公司采购员多采）
                #region 扩量优化：根据明细行存放扩量部分（超收+子公司采购员多采）

                decimal qty = p.Qty;

                // Excess over the PO line's current undelivered quantity is recorded as
                // AllowMoreQty. That quantity drops after each entry, so in a group with 100
                // undelivered, entries of 60 and 50 get 0 and then 10.
                if (asn.IsEnableDelivery)
                {

                    decimal allowQty = 0;
                    if (poDtl.UnDeliveredQty < qty)
                    {
                        allowQty = qty - poDtl.UnDeliveredQty;
                    }

                    // The new line number is one above the highest numeric LineNo already present,
                    // and non-numeric numbers are ignored. For example, "1", "2" and "x" give 3,
                    // and an empty list gives 1.
                    int asNo = asnDeliverys.Where(str => str.LineNo != null).Select(str => int.TryParse(str.LineNo, out int j) ? j : (int?)null).Max() ?? 0;
                    asNo += 1;
                    AsnDeliveryDetail asnDeliveryDetail = new AsnDeliveryDetail()
                    {
                        ItemId = poDtl.ItemId,
                        ExpectQty = qty,
                        PurchaseOrderDetailId = poDtl.Id,
                        ConvertFigre = poDtl.ConvertFigre,
                        Numerator = poDtl.Numerator,
                        Denominator = poDtl.Denominator,
                        ItemExtPropName = p.ItemExtPropName,
                        ItemExtProp = p.ItemExtProp,
                        ItemPackageRuleId = p.ItemPackageRuleId,
                        ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                        ItemPackQty = (decimal)p.ItemPackQty,
                        Udi = p.Udi,
                        IsNeedIqc = fun.IsQc,
                        ToErpWarehouseId = poDtl.Item.ItemErpWarehouseId,
                        LineNo = (asNo).ToString(),
                        OrderNo = poDtl.PurchaseOrderNo,
                        OrderLineNo = poDtl.LineNo,
                        AllowMoreQty = allowQty,
                        IsGift = poDtl.IsGift,
                        SupplierProdBatch = p.SupplierProdBatch,
                        SupplierProdTime = p.SupplierProdTime,
                        FEntryNote = p.Remark,
                        IsRegister = poDtl.Item.IsRegister,
                        FEvtatroYxqx = poDtl.Item.FEvtatroYxqx,
                        FEvtatroZczh1 = poDtl.Item.FEvtatroZczh1,
                        FEvtatroZczyxqx = poDtl.Item.FEvtatroZczyxqx,
                        FileVersion = poDtl.FileVersion,
                        PickupPlanId = p.PickupPlanId
                    };
                    //将送货明细添加到ASN中
                    asn.AsnDeliveryDetailList.Add(asnDeliveryDetail);
                }
                else
                {
                    // Without delivery lines, the quantity is written as ASN detail at the staging
                    // location, carrying the function's QC flag and the supplier-batch setting.
                    PoCreateAsnDetail(asn, poDtl, p, loc.Id, qty, fun.IsQc, createAsnData, enableSupplierBatch);
                }


                #endregion

                //修改采购订单未交和已交数量；
                poDtl.UnDeliveredQty -= qty;
                // The undelivered quantity can go below zero when more than the open quantity is
                // shipped; the excess is the AllowMoreQty above.
                poDtl.DeliveredQty += qty;
                // The matched outsourcing bill is stamped with the PO number, line number, the
                // combined "PO-line" form and the PO detail id, so it is saved as linked to this
                // line.
                if (isOutSourcePull)
                {
                    OutSourceItemBill osItemBill = osItemBills.FirstOrDefault(q =>
                                                                                  q.BillNo == poDtl.SrcBillNo &&
                                                                                  q.BillLineErpKey == poDtl.SrcId);
                    if (osItemBill != null)
                    {
                        osItemBill.PoNo = poDtl.PurchaseOrderNo;
                        osItemBill.PoLineNo = poDtl.LineNo;
                        osItemBill.PoFullNo = poDtl.PurchaseOrderNo + "-" + poDtl.LineNo;
                        osItemBill.PurchaseOrderDetailId = poDtl.Id;
                        // A linked outsourcing bill without backflush details gives no set
                        // quantity and records no pull.
                        decimal? setQty = osItemBillDtls.Where(q => q.OutSourceItemBillId == osItemBill.Id).Min(q => (decimal?)q.SetQty);
                        // The pull quantity is the PO line's cumulative delivered amount, recorded
                        // only when it exceeds the smallest set quantity. For example, 100 ordered
                        // with 40 still undelivered gives 60, and against a set quantity of 50
                        // that records 60. The indexer overwrites, so a later entry for the same
                        // bill replaces the earlier value.
                        if (setQty < poDtl.Quantity - poDtl.UnDeliveredQty)
                            osItemBillPullQtyDic[osItemBill] = poDtl.Quantity - poDtl.UnDeliveredQty;
                    }
                }
            });


            //处理其他合并数量
            details.ForEach(p =>
            {
                // For single lines, a delivery line already holding this PO detail is topped up,
                // adding to both its expected and allowed-more quantities. Only when none exists
                // is a new numbered line added.
                PurchaseOrderDetail poDtl = poDtls.FirstOrDefault(a => a.Id == p.PoDtlId);

                //扩量优化：根据明细行存放扩量部分（超收+子公司采购员多采）
                #region 扩量优化：根据明细行存放扩量部分（超收+子公司采购员多采）

                decimal qty = p.Qty;

                // The over-quantity rule and numbering are the same as for grouped lines.
                if (asn.IsEnableDelivery)
                {

                    decimal allowQty = 0;
                    if (poDtl.UnDeliveredQty < qty)
                    {
                        allowQty = qty - poDtl.UnDeliveredQty;
                    }
                    AsnDeliveryDetail asndel = asnDeliverys.FirstOrDefault(f => f.PurchaseOrderDetailId == poDtl.Id);
                    if (asndel != null)
                    {
                        asndel.ExpectQty += qty;
                        asndel.AllowMoreQty += allowQty;
                    }
                    else
                    {
                        int asNo = asnDeliverys.Where(str => str.LineNo != null).Select(str => int.TryParse(str.LineNo, out int j) ? j : (int?)null).Max() ?? 0;
                        asNo += 1;
                        asndel = new AsnDeliveryDetail()
                        {
                            ItemId = poDtl.ItemId,
                            ExpectQty = qty,
                            PurchaseOrderDetailId = poDtl.Id,
                            ConvertFigre = poDtl.ConvertFigre,
                            Numerator = poDtl.Numerator,
                            Denominator = poDtl.Denominator,
                            ItemExtPropName = p.ItemExtPropName,
                            ItemExtProp = p.ItemExtProp,
                            ItemPackageRuleId = p.ItemPackageRuleId,
                            ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                            ItemPackQty = (decimal)p.ItemPackQty,
                            IsNeedIqc = fun.IsQc,
                            ToErpWarehouseId = poDtl.Item.ItemErpWarehouseId,
                            LineNo = (asNo).ToString(),
                            OrderNo = poDtl.PurchaseOrderNo,
                            OrderLineNo = poDtl.LineNo,
                            AllowMoreQty = allowQty,
                            IsGift = poDtl.IsGift,
                            SupplierProdBatch = p.SupplierProdBatch,
                            SupplierProdTime = p.SupplierProdTime,
                            FEntryNote = p.Remark,
                            Udi = p.Udi,
                            IsRegister = poDtl.Item.IsRegister,
                            FEvtatroYxqx = poDtl.Item.FEvtatroYxqx,
                            FEvtatroZczh1 = poDtl.Item.FEvtatroZczh1,
                            FEvtatroZczyxqx = poDtl.Item.FEvtatroZczyxqx,
                            FileVersion = poDtl.FileVersion,
                            PickupPlanId = p.PickupPlanId
                        };
                        //将送货明细添加到ASN中
                        asn.AsnDeliveryDetailList.Add(asndel);
                    }


                }
                else
                {
                    // Without delivery lines this path also writes ASN detail through
                    // PoCreateAsnDetail.
                    PoCreateAsnDetail(asn, poDtl, p, loc.Id, qty, fun.IsQc, createAsnData, enableSupplierBatch);
                }


                #endregion

                //修改采购订单明细未交数量；
                poDtl.UnDeliveredQty -= qty;
                // Cumulative delivered quantity is updated here before the outsourcing pull check
                // reads it.
                poDtl.DeliveredQty += qty;
                if (isOutSourcePull)
                {
                    OutSourceItemBill osItemBill = osItemBills.FirstOrDefault(q =>
                        q.BillNo == poDtl.SrcBillNo && q.BillLineErpKey == poDtl.SrcId);
                    if (osItemBill != null)
                    {
                        osItemBill.PoNo = poDtl.PurchaseOrderNo;
                        osItemBill.PoLineNo = poDtl.LineNo;
                        osItemBill.PoFullNo = poDtl.PurchaseOrderNo + "-" + poDtl.LineNo;
                        osItemBill.PurchaseOrderDetailId = poDtl.Id;
                        // With no backflush details the minimum is null, the comparison is false,
                        // and nothing is recorded.
                        decimal? setQty = osItemBillDtls.Where(q => q.OutSourceItemBillId == osItemBill.Id).Min(q => (decimal?)q.SetQty);
                        // Unlike the grouped loop, this uses Add, so a bill that is already a key
                        // raises an exception.
                        if (setQty < poDtl.Quantity - poDtl.UnDeliveredQty)
                            osItemBillPullQtyDic.Add(osItemBill, poDtl.Quantity - poDtl.UnDeliveredQty);
                    }
                }
            });
            // Kitting runs after all quantities are applied in memory but before anything is
            // saved. An exception here stops the pull job and the save, and the boolean result is
            // not read.
            ValidationPOKitting(createAsnData);

            // The pull job is created after the kitting check and outside the transaction below,
            // so it is not part of the ASN commit.
            if (isOutSourcePull) AppRuntime.Service.Resolve<ShippingOrderController>().CreateAsnOutSourceItemBillPullJob(osItemBillPullQtyDic);

            // The ASN, the PO details and the recalculated PO states are written in one WMS
            // transaction scope that commits only when Complete is reached.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                //执行ASN保存
                Save(asn);
                //执行采购订单保存；
                Save(poDtls);

                //更新采购状态
                UpdatePurchaseOrderState(poDtls.Select(f => f.Id).ToList(), null, null, null);

                // Complete is reached only if all three steps above succeed.
                trans.Complete();
            }
            // Returns the number of the new or existing ASN that received the lines.
            return asn.No;
        }
    }
}
