/*
 * Builds transfer-in receipts (ASN) with their detail lines from caller data and saves them
 * together, and also checks, closes, sums, looks up and pushes receipt-related data.
 * CreateOtherInAsnData loads every lookup first: lots, default package rules, master package
 * units, shipper customers, staging locations and receipt numbers. It then hands them to
 * CreateOtherInAsn, which builds each Asn into a shared list, and saves that list in a single
 * call. A missing lookup key inside CreateOtherInAsn throws before the save, so nothing from that
 * batch is stored. The remaining public methods are independent queries over receipts, label logs,
 * SNs and inventory transactions.
 */
using System;
using System.Collections.Generic;
using CYVIVO.EventMessages;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.PO.PurchaseOrders;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Common;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.WMS.Labels;
using PackingLabelLogType = CYVIVO.WMS.Common.OperateType;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class IReceiptAnalysOnhandController : DomainController , IReceipt
    {
        #region 回上架
        #endregion

        #region 仓退入库


        #endregion

        #region 转仓单
        /// <summary>
        /// 创建其他入(转仓出库时用)
        /// </summary>
        /// <param name="paramDatas"></param>
        public void CreateOtherInAsnData(List<OtherInAsnParamData> paramDatas)
        {
            // The same package controller supplies both the default package rules and the master
            // package units used for each detail line.
            var itemPackageRuleService = AppRuntime.Service.Resolve<PackageController>();
            //获取料品最小包装单位
            var itemIds = paramDatas.SelectMany(p => p.AsnDtlParamDatas.Select(q => q.ItemId).ToList().Distinct()).ToList();

            // Distinct is applied within each parameter entry only, so an item id or lot code
            // shared by two entries appears twice in the list sent to the lookups.
            var lotCodes = paramDatas.SelectMany(p => p.AsnDtlParamDatas.Select(q => q.LotCode).ToList().Distinct()).ToList();
            //获取批次信息
            var lotServices = AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>();
            // Lots are keyed by code because details look them up by LotCode; a code missing from
            // this dictionary makes CreateOtherInAsn throw KeyNotFoundException.
            var lots = lotServices.GetLot(lotCodes).ToDictionary(p => p.Code);
            //获取默认料品包装
            var itemPacks = itemPackageRuleService.GetDefaultItemPackageRuleByItemId(itemIds).ToDictionary(p => p.ItemId);
            //获取料品包装最小单位
            var itemMasterPacks = itemPackageRuleService.GetItemsMasterUnit(itemIds);

            // 客户
            var customerCodes = paramDatas.Where(p => !p.ShipperCode.IsNullOrEmpty()).Select(p => p.ShipperCode).Distinct().ToList();//获取相关联的货主号
            // Only non-empty shipper codes are queried, so entries without a shipper code never
            // need a customer record.
            var customers = AppRuntime.Service.Resolve<CSM.Customers.CustomerController>().GetCustomers(customerCodes);
            // The dictionary stays empty when no customer matched, and CreateOtherInAsn then
            // writes "*" as the shipper name.
            Dictionary<string, Customer> customerDict = new Dictionary<string, Customer>();
            if (customers.Count > 0)
                customerDict = customers.ToDictionary(p => p.Code, p => p);

            //暂收地点
            var wareIds = paramDatas.Select(p => p.WarehouseId).Distinct().ToList();
            var warehouseServices = AppRuntime.Service.Resolve<WarehouseController>();
            // One staging (temporary receipt) location per warehouse, keyed by warehouse id; every
            // detail line of a receipt is received into its warehouse's entry.
            var stageLocDict = warehouseServices.GetStageStorageLocations(wareIds).ToDictionary(p => p.WarehouseId);
            //获取订单号
            List<string> nos;
            //获取转单入库的单据类型
            var functionData = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(OrderType.转仓入库);
            // The numbering rule of the transfer-in function is used only when the function exists
            // and its rule id is positive; otherwise GetAsnNo gets null for the rule.
            if (functionData != null && functionData.NumberRuleId > 0)
            {
                // One number is requested per parameter entry, matching the one-receipt-per-entry
                // loop in CreateOtherInAsn.
                nos = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(paramDatas.Count, functionData.NumberRuleId.Value);
            }
            else
            {
                nos = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(paramDatas.Count, null);
            }
            // Filled in place by CreateOtherInAsn and saved afterwards as one batch.
            EntityList<Asn> asnList = new EntityList<Asn>();

            // Lots, default rules, master units, customers and staging locations are passed as
            // prepared dictionaries so the per-line loop does no further queries.
            CreateOtherInAsn(asnList, paramDatas, nos, lots, itemPacks, itemMasterPacks, customerDict, stageLocDict);

            // An empty paramDatas list yields no receipts, so Save is skipped.
            if (asnList.Any()) RepositoryFactory.Save(asnList);

        }
        /// <summary>
        /// 创建转仓入库单
        /// </summary>
        /// <param name="asnList"></param>
        /// <param name="paramDatas"></param>
        /// <param name="nos"></param>
        /// <param name="lotDic"></param>
        /// <param name="packDic"></param>
        /// <param name="packDetaiDic"></param>
        /// <param name="customerDict"></param>
        /// <param name="stageLocDict"></param>
        private void CreateOtherInAsn(EntityList<Asn> asnList, List<OtherInAsnParamData> paramDatas, List<string> nos, Dictionary<string, CYVIVO.Inventory.Commom.Lot> lotDic, Dictionary<double, ItemPackageRule> packDic, Dictionary<double, ItemPackageRuleDetail> packDetaiDic, Dictionary<string, Customer> customerDict, Dictionary<double, StorageLocation> stageLocDict)
        {
            // The transaction subtype is found by its code, and its Id is stamped on every receipt
            // built below.
            List<string> codes = new List<string> { "转仓入库" };
            var orderSubType = AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactionByCodes(codes, true).FirstOrDefault();

            // Failing here, before any Asn is built, leaves asnList empty and nothing saved.
            if (orderSubType == null)
            {
                throw new Domain.Validation.ValidationException("单据小类:[转仓入库]未维护");
            }

            int noIndex = 0;

            foreach (var data in paramDatas)
            {
                Asn asn = new Asn();
                // noIndex advances once per parameter, so notice i takes number i.
                asn.No = nos[noIndex];
                // The id is generated up front because each detail's AsnId is set from it.
                asn.GenerateId();
                asn.OrderType = OrderType.转仓入库;
                // Receipts are created already delivered, audited (state Audit) and released, so
                // they skip the usual approval steps.
                asn.PrepareState = GoodsPrepareState.Delivered; //转仓入库待上架
                asn.TransactionId = orderSubType.Id;
                asn.WarehouseId = data.WarehouseId;
                // "*" stands in when the caller gave no shipper code, and the same placeholder is
                // used for project and task numbers.
                asn.ShipperCode = data.ShipperCode.IsNotEmpty() ? data.ShipperCode : "*";
                // The name is taken from the customer only when the code is non-empty and was
                // found; a code not found also gives "*".
                if (data.ShipperCode.IsNotEmpty() && customerDict.ContainsKey(data.ShipperCode))
                    asn.ShipperName = customerDict[data.ShipperCode]?.Name;
                else asn.ShipperName = "*";
                asn.DeliveryDate = DateTime.Now;
                asn.AsnState = AsnState.Audit;//直接审核状态
                asn.AsnSource = AsnSource.Shipment;
                asn.ProjectNo = data.ProjectNo.IsNotEmpty() ? data.ProjectNo : "*";
                asn.TaskNo = data.TaskNo.IsNotEmpty() ? data.TaskNo : "*";
                asn.IsRelease = true;
                asn.ReleaserId = AppRuntime.IdentityId;
                asn.ReleaseDate = DateTime.Now;
                asn.IsEnableDelivery = false;
                asn.IsDelivery = false;
                // The sales/requirement number is kept on the header as RequireNo and on every
                // detail as SoNo.
                asn.RequireNo = data.SoNo;
                // Advanced after use, so entry 0 takes nos[0], entry 1 takes nos[1], and so on.
                noIndex++;

                // Line numbers restart for each receipt; three detail parameters produce lines
                // "1", "2" and "3" in list order.
                int lineNo = 1;
                data.AsnDtlParamDatas.ForEach(d =>
                {
                    AsnDetail dtl = new AsnDetail();
                    dtl.GenerateId();
                    // Expected and actual quantity are both the requested Qty, treating the goods
                    // as fully received.
                    dtl.ActualQty = d.Qty;
                    // Amount, volume and weight are set to zero rather than left null.
                    dtl.Amount = 0.ChangeType<decimal?>();
                    dtl.AsnId = asn.Id;
                    dtl.AsnState = AsnState.Audit;
                    dtl.ExpectQty = d.Qty;
                    dtl.IsEncodingDisk = false;
                    dtl.IsFrozen = false;
                    dtl.ItemId = d.ItemId;
                    // packDetaiDic holds the master package unit per item id, so the detail points
                    // to that unit and takes its Qty as the pack quantity; an item without one
                    // throws KeyNotFoundException.
                    dtl.ItemPackageRuleDetailId = packDetaiDic[d.ItemId].Id;
                    // The default package rule per item; an item missing from it also throws and
                    // aborts the batch.
                    dtl.ItemPackageRuleId = packDic[d.ItemId].Id;
                    dtl.ItemPackQty = packDetaiDic[d.ItemId].Qty;
                    dtl.LineNo = lineNo.ToString();
                    dtl.Lot = d.LotCode;
                    // Lot attributes are copied from the lot record whose code matches the
                    // detail's LotCode.
                    dtl.LotAtt01 = lotDic[d.LotCode].LotAtt01;
                    dtl.LotAtt02 = lotDic[d.LotCode].LotAtt02;
                    dtl.LotAtt04 = lotDic[d.LotCode].LotAtt04;
                    dtl.LotAtt05 = lotDic[d.LotCode].LotAtt05;
                    dtl.LotAtt06 = lotDic[d.LotCode].LotAtt06;
                    dtl.LotAtt07 = lotDic[d.LotCode].LotAtt07;
                    dtl.LotAtt08 = lotDic[d.LotCode].LotAtt08;
                    dtl.LotAtt09 = lotDic[d.LotCode].LotAtt09;
                    dtl.LotAtt10 = lotDic[d.LotCode].LotAtt10;
                    dtl.LotAtt11 = lotDic[d.LotCode].LotAtt11;
                    dtl.LotAtt12 = lotDic[d.LotCode].LotAtt12;
                    // No pallet/LPN is assigned at creation, so "*" is stored.
                    dtl.Lpn = "*";
                    dtl.ItemExtProp = d.ItemExtProp;
                    dtl.ItemExtPropName = d.ItemExtPropName;
                    //暂收区
                    dtl.ReceiveStorageLocationId = stageLocDict[data.WarehouseId].Id;
                    dtl.Volume = 0.ChangeType<decimal?>();
                    dtl.Weight = 0.ChangeType<decimal?>();
                    dtl.SoNo = data.SoNo;
                    dtl.SoDtlLineNo = d.SoDtlLineNo;
                    asn.AsnDetailList.Add(dtl);

                    lineNo++;
                });

                // The receipt joins the list only after all of its details have been added.
                asnList.Add(asn);
            }

        }
        /// <summary>
        /// 验证需求单是否有未创建的Asn单
        /// </summary>
        /// <param name="soNos"></param>
        public void CheckAsnState(List<string> soNos)
        {
            //查找对应SoNo是否有为关闭的入库单
            var srv = AppRuntime.Service.Resolve<AsnService>();
            // Receipts are looked up by the given requirement numbers; an empty result passes the
            // check.
            var asns = srv.GetAsnByMesRequireNoList(soNos);

            // Any receipt whose state is neither Audit nor Cancel fails the whole check with a
            // ValidationException.
            if (asns.Any(p => p.AsnState != AsnState.Audit && p.AsnState != AsnState.Cancel))
            {
                throw new Domain.Validation.ValidationException("ASN单存在不是审核，取消状态的数据".L10N());
            }
        }
        /// <summary>
        /// 关闭对应需求单的ASN单
        /// </summary>
        /// <param name="soNos"></param>
        public void CloseAsnData(List<string> soNos)
        {
            var srv = AppRuntime.Service.Resolve<AsnService>();
            //查找对应SoNo是否有为关闭的入库单
            var asns = srv.GetAsnByMesRequireNoList(soNos);
            // Cancelled receipts are skipped, so audited and all other non-cancelled receipts are
            // closed.
            var ids = asns.Where(p => p.AsnState != AsnState.Cancel).Select(p => p.Id).ToList();

            // CloseAsn is not called when no receipt qualifies.
            if (ids.Any())
            {
                //关闭对应的ASN单
                AppRuntime.Service.Resolve<AsnService>().CloseAsn(ids);
            }
        }
        #endregion

        #region  ASN
        #endregion


        /// <summary>
        /// 获取料品指定批次的实际入库数量
        /// </summary>
        /// <param name="productBatch"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public decimal? GetAsnSumActualQty(string productBatch, double? itemId)
        {
            //1.取相关料品入库流水
            var inStockTrans = this.Query<CYVIVO.Inventory.TransactionProcessing.InvTransaction>().Where(t => t.OrderType == OrderType.采购收货 || t.OrderType == OrderType.生产收货).Where(t => t.ProductBatch == productBatch && t.ItemId == itemId).Where(t => t.TransactionType == CYVIVO.Inventory.Transactions.TransactionType.入库确认 || t.TransactionType == CYVIVO.Inventory.Transactions.TransactionType.入库取消).ToList();
            //2.以上库存流水进行合计计算入库减出库
            var qty = inStockTrans.Where(t => t.TransactionType == CYVIVO.Inventory.Transactions.TransactionType.入库确认).Sum(t => t.Qty) - inStockTrans.Where(t => t.TransactionType == CYVIVO.Inventory.Transactions.TransactionType.入库取消).Sum(t => t.Qty);
            // Net inbound quantity is confirmations minus cancellations over purchase and
            // production receipts for this batch and item; confirmations 100 and 50 with one
            // cancellation of 30 give 120.
            return qty;
        }
        /// <summary>
        /// 判断所选标签是否存在在验收单中
        /// </summary>
        public virtual bool DetermineLabelFromAsn(string no)
        {
            //1.验证验收PDA采集，PDA上扫描的标签必须在当前厂别待验收的单据明细中
            int countUn = this.Query<PackingLabelLog>().LeftJoin<PackingLabelLog, Asn>((a, b) => a.AsnNo == b.No).LeftJoin<Asn, AsnDetail>((c, d) => c.Id == d.AsnId)
                .Count((a, b, d) => a.OperateType == PackingLabelLogType.采购收货 && a.No == no && a.LineNo == d.LineNo && d.InspectionResult != CYVIVO.Common.InspectionResult.免检 && b.OrderType == OrderType.采购收货 && d.AsnState != AsnState.Cancel);
            // First check: a purchase-receipt label log with this number whose line matches a
            // detail that is not inspection-exempt and not cancelled, on a purchase-receipt ASN.
            if (countUn > 0) return true;
            //2.检验PDA采集，PDA上扫描的SN码必须在当前厂别待验收的单据明细中
            int countYan = this.Query<AsnSn>().LeftJoin<AsnSn, Asn>((a, b) => a.AsnId == b.Id).LeftJoin<Asn, AsnDetail>((c, d) => c.Id == d.AsnId)
                .Count((a, b, d) => a.SN == no && d.AsnState != AsnState.Cancel && a.InspectionResult != AsnSnInspectionResult.Pass && b.OrderType == OrderType.采购收货);

            // Second check: the value is taken as an SN on a purchase-receipt ASN that has not
            // passed inspection; false only when both counts are zero.
            if (countYan > 0) return true;
            return false;
        }
        /// <summary>
        /// 仓退物料获取
        /// </summary>
        /// <param name="no"></param>
        public virtual StockReturnLabelData GetNotRecReturnLabelData(double warehouseId, string no)
        {
            // The label must be in the given warehouse, available on hand, with SN state Out and
            // not scrapped; view properties are eager-loaded for the fields copied later.
            var label = this.Query<PackingLabelSn>()
                .Where(p => p.PackingLabel.No == no && p.WarehouseId == warehouseId && p.OnhandState == CYVIVO.Inventory.Onhands.OnhandState.可用 && p.SNState == SNState.Out && !p.PackingLabel.IsScrapped)
                .FirstOrDefault<PackingLabelSn>(null, new EagerLoadOptions().LoadWithViewProperty());
            // The package rule detail is the one under the label's rule whose package unit equals
            // the label's packing type.
            var packageRule = this.Query<ItemPackageRuleDetail>().Where(p => p.ItemPackageRuleId == label.ItemPackageRuleId && p.PackageUnitId == label.PackingTypeId).FirstOrDefault<ItemPackageRuleDetail>();
            var asnDtl = GetAllLabelAsnDetail(no);
            List<AsnSupplier> suppliersInfo = new List<AsnSupplier>();
            //供应商只有来源是验收时才读取
            if (asnDtl != null)
            {
                // When a receipt detail exists, its supplier becomes the first list entry, even if
                // the supplier id is null.
                suppliersInfo.Add(new AsnSupplier
                {
                    Id = asnDtl.AsnSupplierId,
                    Code = asnDtl.AsnSupplierCode,
                    Name = asnDtl.AsnSupplierName
                });
            }
            // Without a receipt detail or a supplier on it, suppliers are derived from purchase
            // receipts of the same item whose lot attribute LotAtt04 equals the label's product
            // batch.
            if (asnDtl == null || asnDtl.AsnSupplierId == null)
            {
                // With no product batch the list keeps what was set above, which may be empty.
                if (label.ProductBatch.IsNotEmpty())
                {
                    //品质异常单不用过滤
                    var temp = this.Query<CYVIVO.Inventory.TransactionProcessing.InvTransaction>()
                    .Where(t => t.OrderType == OrderType.采购收货)
                    .Where(t => t.ItemCode == label.ItemCode)
                    .Where(t => t.Lot.LotAtt04 == label.ProductBatch)
                    .Where(t => t.SupplierId != null);
                    var transList = temp.ToList<CYVIVO.Inventory.TransactionProcessing.InvTransaction>(null, new EagerLoadOptions().LoadWith(CYVIVO.Inventory.TransactionProcessing.InvTransaction.SupplierProperty));
                    // Suppliers are made unique by Id, so many receipts from one supplier yield
                    // one entry; this list replaces the one built above.
                    var newTrans = IEnumerableExtension.DistinctBy(transList.Select(t => t.Supplier), t => t.Id);
                    suppliersInfo = newTrans.Select(t => new AsnSupplier
                    {
                        Id = t.Id,
                        Code = t.Code,
                        Name = t.Name
                    }).ToList();
                }
            }

            // The list goes into SupplierInfos, while the single Supplier fields come only from
            // the receipt detail.
            return ToStockReturnLabelData(no, label, packageRule, asnDtl, suppliersInfo);
        }

        /// <summary>
        /// 退料标签数据：标签、包装规则明细与收货明细（可为空）及供应商
        /// </summary>
        protected virtual StockReturnLabelData ToStockReturnLabelData(string no, PackingLabelSn label, ItemPackageRuleDetail packageRule, AsnDetail asnDtl, List<AsnSupplier> suppliersInfo)
        {
            // Every receipt-detail field uses ?. because no detail may have been found; then those
            // fields are null while label fields are still filled.
            return new StockReturnLabelData
            {
                No = no,
                AsnId = asnDtl?.AsnId,
                AsnNo = asnDtl?.AsnNo,
                ItemId = label.ItemId,
                ItemCode = label.ItemCode,
                ItemName = label.ItemName,
                ItemExtProp = label.ItemExtProp,
                ItemExtPropName = label.ItemExtPropName,
                ItemManagerName = label.ItemManagerName,
                ItemPackageRuleDetailId = packageRule?.Id,
                ItemPackageRuleId = label.ItemPackageRuleId,
                ItemSpecificationModel = label.ItemSpecificationModel,
                ItemUnitName = label.ItemUnitName,
                Qty = label.Qty,
                StorerCode = label.StorerCode,
                TaskNo = label.TaskNo,
                ProjectNo = label.ProjectNo,
                LotCode = label.Lot,
                AsnDtlId = asnDtl?.Id,
                LineNo = asnDtl?.LineNo,
                LocationId = label.StorageLocationId.Value,
                Lpn = label.Lpn,
                SupplierId = asnDtl?.AsnSupplierId,
                SupplierName = asnDtl?.AsnSupplierName,
                SupplierCode = asnDtl?.AsnSupplierCode,
                OnhandState = (int)label.OnhandState,
                ItemSourceType = (int)label.ItemSourceType,
                SupplierInfos = suppliersInfo
            };
        }

        /// <summary>
        /// 根据ASN单号获取ASN单主数据
        /// </summary>
        /// <param name="AsnNos"></param>
        /// <returns></returns>
        public virtual List<RetAsnData> GetAsnDatas(List<string> AsnNos)
        {
            // View properties are eager-loaded so Transaction.Name can be read for each receipt;
            // numbers with no receipt are simply absent from the result.
            var rst = this.Query<Asn>().Where(p => AsnNos.Contains(p.No)).ToList<Asn>(null, new EagerLoadOptions().LoadWithViewProperty());
            List<RetAsnData> asnDatas = new List<RetAsnData>();
            rst.ForEach(asn =>
            {
                // TransactionCode is filled from the transaction's Name.
                asnDatas.Add(new RetAsnData
                {
                    AsnNo = asn.No,
                    TransactionCode = asn.Transaction.Name,
                    OrderType = asn.OrderType,
                    WorkOrderNo = asn.WorkOrderNo,
                    EnterpriseName = asn.EnterpriseName,
                    Reason = asn.Reason,
                    Remark = asn.Remark,
                    CreateDate = asn.CreateDate
                });
            });
            return asnDatas;
        }


        /// <summary>
        /// 获取APS取料品相应的批次、检验单、物料未关闭的工单
        /// </summary>
        /// <returns></returns>
        public IList<AsnDetailData> GetAsnDetailByBatchNo(params string[] lots)
        {
            // An empty lot list returns an empty result without querying.
            if (!lots.Any()) return new List<AsnDetailData>();
            var rst = this.Query<AsnDetail>()
                .Where(t => t.Asn.OrderType == OrderType.生产收货)
                .Where(t => lots.Contains(t.Lot))
                .Select(t => new
                {
                    Lot = t.Lot,
                    ORDER_NO = t.OrderNo,
                })
                .ToList();
            var asns = rst
                .Select(t => new AsnDetailData
                {
                    Lot = t.Lot,
                    OrderNo = t.OrderNo,
                }).ToList();

            return asns;
        }

        /// <summary>
        /// 批量发送asn退货数据到数采中心
        /// </summary>
        /// <param name="asnIdList"></param>
        public virtual void SendDataTraceRetAsnByAsnIds(List<double> asnIdList)
        {
            //查询asn主表数据
            var asns = EntityQueryerExtension.SplitContains<Asn, double>(asnIdList, ids => this.Query<Asn>().Where(p => ids.Contains(p.Id)).ToList());

            // One push message is sent per receipt found; a null WorkOrderId is sent as 0.
            asns.ForEach(asn =>
            {
                //组装asn数据
                var model = new CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn.RetAsnMsg
                {
                    AsnId = asn.Id,
                    WorkOrderId = asn.WorkOrderId ?? 0
                };

                AppRuntime.Service.Resolve<CYVIVO.DataSync.DataSyncPush.DataSyncPushController>().SendDataSyncPushMsg(model);
            });
        }
    }
}
