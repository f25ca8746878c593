/*
 * Records a blind receipt of one item at a warehouse location. BlindCollectAsn first checks the
 * warehouse, location, item, packaging rules and pallet number. Inside one transaction it then
 * either loads the existing receiving order with the submitted number or builds a new one through
 * CreateAsn. It optionally checks the linked purchase-order lines and spreads the quantity over
 * delivery lines. It then adds a single detail line plus serial-number rows and labels, saves
 * everything and hands the new detail to CollectHandle. The collected message is published only
 * after the transaction commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 盲收服务
    /// </summary>
    public class BlindCollectService : DomainService
    {
        /// <summary>
        /// Supplies order lookup by number and lot insertion for a detail whose lot is not the
        /// default.
        /// </summary>
        private readonly AsnService _asnService;
        /// <summary>
        /// Validates submitted lot data and builds the serial-number row for each new label.
        /// </summary>
        private readonly CommonCollectServcie _commonCollectServcie;
        private readonly PackingLabelExService _labelExService;
        private readonly PackingLabelSnService _labelSnService;

        /// <summary>
        /// All four services are supplied by the caller and kept for the lifetime of the instance.
        /// </summary>
        public BlindCollectService(
            AsnService asnService,
            CommonCollectServcie commonCollectServcie,
            PackingLabelExService labelExService,
            PackingLabelSnService labelSnService
        )
        {
            _asnService = asnService;
            _commonCollectServcie = commonCollectServcie;
            _labelExService = labelExService;
            _labelSnService = labelSnService;
        }

        /// <summary>
        /// 盲收通知收货
        /// </summary>
        /// <param name="submitData"></param>
        public virtual void BlindCollectAsn(BlindCollectAsnData submitData)
        {
            //验证数据合法性
            var pileController = Resolve<PileController>();
            // Every lookup and validation up to the transaction runs outside it, so bad input is
            // rejected before any row is locked or written.
            var warehouseController = Resolve<WarehouseController>();
            var poController = Resolve<PurchaseOrderController>();
            var packageController = Resolve<PackageController>();
            var warehouse = RF.GetById<Warehouse>(submitData.WarehouseId);
            if (warehouse == null)
                throw new ValidationException("仓库不存在于系统".L10N());
            // Only a location the warehouse controller reports as effective is accepted; its Id
            // becomes the detail's receiving location and the key of ReceiveLocDic.
            var recvLoc = warehouseController.GetEffectiveStorageLocationData(submitData.WarehouseId, submitData.LocCode);
            if (recvLoc == null)
                throw new ValidationException("库位[{0}]不存在或不可用".L10nFormat(submitData.LocCode));
            var item = RF.GetById<Item>(submitData.ItemId);
            if (item == null)
                throw new ValidationException("物料不存在于系统".L10N());
            // Both the default rule and its master detail must exist, because CreateDetail copies
            // the master detail's Qty into ItemPackQty.
            var itemPackageRule = packageController.GetDefaultItemPackageRuleByItemId(item.Id);
            if (itemPackageRule == null)
                throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(item.Code));
            var masterItemPackageRuleDetail = packageController.GetMasterItemPackageRuleDetail(itemPackageRule.Id);
            if (masterItemPackageRuleDetail == null)
                throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(item.Code));
            // The stock data decides later whether serial numbers are recorded at all, and it is
            // handed to CollectHandle keyed by item Id.
            var itemStockData = Resolve<ItemExtController>().GetItemStockData(submitData.ItemId);
            pileController.ValidatePileData(submitData.Lpn);
            AsnCollectedMessage asnCollectedMessage = null;
            // The lock and read of the order, the serial and label inserts, the order save, the lot
            // insert and the collect handling share one transaction. A failure in any of them rolls
            // back all of them.
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                // This runs before GetAsn, so the order is read under that lock. The next LineNo
                // in CreateDetail and the merge into existing delivery lines in CreateDelivery
                // both depend on that read.
                DB.Update<Asn>().Where(p => p.No == submitData.AsnNo).Execute();
                //创建asn
                var asn = _asnService.GetAsn(submitData.AsnNo);
                if (asn == null)
                    asn = CreateAsn(submitData, submitData.WarehouseId);
                if (asn.OrderType == OrderType.ReceiptVMI)
                {
                    if (!asn.SupplierId.HasValue)
                        throw new ValidationException("VMI入库类型,供应商不能为空!".L10N());
                    // For a VMI receipt, the item must be set up as a supplier-booking item of the
                    // order's supplier.
                    ValidateVmiItem(asn.SupplierId.Value, new List<double>() { item.Id });
                }
                var transactionController = Resolve<TransactionController>();
                // The inspection flag depends only on the order type. It is copied onto the detail
                // line and every new delivery line, and it is passed to CollectHandle.
                var isIqc = transactionController.GetIsIqcByType(asn.OrderType);    //送检
                PurchaseOrderDetail collectPoDetail = null;
                EntityList<PurchaseOrder> pos = new EntityList<PurchaseOrder>();
                Dictionary<double, PurchaseOrderDetail> collectPoDetailDic = new Dictionary<double, PurchaseOrderDetail>();
                // Without selected purchase-order detail ids, pos and collectPoDetailDic stay
                // empty and no purchase-order check or delivery line is made.
                if (submitData.PODetailIdList.Count > 0)
                {
                    pos = poController.GetPurchaseOrderByDetailId(submitData.PODetailIdList);
                    // Lines from the loaded orders are kept only when their Id was selected, and
                    // they are keyed by Id. A selected id that was not found is simply absent.
                    collectPoDetailDic = pos.SelectMany(p => p.PurchaseOrderDetailList).Where(p => submitData.PODetailIdList.Contains(p.Id)).ToDictionary(p => p.Id);
                    ValidatePurchaseOrder(pos, collectPoDetailDic, submitData); //验证采购订单
                    if (!submitData.IsEnable && asn.OrderType == OrderType.Receipt)
                    {
                        // The first entry of the dictionary is used, so with several selected
                        // details only one is linked to the new ASN detail.
                        collectPoDetail = collectPoDetailDic.Values.FirstOrDefault(); //不启用ASN且正常入库的情况下指定采购单
                    }

                    if (submitData.IsEnable) //配置项选中启用"收货预先发货通知"
                    {
                        //生成送货单主表和送货单明细
                        CreateDelivery(asn, collectPoDetailDic.Values.ToList(), submitData, isIqc);
                    }
                }

                //创建asnDetail
                var asnDetail = CreateDetail(asn, submitData, item, itemPackageRule,
                    masterItemPackageRuleDetail, recvLoc.Id, isIqc, collectPoDetail);//库位 CYVIVO.Warehouses.StorageLocationData

                // Starts empty and is filled, if at all, by CreatePackLabelSn as each serial row
                // is built.
                var collectLabelSnDic = new Dictionary<string, LabelSnLocationData>();
                var asnBlinCollectSns = CreateAsnBlinCollectSn(submitData, asn, asnDetail, itemStockData,
                    collectLabelSnDic);
                // The order, with its new detail and any delivery lines, is saved before the
                // serial rows that refer to it are batch-inserted.
                RepositoryFactory.Save(asn);
                Resolve<CommonController>().BatchInsertSave(asnBlinCollectSns);
                Lot lot = null;
                // "LotDefault" is the marker CreateDetail writes when no lot was submitted, so a
                // lot row is inserted only for a submitted lot.
                if (asnDetail.Lot != "LotDefault")
                {
                    lot = _asnService.InsertLot(asnDetail);
                }
                // CollectHandle receives single-entry lookups for the one item, its stock data and
                // the receiving location, plus the purchase orders and the inspection flag.
                var collectHandle = new CollectHandle
                {
                    pos = pos,
                    isIqc = isIqc,
                    collectPoDetailDic = collectPoDetailDic,
                    ItemDic = new Dictionary<double, Item>() { { item.Id, item } },
                    ItemStockDataDic = new Dictionary<double, ItemStockData>() { { item.Id, itemStockData } },
                    ReceiveLocDic = new Dictionary<double, StorageLocationData>() { { recvLoc.Id, recvLoc } },
                };
                if (lot != null)
                    collectHandle.lotDic = new Dictionary<string, Lot> { { lot.Code, lot } };
                if (asnBlinCollectSns.Count > 0)
                    collectHandle.CollectAsnSnDic = asnBlinCollectSns.ToDictionary(p => p.SN);
                // Only the detail created in this call is processed, even when the order already
                // had other lines.
                asnCollectedMessage = collectHandle.Execute(asn, new List<double> { asnDetail.Id });

                tran.Complete();
            }

            // This sits outside the using block, so it is reached only after Complete. An
            // exception inside the transaction skips publishing.
            Resolve<CommonCollectServcie>().PublishCollectedMQ(asnCollectedMessage);
        }

        /// <summary>
        /// 采购订单验证
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="collectPoDetailDic"></param>
        /// <param name="submitData"></param>
        private void ValidatePurchaseOrder(EntityList<PurchaseOrder> pos, Dictionary<double, PurchaseOrderDetail> collectPoDetailDic, BlindCollectAsnData submitData)
        {
            // The item's in-limit settings for this warehouse decide how much may be received
            // above the purchase quantities.
            var itemIOLimit = Resolve<ItemExtController>()
                .GetItemIOLimitData(submitData.ItemId, submitData.WarehouseId);
            var undeliveryQty = collectPoDetailDic.Values.Sum(p => p.UnDeliveredQty);
            // Extra allowance applies only when delivery notices are off and a limit record
            // exists; otherwise it stays 0.
            var upLimitQty = 0m;
            if (!submitData.IsEnable && itemIOLimit != null)
            {
                if (itemIOLimit.InUpLimitMultiple > 0)
                    upLimitQty = collectPoDetailDic.Values.Sum(p => p.PurchaseQty) * itemIOLimit.InUpLimitMultiple.Value;
                // A positive maximum replaces the allowance when none came from the multiple or
                // when it is smaller. With 10 from the multiple and a maximum of 5, the allowance
                // becomes 5; with multiple 0 and maximum 5, it is also 5.
                if (itemIOLimit?.MaxInUpLimit > 0 && (upLimitQty == decimal.Zero || itemIOLimit.MaxInUpLimit.Value < upLimitQty))
                    upLimitQty = itemIOLimit.MaxInUpLimit.Value;

            }
            var asnConfig =
                ConfigService.GetConfig(new AsnIsEnabelConfig(), typeof(Asn));
            // The config chooses the base quantity: undelivered quantity when IsUpExpectQty is
            // set, otherwise not-received quantity. Both are summed over the selected details.
            if (asnConfig != null && asnConfig.IsUpExpectQty)
            {
                // For example, undelivered 80 plus allowance 5 accepts up to 85; receiving 86
                // throws.
                if (submitData.RecvQty > undeliveryQty + upLimitQty)
                    throw new ValidationException("收货数量{0}需要小于等于所选的采购订单的未建单未收数{1}+可超收数{2}".L10nFormat(submitData.RecvQty, undeliveryQty, upLimitQty));
            }
            else
            {
                var notReceiveQty = collectPoDetailDic.Values.Sum(p => p.NotReceiveQty);
                if (submitData.RecvQty > notReceiveQty + upLimitQty)
                    throw new ValidationException("收货数量{0}需要小于等于所选的采购订单的未收数{1}+可超收数{2}".L10nFormat(submitData.RecvQty, notReceiveQty, upLimitQty));
                //收货数量不填加送货单
            }
        }

        /// <summary>
        /// 验证物料供应商关系
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="itemIds"></param>
        public virtual void ValidateVmiItem(double supplierId, List<double> itemIds)
        {
            // Loads every item relation of the supplier and keeps those for the requested ids
            // whose supply type is SupplierBooking.
            var supplierItemList = Resolve<SupplierController>().GetItemList(supplierId);
            var items = supplierItemList.Where(p => itemIds.Contains(p.ItemId) && p.PurchaseSupplyType == PurchaseSupplyType.SupplierBooking).ToList();
            // Passes only when the number of matching rows equals the number of ids. With the
            // single id passed from BlindCollectAsn, exactly one row must match.
            if (items.Count != itemIds.Count)
                throw new ValidationException("物料在供应商和物料关系不存在或供应模式不是VMI!".L10N());
        }

        /// <summary>
        /// 创建Asn
        /// </summary>
        /// <param name="submitData"></param>
        /// <returns></returns>
        private Asn CreateAsn(BlindCollectAsnData submitData, double warehouseId)
        {
            var customerController = Resolve<CustomerController>();
            // A receiving order cannot be created without an existing transaction type, which is
            // stored on the order.
            var transaction = RF.GetById<Transaction>(submitData.TransactionId);
            if (transaction == null)
                throw new ValidationException("入库类别不存在于系统".L10N());
            Supplier supplier = null;
            // A supplier code is optional, but when one is given it must resolve.
            if (!string.IsNullOrEmpty(submitData.SupplierCode))
            {
                supplier = Resolve<SupplierController>().GetSupplier(submitData.SupplierCode);
                if (supplier == null)
                    throw new ValidationException("供应商不存在于系统".L10N());
            }

            Customer shipper = null;

            // For VMI receipts the shipper is the enterprise customer looked up by the supplier's
            // Id, and it must point back to a supplier.
            if (submitData.AsnTypeValue == (int)OrderType.ReceiptVMI)
            {
                shipper = customerController.GetCustomerData(CustomerType.Enterprise, supplier?.Id);
                if (shipper == null)
                {
                    throw new ValidationException("货主【{0}】不存在于系统".L10nFormat(submitData.ShipperCode));
                }

                if (shipper.SupplierId == null || shipper.SupplierId == 0)
                {
                    throw new ValidationException("货主【{0}】需要维护对应的供应商".L10nFormat(submitData.ShipperCode));
                }
            }

            if (submitData.AsnTypeValue == (int)OrderType.ReturnExamine)
            {
                // For return inspection the lookup uses the default CustomerType value with the
                // supplier's Id, and it carries the same supplier check as the VMI branch.
                shipper = customerController.GetCustomerData(default(CustomerType), supplier?.Id);
                if (shipper == null)
                {
                    throw new ValidationException("货主【{0}】不存在于系统".L10nFormat(submitData.ShipperCode));
                }

                if (shipper.SupplierId == null || shipper.SupplierId == 0)
                {
                    throw new ValidationException("货主【{0}】需要维护对应的供应商".L10nFormat(submitData.ShipperCode));
                }
            }

            // For a normal receipt, a shipper code of "*" means no shipper. Any other code must
            // match an enabled customer.
            if (submitData.AsnTypeValue == (int)OrderType.Receipt && submitData.ShipperCode != "*")
            {
                shipper = customerController.GetEnableCustomer(submitData.ShipperCode);
                if (shipper == null)
                {
                    throw new ValidationException("货主【{0}】不存在于系统".L10nFormat(submitData.ShipperCode));
                }
            }

            // A new order gets a fresh Id here, so CreateDetail and the serial rows can refer to
            // it before it is saved.
            var asn = new Asn();
            asn.GenerateId();
            asn.No = submitData.AsnNo;
            asn.OrderType = (OrderType)submitData.AsnTypeValue;
            asn.TransactionId = transaction.Id;
            asn.Transaction = transaction;
            // "*" stands for no shipper. It is overwritten below only when a shipper was resolved.
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            asn.DeliveryDate = DateTime.Now; //发货日期
            // A blind order is created already released, audited and delivered, with the current
            // user as releaser, so no separate release step is needed before collecting.
            asn.IsRelease = true;
            asn.ReleaseDate = DateTime.Now;
            asn.ReleaserId = AppRuntime.IdentityId;
            asn.IsBlind = true;
            asn.AsnSource = AsnSource.APP;
            asn.PriorityType = PriorityType.Normal;
            asn.AsnState = AsnState.Audit;
            asn.PrepareState = GoodsPrepareState.Delivered;
            asn.WarehouseId = warehouseId;
            asn.SupplierId = supplier?.Id;
            asn.Supplier = supplier;
            asn.IsEnableDelivery = submitData.IsEnable;
            // Empty project and task numbers are stored as "*".
            asn.ProjectNo = submitData.ProjectNo.IsNotEmpty() ? submitData.ProjectNo : "*";
            asn.TaskNo = submitData.TaskNo.IsNotEmpty() ? submitData.TaskNo : "*";
            // Id is non-null exactly when a shipper was found, so this also guards the member
            // accesses below.
            if (shipper?.Id != null)
            {
                asn.ShipperId = shipper.Id;
                asn.Shipper = shipper;
                asn.ShipperCode = shipper.Code;
                asn.ShipperName = shipper.Name;
                //供应商退货出库和供应商来料入库的货主需要同步订单表的 客户id
                if (asn.OrderType == OrderType.ReturnExamine)
                {
                    asn.CustomerId = shipper.Id;
                    asn.Customer = shipper;
                }
            }

            return asn;
        }

        /// <summary>
        /// 创建AsnDetail
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="submitData"></param>
        /// <param name="item"></param>
        /// <param name="itemPackageRule"></param>
        /// <param name="itemPackageRuleDetail"></param>
        /// <param name="locationId"></param>
        /// <param name="isIqc"></param>
        /// <returns></returns>
        private AsnDetail CreateDetail(Asn asn, BlindCollectAsnData submitData, Item item,
            ItemPackageRule itemPackageRule, ItemPackageRuleDetail itemPackageRuleDetail, double locationId, bool isIqc, PurchaseOrderDetail poDetail)
        {
            var asnDetail = new AsnDetail();
            asnDetail.GenerateId();
            // Line numbers are compared as numbers. An order without detail lines gets line "1".
            asnDetail.LineNo = ((asn.AsnDetailList.Max(p => (int?)Convert.ToInt32(p.LineNo)) ?? 0) + 1).ToString();
            asnDetail.AsnId = asn.Id;
            // Blind receipt has no prior expectation: the expected and actual quantities are both
            // the received quantity. All of it is still awaiting put-away, with 0 grounded.
            asnDetail.ExpectQty = submitData.RecvQty;
            asnDetail.ActualQty = submitData.RecvQty;
            asnDetail.CollectDate = DateTime.Now;
            asnDetail.CollectById = AppRuntime.IdentityId;
            asnDetail.GroundingQty = 0;
            asnDetail.UnGroundingQty = submitData.RecvQty;
            // Unit volume and weight are scaled by the quantity; a missing value counts as 0. For
            // example, 10 units of volume 0.5 give 5.
            asnDetail.Volume = submitData.RecvQty * item.Volume.GetValueOrDefault();
            asnDetail.Weight = submitData.RecvQty * item.Weight.GetValueOrDefault();
            asnDetail.IsFrozen = false;
            asnDetail.IsEncodingDisk = false;
            asnDetail.Lpn = submitData.Lpn;
            asnDetail.AsnState = AsnState.Audit;
            asnDetail.ReceiveStorageLocationId = locationId;
            asnDetail.ItemPackageRule = itemPackageRule;
            asnDetail.ItemPackageRuleDetail = itemPackageRuleDetail;
            asnDetail.ItemPackQty = itemPackageRuleDetail.Qty;
            asnDetail.ItemId = item.Id;
            asnDetail.Item = item;
            asnDetail.IsNeedIqc = isIqc;
            if (!submitData.ExtensionProp.IsNullOrEmpty()) //项目码
                asnDetail.ItemExtProp = submitData.ExtensionProp;
            if (!submitData.ExtensionPropName.IsNullOrEmpty())
                asnDetail.ItemExtPropName = submitData.ExtensionPropName;
            // Set only for a normal receipt without delivery notices, where BlindCollectAsn picks
            // one purchase-order detail; otherwise the detail carries no purchase-order link.
            if (poDetail != null)
            {
                //采购订单关系
                asnDetail.PurchaseOrderDetailId = poDetail.Id;
                asnDetail.PurchaseOrderDetail = poDetail;
                asnDetail.PurchaseOrderId = poDetail.PurchaseOrderId;
                asnDetail.OrderNo = poDetail.PurchaseOrder.No;
                asnDetail.ConvertFigre = poDetail.ConvertFigre;
                asnDetail.PurchaseExpectQty =
                    Math.Round(asnDetail.ExpectQty / asnDetail.ConvertFigre, 5); //预计送货单位数量
                asnDetail.Numerator = poDetail.Numerator;
                asnDetail.Denominator = poDetail.Denominator;
                // Amount uses the received quantity in stock units times the purchase line's unit
                // price.
                asnDetail.Amount = submitData.RecvQty * poDetail.UnitPrice;
            }

            //批次
            if (submitData.Lot == null)
            {
                // BlindCollectAsn checks for this marker to decide whether to insert a lot row and
                // build lotDic.
                asnDetail.Lot = "LotDefault";
            }
            else
            {
                asnDetail.Lot = submitData.Lot.LotCode;
                // The submitted lot is validated for this item before its attributes are copied.
                // An invalid lot aborts the surrounding transaction.
                _commonCollectServcie.ValidateLotData(submitData.Lot, submitData.ItemId);
                asnDetail.LotAtt01 = submitData.Lot.LotAtt01;
                asnDetail.LotAtt02 = submitData.Lot.LotAtt02;
                asnDetail.LotAtt04 = submitData.Lot.LotAtt04;
                asnDetail.LotAtt05 = submitData.Lot.LotAtt05;
                asnDetail.LotAtt06 = submitData.Lot.LotAtt06;
                asnDetail.LotAtt07 = submitData.Lot.LotAtt07;
                asnDetail.LotAtt08 = submitData.Lot.LotAtt08;
                asnDetail.LotAtt09 = submitData.Lot.LotAtt09;
                asnDetail.LotAtt10 = submitData.Lot.LotAtt10;
                asnDetail.LotAtt11 = submitData.Lot.LotAtt11;
                asnDetail.LotAtt12 = submitData.Lot.LotAtt12;
            }

            // Adding the line to the order makes it part of the save in BlindCollectAsn and of the
            // LineNo maximum for any later line.
            asn.AsnDetailList.Add(asnDetail);
            return asnDetail;
        }

        /// <summary>
        /// 创建送货单
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="collectPoDetails">待分配的采购明细</param>
        /// <param name="submitData">待分配的Asn</param>
        private void CreateDelivery(Asn asn, List<PurchaseOrderDetail> collectPoDetails, BlindCollectAsnData submitData, bool isIqc)
        {
            // The allocation-order config is required whenever delivery notices are on.
            var allotConfig = ConfigService.GetConfig(new AsnPOAllotConfig(), typeof(Asn));
            if (allotConfig == null)
                throw new ValidationException("没有配置采购订单分配顺序".L10N());
            List<PurchaseOrderDetail> purchaseOrderDetails;
            // Cheapest lines are filled first under the price rule; otherwise the earliest
            // delivery dates are filled first.
            if (allotConfig.PoUnitPriceRule) //价格优先
            {
                purchaseOrderDetails = collectPoDetails.OrderBy(p => p.UnitPrice).ToList();
            }
            else //交期优先
            {
                purchaseOrderDetails = collectPoDetails.OrderBy(p => p.DeliveryDate).ToList();
            }

            var qty = submitData.RecvQty;
            // Spreads the received quantity over the sorted lines until it runs out. For example,
            // 30 received over lines with 20 and 50 undelivered gives 20 and then 10, and nothing
            // is left for later lines.
            purchaseOrderDetails.ForEach(p =>
                    {
                        if (qty <= 0)//收货数量分配完成
                            return;
                        var delivery =
                            asn.AsnDeliveryDetailList.FirstOrDefault(q => q.PurchaseOrderDetailId == p.Id);
                        if (delivery == null)
                        {
                            delivery = new AsnDeliveryDetail();
                            delivery.PurchaseOrderDetailId = p.Id;
                            delivery.ItemId = p.ItemId;
                            delivery.ItemExtPropName = p.ItemExtPropName;
                            delivery.ItemExtProp = p.ItemExtProp;
                            delivery.Numerator = p.Numerator;
                            delivery.Denominator = p.Denominator;
                            delivery.ConvertFigre = p.ConvertFigre;
                            delivery.AsnId = asn.Id;
                            delivery.IsNeedIqc = isIqc;
                        }

                        // Each line gets the smaller of its undelivered quantity and what is left
                        // of the received quantity.
                        delivery.ExpectQty += p.UnDeliveredQty > qty ? qty : p.UnDeliveredQty;//送货只生一行明细, 且此行明细数量不得大于收货量
                        // A line built above has no generated Id, so Id 0 marks it as new for this
                        // call.
                        if (delivery.Id == 0)//新增
                        {
                            asn.AsnDeliveryDetailList.Add(delivery);
                            qty -= delivery.ExpectQty;
                        }
                        else
                        {
                            // For a reused line, the remaining quantity drops by the detail's
                            // whole undelivered quantity rather than by the amount just added.
                            qty -= p.UnDeliveredQty;
                        }

                    }
                );
        }

        /// <summary>
        /// 创建AsnBlinCollectSn
        /// </summary>
        /// <param name="submitData"></param>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <returns></returns>
        private EntityList<AsnSn> CreateAsnBlinCollectSn(BlindCollectAsnData submitData, Asn asn, AsnDetail asnDetail,
            ItemStockData itemStockData,
            Dictionary<string, LabelSnLocationData> collectLabelSnDic)
        {
            var packageController = Resolve<PackageController>();
            var itemExtController = Resolve<ItemExtController>();

            var asnSns = new EntityList<AsnSn>();

            // No submitted serial labels, or an item not tracked by serial number, means no serial
            // rows and no labels; an empty list is returned.
            if (submitData.SnLabelList == null || !(submitData.SnLabelList.Count > 0))
                return new EntityList<AsnSn>();
            if (!itemExtController.CheckIsSerialNumber(itemStockData))
                return new EntityList<AsnSn>();
            // The sequence packaging detail for the detail's rule provides the package unit
            // recorded on each label, so it must exist once serials are recorded.
            var itemPackageRuleDetail =
                packageController.GetSeqItemPackageRuleDetail(new List<double> { asnDetail.ItemPackageRuleId })
                    .FirstOrDefault();
            if (itemPackageRuleDetail == null)
            {
                throw new ValidationException("请维护物料的序列数量".L10N());
            }

            // Existing labels are looked up once for all distinct submitted numbers instead of per
            // serial.
            var lpns = submitData.SnLabelList.Select(p => p.No).Distinct().ToList();
            var labels = _labelExService.GetLabelBaseDatas(lpns);

            //创建标签
            var packingLabelExs = new EntityList<Common.PackingLabelEx>();
            var packingLabelSns = new EntityList<Common.PackingLabelSn>();
            foreach (var sn in submitData.SnLabelList)
            {
                // Any submitted number that already has a label aborts before any label is
                // inserted.
                if (labels.Any(a => a.No == sn.No))
                    throw new ValidationException("条码[{0}]已存在标签表!".L10nFormat(sn.No));
                //创建asnSn
                var asnSn = new AsnSn
                {
                    LineNo = asnDetail.LineNo,
                    PackageNo = string.Empty,
                    SN = sn.No,
                    Qty = sn.Qty,
                    ItemId = asnDetail.ItemId,
                    SourceType = SourceType.Asn,
                    AsnId = asnDetail.AsnId,
                    AsnDetailId = asnDetail.Id,
                };
                asnSns.Add(asnSn);

                //创建标签
                var packingLabelEx = new Common.PackingLabelEx();
                packingLabelEx.No = sn.No; //条码
                packingLabelEx.Qty = sn.Qty; //数量
                packingLabelEx.Lot = asnDetail.Lot; //批次号
                packingLabelEx.ProductionDate = asnDetail.LotAtt01; //生产日期
                packingLabelEx.InvalidDate = asnDetail.LotAtt02; //失效日期
                packingLabelEx.ProductBatch = asnDetail.LotAtt04; //供应商批次
                packingLabelEx.AsnNo = asn.No; //采购/送货单号
                packingLabelEx.OrderNo = asnDetail.OrderNo; //采购/送货单号
                packingLabelEx.GenerateDate = DateTime.Now; //标签生成日期
                packingLabelEx.SourceType = "ASN"; //来源类型
                packingLabelEx.SourceData = asnDetail.LineNo; //来源数据
                packingLabelEx.SourceId = asnDetail.Id; //来源数据ID
                packingLabelEx.CollectTime = asnDetail.CollectDate; //收货日期
                packingLabelEx.AsnCreateTime = asnDetail.CreateDate; //收货通知创建日期
                packingLabelEx.Remarks = asnDetail.Remark; //备注
                packingLabelEx.ItemId = asnDetail.ItemId; //物料
                packingLabelEx.ItemExtProp = asnDetail.ItemExtProp; //项目代码
                packingLabelEx.ItemExtPropName = asnDetail.ItemExtPropName; //项目名称
                packingLabelEx.SupplierId = asn.SupplierId; //供应商ID
                packingLabelEx.CustomerId = asn.CustomerId; //客户ID            
                packingLabelEx.ItemPackageRuleId = asnDetail.ItemPackageRuleId; //包装规则
                packingLabelEx.PackingTypeId = itemPackageRuleDetail.PackageUnitId; //包装单元ID
                packingLabelEx.IsScrapped = false; //是否报废
                packingLabelEx.IsSequence = true; //是否序列号标签 
                packingLabelEx.GenerateId();
                // Each serial label is its own root label.
                packingLabelEx.RootId = packingLabelEx.Id;
                packingLabelExs.Add(packingLabelEx);

                //创建序列号信息
                var packingLabelSn = _commonCollectServcie.CreatePackLabelSn(packingLabelEx.No, packingLabelEx.Id, asn, asnDetail,
                    null, itemStockData, collectLabelSnDic, false, SNState.Audit);
                packingLabelSns.Add(packingLabelSn);
            }

            // Labels are inserted first, and their serial rows, which carry the label Ids, follow
            // only when any were built.
            _labelExService.InsertPackingLabels(packingLabelExs, OperateType.Collect);
            if (packingLabelSns.Any())
                _labelSnService.InsertPackingLabelSns(packingLabelSns);
            // Only the AsnSn rows are returned. BlindCollectAsn inserts them after saving the
            // order and keys them by SN for CollectHandle.
            return asnSns;
        }
    }
}
