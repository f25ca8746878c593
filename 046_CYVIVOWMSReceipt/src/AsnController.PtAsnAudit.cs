/*
 * Builds an ASN receipt from purchase-order detail lines and moves ASNs through their
 * prepare-state stages. POCreateASN loads the order and its details, then ValidatePoData builds an
 * unsaved Asn holding either delivery details or receipt details. UpdatePoState and the save then
 * run with that build in one WMS transaction. AuditPtAsn, UnAuditPtAsn and DeliveryPtAsn each load
 * ASNs by id and reject the whole batch before opening a transaction if an id is missing or an ASN
 * is in the wrong state. Only then do they set the new state on every ASN and save the list
 * together. The states run Save to Audit, which un-audit turns back to Save, then Audit or
 * Prepared to Delivery.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Core.Enums;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;




using CYVIVO.Interfaces;



using CYVIVO.Services;

using CYVIVO.Util;
using CYVIVO.WMS.Common;

using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.WMS.Inspections;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Asn采购收货单
    /// </summary>
    public partial class AsnController : DomainController, IAsnService
    {
        #region 创建ASN 
        /// <summary>
        /// 创建ASN收货单
        /// </summary>
        /// <param name="poDtlIdlist">采购单明细ID集合</param>
        /// <param name="warehouseId">收货仓库ID号</param>
        /// <param name="isCreateAsnConfig">启用送货明细</param>
        public virtual void POCreateASN(List<double> poDtlIdlist, double? warehouseId = null, bool? isCreateAsnConfig = null)
        {
            //根据poId

            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            // Eager-loads each order's detail list with the order, so the orders returned below
            // already carry their details.
            eagerLoadOptions.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
            EntityList<PurchaseOrder> purchaseOrderList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(poDtlIdlist, eagerLoadOptions);

            // The details are loaded again by the same ids, and this list, not the order's loaded
            // list, drives the ASN lines and the state update, so only the requested lines are
            // included.
            EntityList<PurchaseOrderDetail> purchaseOrderDetailList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(poDtlIdlist);
            //目前只支持一个采购单创建ASN
            PurchaseOrder purchaseOrder = purchaseOrderList.FirstOrDefault();
            // Validation, the purchase-order state update and the save share one WMS transaction,
            // and Complete is reached only if none of them threw.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //检验
                Asn asn = ValidatePoData(purchaseOrder, purchaseOrderDetailList, warehouseId, isCreateAsnConfig);
                //采购单明细收货状态更新
                UpdatePoState(purchaseOrderDetailList);
                //保存
                RepositoryFactory.Save(asn);
                tran.Complete();
            }
        }

        //检验采购单数据 并进行汇总
        private Asn ValidatePoData(PurchaseOrder purchaseOrder, EntityList<PurchaseOrderDetail> purchaseOrderDetailList, double? warehouseId = null, bool? isCreateAsnConfig = null)
        {
            WarehouseController warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            PackageController packageController = AppRuntime.Service.Resolve<PackageController>();

            //物料Id
            List<double> itemIdList = purchaseOrderDetailList.Select(p => p.ItemId).Distinct().ToList();

            //批量获取物料
            EntityList<Item> itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIdList);

            //传入的物料不存在的情况
            if (itemIdList.Any(p => !itemList.Any(q => q.Id == p)))
            {
                // Thrown when any distinct item id has no loaded Item; for ids {1, 2} with only
                // item 1 found, id 2 triggers it. Every later lookup of an item by id therefore
                // finds one.
                throw new Domain.Validation.ValidationException("请传入正确的物料信息".L10N());
            }

            Asn asn = new Asn();
            // The header must be filled before the staging-location lookup below, which reads
            // asn.WarehouseId.
            SetAsnData(asn, purchaseOrder, warehouseId);

            //ASN对象赋值
            StorageLocation receiveStorageLoction = warehouseController.GetStageStorageLocation(asn.WarehouseId);
            //获取物料信息需要的物料信息

            List<double> itemIdList2 = purchaseOrderDetailList.Select(p => p.ItemId).Distinct().ToList();
            // Stock data keyed by item id for the lot decision in the loop; ToDictionary throws if
            // the service returns two rows with the same ItemId.
            Dictionary<double, ItemStockData> itemStockDataDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList2).ToDictionary(p => p.ItemId);

            // The index is kept because it numbers the receipt lines: index 0 becomes LineNo "1".
            for (int i = 0; i < purchaseOrderDetailList.Count; i++)
            {
                PurchaseOrderDetail poDtl = purchaseOrderDetailList[i];
                // Never null here, because the earlier existence check already threw for any
                // missing item.
                Item item = itemList.FirstOrDefault(p => p.Id == poDtl.ItemId);
                //包装规则
                ItemPackageRule packageRule = null;
                //先取物料默认可用包装规则
                packageRule = packageController.GetDefaultItemPackageRuleByItemId(item.Id);

                //若物料没有则随机取一个可用包装规则
                if (packageRule == null)
                {
                    // Fallback when the item has no default rule: an item with no rules at all
                    // fails validation, otherwise the first listed rule is used.
                    EntityList<ItemPackageRule> packageRuleList = packageController.GetItemPackageRuleByItemId(item.Id);
                    if (packageRuleList.Count == 0)
                        throw new CYVIVO.Domain.Validation.ValidationException(ItemNeedPackingRuleMsg.L10nFormat(item.Code));

                    packageRule = packageRuleList.FirstOrDefault();
                }

                //基础包明细不为空
                ItemPackageRuleDetail masterPackageRuleDetail = packageController.GetMasterItemPackageRuleDetail(packageRule.Id);

                // Pack quantity and rule-detail ids on every ASN line come from this master
                // detail, so a rule without one cannot be used.
                if (masterPackageRuleDetail == null)
                    throw new Domain.Validation.ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(item.Code));


                // A null or false flag takes the AsnDetail branch. The flag is the same for every
                // line, so one ASN gets only delivery details or only receipt details.
                if (isCreateAsnConfig != null && isCreateAsnConfig.Value)
                {
                    AsnDeliveryDetail asnDeliveryDetail = new AsnDeliveryDetail();
                    asnDeliveryDetail.AsnId = asn.Id;
                    asnDeliveryDetail.GenerateId();


                    asnDeliveryDetail.ItemId = poDtl.ItemId;
                    asnDeliveryDetail.ItemExtPropName = poDtl.ItemExtPropName;
                    asnDeliveryDetail.ItemExtProp = poDtl.ItemExtProp;

                    asnDeliveryDetail.Denominator = poDtl.Denominator;
                    asnDeliveryDetail.Numerator = poDtl.Numerator;
                    asnDeliveryDetail.ConvertFigre = poDtl.ConvertFigre;

                    asnDeliveryDetail.PurchaseOrderDetailId = poDtl.Id;
                    // Expected quantity is what the order line has not yet had delivered; received
                    // and cancelled start at zero.
                    asnDeliveryDetail.ExpectQty = poDtl.UnDeliveredQty;
                    asnDeliveryDetail.ReceiveQty = 0;
                    asnDeliveryDetail.CancelQty = 0;

                    // Package data comes from the master rule detail, so the rule id is the one
                    // that detail belongs to.
                    asnDeliveryDetail.ItemPackageRuleId = masterPackageRuleDetail.ItemPackageRuleId;
                    asnDeliveryDetail.ItemPackageRuleDetailId = masterPackageRuleDetail.Id;
                    asnDeliveryDetail.ItemPackQty = masterPackageRuleDetail.Qty;

                    // Set on each iteration; with the flag on, the ASN is marked as using delivery
                    // details.
                    asn.IsEnableDelivery = true;
                    asn.AsnDeliveryDetailList.Add(asnDeliveryDetail);
                }
                else
                {
                    AsnDetail asnDetail = new AsnDetail();

                    asnDetail.GenerateId();
                    // Line numbers are 1-based strings that follow the detail list's order.
                    asnDetail.LineNo = (i + 1).ToString();
                    asnDetail.ExpectQty = poDtl.UnDeliveredQty;
                    // The product binds before ??, so a null item volume gives a null product and
                    // then 0. With ExpectQty 10 and Volume 0.5 the result is 5; with Volume null
                    // it is 0. Weight below works the same way.
                    asnDetail.Volume = asnDetail.ExpectQty * item.Volume ?? 0;
                    asnDetail.Weight = asnDetail.ExpectQty * item.Weight ?? 0;

                    asnDetail.PurchaseOrderId = purchaseOrder.Id;
                    asnDetail.PurchaseOrderDetailId = poDtl.Id;
                    asnDetail.ConvertFigre = poDtl.ConvertFigre;
                    asnDetail.Numerator = poDtl.Numerator;
                    asnDetail.Denominator = poDtl.Denominator;

                    // Converts the expected quantity back to purchase units, rounded to five
                    // decimals: 10 / 3 gives 3.33333. A zero ConvertFigre would make the division
                    // throw.
                    asnDetail.PurchaseExpectQty = Math.Round(asnDetail.ExpectQty / asnDetail.ConvertFigre, 5);

                    asnDetail.OrderNo = purchaseOrder.No;
                    asnDetail.AsnState = AsnState.Save;

                    // Every line receives into the warehouse's staging location found before the
                    // loop.
                    asnDetail.ReceiveStorageLocationId = receiveStorageLoction.Id;
                    asnDetail.ReceiveStorageLocation = receiveStorageLoction;

                    //采购单明细没有包装规则
                    asnDetail.ItemPackageRule = packageRule;
                    asnDetail.ItemId = item.Id;
                    asnDetail.Item = item;
                    asnDetail.ItemPackQty = masterPackageRuleDetail.Qty;

                    asnDetail.ItemPackageRuleDetailId = masterPackageRuleDetail.Id;
                    asnDetail.ItemPackageRuleId = packageRule.Id;
                    asnDetail.AsnId = asn.Id;
                    asnDetail.Asn = asn;

                    asnDetail.ItemExtProp = poDtl.ItemExtProp;
                    asnDetail.ItemExtPropName = poDtl.ItemExtPropName;
                    ItemStockData itemStockData;
                    // TryGetValue leaves itemStockData null when the item has no stock data, which
                    // takes the default-lot branch.
                    itemStockDataDic.TryGetValue(item.Id, out itemStockData);
                    //批次属性的默认
                    if (itemStockData == null)
                    {
                        asnDetail.Lot = "LotDefault";
                    }
                    else
                    {
                        // Only an explicit true IsBatch gives the line the lot property name; null
                        // or false falls back to the default lot.
                        if (itemStockData.IsBatch != null && itemStockData.IsBatch.Value)
                            asnDetail.Lot = AsnDetail.LotProperty.Name;
                        else
                            asnDetail.Lot = "LotDefault";
                    }
                    asnDetail.IsEncodingDisk = false;
                    asnDetail.QuaInspectionState = QuaInspectionState.Qualifed;   //Asn收货单明细质检状态默认--合格

                    // Marks the ASN as not using delivery details, so audit will require AsnDetail
                    // lines on it.
                    asn.IsEnableDelivery = false;
                    asn.AsnDetailList.Add(asnDetail);
                }
            }
            // The ASN is returned unsaved; the caller saves it inside its transaction.
            return asn;
        }

        #endregion
        #region ptasn相关
        /// <summary>
        /// PT:ASN审核
        /// </summary>
        /// <param name="asnIdList"></param>
        public virtual void AuditPtAsn(List<double> asnIdList)
        {
            //查询数据
            EntityList<Asn> entityList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList, null);
            //验证数据
            if (entityList.Count < asnIdList.Count)
            {
                // Fewer loaded ASNs than requested ids means at least one id was not found, and
                // the batch is rejected before any change.
                throw new Domain.Validation.ValidationException("您想审核的ASN单不存在于系统！".L10N());
            }
            // Only ASNs still in Save can be audited; the message lists every offending number,
            // comma-separated.
            List<string> auditdQueryList = entityList.Where(p => p.PrepareState != GoodsPrepareState.Save).Select(p => p.No).ToList();
            if (auditdQueryList.Count > 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("ASN单号为:{0}已经被审核！".L10nFormat(string.Join(",", auditdQueryList)));
            }
            //若没有明细，不能审核
            auditdQueryList = entityList.Where(p => p.AsnDetailList.Count == 0 && p.IsEnableDelivery == false).Select(p => p.No).ToList();
            // An ASN without delivery details must have at least one receipt detail.
            if (auditdQueryList.Count > 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("ASN单号为:{0}没有明细，不能审核!".L10nFormat(string.Join(",", auditdQueryList)));
            }
            //若没有送货明细
            auditdQueryList = entityList.Where(p => p.IsEnableDelivery == true && p.AsnDeliveryDetailList.Count == 0).Select(p => p.No).ToList();
            // An ASN using delivery details must have at least one of them.
            if (auditdQueryList.Count > 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("ASN单号为:{0}启用送货明细时,送货明细没有数据，不能审核！，".L10nFormat(string.Join(",", auditdQueryList)));
            }

            //开始处理业务
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {

                // These per-ASN checks run inside the transaction, so one failing ASN aborts the
                // whole batch and no state is saved.
                entityList.ForEach(p =>
                {
                    // Quantities are compared only when both delivery and receipt details exist;
                    // receipt details may not yet be expanded.
                    if (p.IsEnableDelivery == true && p.AsnDetailList.Count > 0)
                    {
                        //送货明细 已经展开
                        var itemConvertQtyGroupedByExpectList = p.AsnDeliveryDetailList.GroupBy(a => a.ItemId).Select(a => new { ItemId = a.Key, Qty = a.Sum(s => s.ExpectQty) }).ToList();
                        // Per item, the delivery expected total must equal the receipt expected
                        // total. For item A with delivery 5 + 3 and receipt 8 the check passes.
                        itemConvertQtyGroupedByExpectList.ForEach(d =>
                        {
                            decimal asnDetailQtyTotal = p.AsnDetailList.Where(a => a.ItemId == d.ItemId).Sum(a => a.ExpectQty);
                            if (d.Qty != asnDetailQtyTotal)
                                throw new ValidationException("送货明细预期汇总数量:[{0}]与收货明细预期汇总数量:[{1}]不一致!".L10nFormat(d.Qty, asnDetailQtyTotal));
                        });
                        // The grand totals catch receipt items absent from the delivery details,
                        // which the per-item loop never visits. Delivery A 8 against receipt A 8
                        // plus B 2 passes per item, but 8 vs 10 throws.
                        decimal asnDetaildeliveryExpectQtyTotal = p.AsnDeliveryDetailList.Sum(s => s.ExpectQty);
                        decimal asnDetailExpectQtyTotal = p.AsnDetailList.Sum(s => s.ExpectQty);
                        if (asnDetaildeliveryExpectQtyTotal != asnDetailExpectQtyTotal)
                            throw new ValidationException("送货明细预期汇总数量:[{0}]与收货明细预期汇总数量:[{1}]不一致!".L10nFormat(asnDetaildeliveryExpectQtyTotal, asnDetailExpectQtyTotal));
                    }
                    p.AsnDetailList.ForEach(asndtl =>
                    {
                        // The check matches only the empty string; a line with extended properties
                        // enabled must carry a value.
                        if (asndtl.ItemEnableExtendProperty && asndtl.ItemExtProp == "")
                        {
                            throw new ValidationException("ASN单号[{0}]的物料编号[{1}]已启用扩展属性，扩展属性栏位不能空".L10nFormat(p.No, asndtl.Item.Code));
                        }


                    });

                });

                //更改收货单的备货进度
                entityList.ForEach(p => p.PrepareState = GoodsPrepareState.Audit);
                // All ASNs in the batch are saved together with their new Audit state.
                RepositoryFactory.Save(entityList);
                tran.Complete();
            }
        }

        /// <summary>
        /// Collects the distinct item ids of the given details, loads their stock data keyed by
        /// item id, and passes both to ValidatePtAsnSnData. The asn argument is not read here.
        /// Duplicate ItemId rows from the service make ToDictionary throw.
        /// </summary>
        public virtual void ValidatePtAsnSn(Asn asn, EntityList<AsnDetail> asnDetailList)
        {
            //物料Id
            List<double> itemIdList = asnDetailList.Select(p => p.ItemId).Distinct().ToList();
            EntityList<ItemStockData> itemStockDataList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList);

            Dictionary<double, ItemStockData> itemdic = itemStockDataList.ToDictionary(p => p.ItemId, p => p);
            //--------------------内部循环--物料信息验证
            ValidatePtAsnSnData(asnDetailList, itemdic);
            //--------------------内部循环--物料信息验证
        }

        /// <summary>
        /// PT:ASN取消审核
        /// </summary>
        /// <param name="asnIdList"></param>
        public virtual void UnAuditPtAsn(List<double> asnIdList)
        {
            //查询数据
            EntityList<Asn> entityList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList, null);
            //验证数据
            if (entityList.Count < asnIdList.Count)
            {
                // Same id-count check as audit: any missing ASN rejects the batch.
                throw new Domain.Validation.ValidationException("您想取消审核的ASN单不存在于系统！".L10N());
            }
            List<string> auditdQueryList;
            // Un-audit applies only to ASNs in Audit; any other state, including Prepared or
            // Delivery, rejects the batch.
            auditdQueryList = entityList.Where(p => p.PrepareState != GoodsPrepareState.Audit).Select(p => p.No).ToList();
            if (auditdQueryList.Count > 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("ASN单号:{0}备货进度不是审核状态，不能进行取消审核操作！".L10nFormat(string.Join(",", auditdQueryList)));
            }
            //开始处理业务
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //更改收货单的备货进度
                entityList.ForEach(p => p.PrepareState = GoodsPrepareState.Save);
                // Reverting to Save makes the ASNs eligible for audit again.
                RepositoryFactory.Save(entityList);
                tran.Complete();
            }
        }

        /// <summary>
        /// PT: ASN收货单发货
        /// </summary>
        /// <param name="asnIdList"></param>
        public virtual void DeliveryPtAsn(List<double> asnIdList)
        {
            //查询数据
            EntityList<Asn> asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList, null);
            //验证数据
            if (asnList.Count < asnIdList.Count)
            {
                throw new Domain.Validation.ValidationException("您想发货的ASN单不存在于系统！".L10N());
            }
            List<string> auditdQueryList;
            // Delivery accepts ASNs in Audit or Prepared; any other state rejects the whole batch
            // before the transaction.
            auditdQueryList = asnList.Where(p => p.PrepareState != GoodsPrepareState.Audit && p.PrepareState != GoodsPrepareState.Prepared).Select(p => p.No).ToList();
            if (auditdQueryList.Count > 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("ASN单号:{0}备货进度不是审核或已预约，不能进行发货操作！".L10nFormat(string.Join(",", auditdQueryList)));
            }
            //开始处理业务
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                asnList.ForEach(p =>
                {
                    // The appointment check applies only to ASNs that have a supplier.
                    if (p.SupplierId != null)
                    {
                        var supplierExtController = AppRuntime.Service.Resolve<SupplierExtController>();
                        var requirement = supplierExtController.GetSupplierRequire(p.SupplierId.Value);
                        // The requirement must exist and its appointment flag must be explicitly
                        // true.
                        if (requirement != null && requirement.IsEnableAppoint != null && requirement.IsEnableAppoint.Value)
                        {

                            // For a supplier using appointments, an ASN still in Audit is
                            // rejected; only a Prepared one may be delivered.
                            if (p.PrepareState == GoodsPrepareState.Audit)
                            {
                                throw new ValidationException("ASN单:【{0}】的供应商【{1}】启用了预约,备货进度为审核不能进行发货!".L10nFormat(p.No, p.Supplier.Code));
                            }

                        }
                    }

                    // Item validation runs before the state change, so a failing ASN throws inside
                    // the transaction and the batch is not saved.
                    ValidatePtAsnSn(p, p.AsnDetailList);
                    p.PrepareState = GoodsPrepareState.Delivery;
                    // Shipment time is the server's local time, and the shipper is the current
                    // identity.
                    p.ShipmentDate = DateTime.Now;
                    p.ShipmenterId = AppRuntime.IdentityId;
                });

                // All ASNs are saved in one call, then the transaction completes.
                RepositoryFactory.Save(asnList); tran.Complete();
            }
        }
        #endregion

    }
}
