using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.ExecuteResult;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Labels;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common.Models;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.WMS.SoOrders.Trans;
using CYVIVO.WorkFlow.Receipt.Trans;
using CYVIVO.Workflows;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>Asn 控制器</summary>
    public partial class AsnController : DomainController
    {
        public virtual void ReturnAsn(double asnId, double reasonId)
        {
            var asn = RF.GetById<Asn>(asnId);

            // Returns are allowed only for purchase, customer-supplied (OutsourcePO) and VMI
            // receipts; any other order type is rejected before anything is read or written.
            if (asn.OrderType != OrderType.PO && asn.OrderType != OrderType.OutsourcePO && asn.OrderType != OrderType.VMI_Receipt)
                throw new ValidationException("单据类型不是采购入库，客供入库，VMI入库的，不能进行退货操作".L10N());

            // This check applies only to purchase receipts: if every line passed inspection there
            // is nothing defective to send back. OutsourcePO and VMI receipts skip it and rely on
            // the unqualified-quantity filter below.
            if (asn.OrderType == OrderType.PO && asn.AsnDetailList.All(p => p.InspectionResult.GetValueOrDefault() == InspectionResult.Qualify))
            { throw new ValidationException("当前收料通知单已全部合格上架，不存在来料不良！".L10N()); }

            // Only lines with a positive unqualified quantity are returned. Gift lines count only
            // when they are tied to a purchase order line.
            var asnDetails = asn.AsnDetailList.Where(p => p.UnQualifiedQty > 0 && (!p.IsGift || p.PurchaseOrderDetailId != null)).AsEntityList();

            var asnDetailIdList = asnDetails.Select(p => p.Id).ToList();
            var asnList = new List<string> { asn.No };
            var LineNoList = asnDetails.Select(p => p.LineNo).Distinct().ToList();
            // The shipping-order service gets the candidate line numbers and returns the ones that
            // have no supplier return order yet. An empty result means every candidate line was
            // already returned, so the whole call is refused.
            var CanLineNos = AppRuntime.Service.Resolve<IShippingOrder>().GetCheckOrderNoData(asn.No, LineNoList);
            if (CanLineNos.Count <= 0)
            {
                throw new ValidationException("已存在供应商退货单，禁止重复退货".L10N());
            }
            // The line set is narrowed to the still-returnable line numbers, and the id list is
            // rebuilt. Without this, already-returned lines would go into a second return order.
            asnDetails = asnDetails.Where(TempN => CanLineNos.Contains(TempN.LineNo)).AsEntityList();
            asnDetailIdList = asnDetails.Select(p => p.Id).ToList();
            var requestParam = new ReturnSoParam { WarehouseId = asn.WarehouseId, StorerCode = asn.ShipperCode, SupplierId = asn.SupplierId, CustomerId = asn.CustomerId, ReasonId = reasonId };
            var soIdList = new List<double>();
            // The detail update, the box lookup and the creation of the return orders commit
            // together, or none of them do.
            using (var block = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>()
                    .Where(p => asnDetailIdList.Contains(p.Id))
                    .Execute();
                var delAsnDisks = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(asnDetailIdList);
                //行上装箱时
                if (asn.IsEnableDelivery)
                {
                    // When delivery boxing is enabled, the return parameters are built from the
                    // delivery boxes; otherwise they are built from the detail lines. Both
                    // branches fill requestParam in place.
                    GetDeliveryReturnSoParam(asn, asnDetails, delAsnDisks, requestParam);
                }
                else
                {
                    GetDtlReturnSoParam(asn, asnDetails, delAsnDisks, requestParam);
                }
                soIdList.AddRange(AppRuntime.Service.Resolve<IShippingOrder>().CreateReturnSoByAsn(requestParam));
                //提交事务
                block.Complete();
            }
            // Assignment is confirmed only after the transaction commits and runs outside it. If
            // this call fails, the return orders already exist but stay unconfirmed.
            AppRuntime.Service.Resolve<IShippingOrder>().ConfirmAssignShippingOrderDetail(soIdList);
        }

        /// <summary>
        /// Creates one already-shelved work-order receipt per entry, each with a single line and
        /// one serial number. All of it, including the stock posting, commits in one transaction.
        /// </summary>
        public virtual void CreateAsnBill(List<AsnCreateData> createData)
        {
            var packageController = AppRuntime.Service.Resolve<PackageController>();

            var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();

            var itemIds = createData.Select(p => p.ItemId).Distinct().ToList();

            var itemNo = createData.Select(p => p.lotCode).Distinct().ToList();
            // ToDictionary throws if two lots share a code. The indexers below throw
            // KeyNotFoundException when an entry's lot code is not found.
            var lotDic = AppRuntime.Service.Resolve<LotController>().GetLot(itemNo).ToDictionary(p => p.Code);

            // Keyed by item. An item without a default package rule, or without a master unit in
            // packDetaiDic, makes the detail construction throw.
            var packDic = packageController.GetDefaultItemPackageRuleByItemId(itemIds).ToDictionary(p => p.ItemId);
            //包装明细
            var packDetaiDic = packageController.GetItemsMasterUnit(itemIds);

            var collectDatas = new List<InvCollectData>();
            using (var block = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                createData.ForEach(p =>
                {
                    var asn = new Asn();
                    CreateAsnData(asn, p);
                    var asnDetail = new AsnDetail()
                    {
                        ActualQty = p.RetrunQty,
                        Amount = decimal.Zero,
                        AsnId = asn.Id,
                        AsnState = AsnState.Grounding,
                        CollectById = AppRuntime.IdentityId,
                        CollectDate = DateTime.Now,
                        ExpectQty = p.RetrunQty,
                        GroudingStorageLocationId = p.LocationId,
                        GroundingQty = p.RetrunQty,
                        InspectionResult = InspectionResult.Qualify,
                        IsEncodingDisk = false,
                        IsFrozen = false,
                        ItemId = p.ItemId,
                        ItemPackageRuleDetailId = packDetaiDic[p.ItemId].Id,
                        ItemPackQty = packDetaiDic[p.ItemId].Qty,
                        ItemPackageRuleId = packDic[p.ItemId].Id,
                        LineNo = "1",
                        Lot = p.lotCode,
                        LotAtt01 = lotDic[p.lotCode].LotAtt01,
                        LotAtt02 = lotDic[p.lotCode].LotAtt02,
                        LotAtt04 = lotDic[p.lotCode].LotAtt04,
                        LotAtt05 = lotDic[p.lotCode].LotAtt05,
                        LotAtt06 = lotDic[p.lotCode].LotAtt06,
                        LotAtt07 = lotDic[p.lotCode].LotAtt07,
                        LotAtt08 = lotDic[p.lotCode].LotAtt08,
                        LotAtt09 = lotDic[p.lotCode].LotAtt09,
                        LotAtt10 = lotDic[p.lotCode].LotAtt10,
                        LotAtt11 = lotDic[p.lotCode].LotAtt11,
                        LotAtt12 = lotDic[p.lotCode].LotAtt12,
                        Lpn = "*",
                        ItemExtProp = p.ItemExtProp,
                        ItemExtPropName = p.ItemExtPropName,
                        OrderNo = p.WorkCode,
                        QuaInspectionState = QuaInspectionState.NotRequired,
                        QualifiedQty = p.RetrunQty,
                        ReceiveStorageLocationId = p.LocationId,
                        UnGroundingQty = decimal.Zero,
                        UnQualifiedQty = decimal.Zero,
                        Volume = decimal.Zero,
                        Weight = decimal.Zero,
                    };
                    // The id must exist before the serial record below copies it into AsnDetailId.
                    asnDetail.GenerateId();

                    var sn = new AsnSn()
                    {
                        AsnDetailId = asnDetail.Id,
                        AsnId = asn.Id,
                        ItemId = p.ItemId,
                        LineNo = asnDetail.LineNo,
                        Qty = p.RetrunQty,
                        SN = p.No,
                        SourceType = p.SnSource,
                        InspectionResult = AsnSnInspectionResult.Pass,
                    };

                    RepositoryFactory.Save(asn);
                    RepositoryFactory.Save(asnDetail);
                    RepositoryFactory.Save(sn);
                    //创建和提交事物数据
                    var transactionData = transReceiptCtl.CreateTransactionData(asn, asnDetail, null, null);
                    // The transaction type is forced to ReceiptIn after it is built from the
                    // receipt.
                    transactionData.TransactionType = TransactionType.ReceiptIn;

                    var stockTrans = new StockTrans
                    {
                        ToLocationId = asnDetail.ReceiveStorageLocationId,
                        ToLpn = asnDetail.Lpn,
                        Qty = asnDetail.ActualQty.Value,
                        ToOnhandState = OnhandState.Qualified,
                    };
                    var collectData = new InvCollectData
                    {
                        item = asnDetail.Item,
                        lot = lotDic[p.lotCode],
                        stockTrans = stockTrans,
                        baseTransactionData = transactionData,
                        isReceive = true,
                        ItemExtProp = asnDetail.ItemExtProp,
                        ItemExtPropName = asnDetail.ItemExtPropName,
                    };
                    collectDatas.Add(collectData);
                });
                // Stock for all entries is posted in one call at the end, still inside the
                // transaction, so a posting failure rolls back every receipt created here.
                if (collectDatas.Count > 0)
                    transReceiptCtl.InvTransaction(collectDatas);
                block.Complete();
            }
        }

        /// <summary>
        /// Fills the header for an internal work-order receipt that is already released and
        /// delivered. GenerateId runs first so the detail and serial records can reference asn.Id.
        /// </summary>
        private void CreateAsnData(Asn asn, AsnCreateData p)
        {
            asn.GenerateId();
            asn.AsnSource = p.AsnSource;
            asn.DeliveryDate = DateTime.Now;
            asn.EnterpriseId = p.EnterpriseId;
            asn.IsBlind = true;
            asn.IsRelease = true;
            asn.OrderType = OrderType.TransactionWorkReceipt;
            asn.PrepareState = GoodsPrepareState.Delivered;
            asn.PriorityType = Common.PriorityType.Normal;
            asn.ReleaseDate = DateTime.Now;
            asn.ReleaserId = AppRuntime.IdentityId;
            asn.ShipmentDate = DateTime.Now;
            asn.TransactionId = p.TransactionId;
            asn.WarehouseId = p.WarehouseId;
            asn.AsnState = AsnState.Grounding;
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
        }

        /// <summary>
        /// This method opens no transaction scope of its own. Each bill is saved and its stock
        /// posted before the next bill starts, so a failure partway through leaves the earlier
        /// bills in place.
        /// </summary>
        public virtual void CreateGroundingAsnBill(List<CreateAsnDataParam> asnDataParams)
        {
            var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();

            //生成新的送货单号最后一位，退货单共用
            var asnNos = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asnDataParams.Count);

            // FirstOrDefault yields null when no transaction of this type is configured, and the
            // header is then saved without one.
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.TransactionWorkReceipt).FirstOrDefault();

            var index = 0;
            //批次号查找
            var lotNos = asnDataParams.SelectMany(p => p.AsnDtlParamList).Select(p => p.SourceLotCode).Distinct().ToList();
            var lotDicts = AppRuntime.Service.Resolve<LotController>().GetLot(lotNos).ToDictionary(p => p.Code);
            //查找包装明细
            var itemIdList = asnDataParams.SelectMany(p => p.AsnDtlParamList).Select(p => p.ItemId).Distinct().ToList();
            var packDetailDic = AppRuntime.Service.Resolve<PackageController>().GetItemsMasterUnit(itemIdList);

            var collectDatas = new List<InvCollectData>();
            foreach (var bill in asnDataParams)
            {
                var asn = new Asn();
                asn.No = asnNos[index];
                asn.GenerateId();
                asn.EnterpriseId = bill.EnterpriseId;
                asn.OrderType = OrderType.TransactionWorkReceipt;
                asn.Transaction = transaction;
                asn.WarehouseId = bill.WarehouseId;
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
                asn.DeliveryDate = DateTime.Now;
                asn.AsnState = AsnState.Grounding;
                asn.AsnSource = AsnSource.Internal;
                asn.ProjectNo = "*";
                asn.TaskNo = "*";
                RepositoryFactory.Save(asn);

                EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
                // 行号记录
                int lineNo = 0;
                bill.AsnDtlParamList.ForEach(p =>
                {
                    // A missing key and a null entry are both treated as having no package rule
                    // detail.
                    if (!packDetailDic.ContainsKey(p.ItemId)) { throw new ValidationException("未维护包装规则明细".L10N()); }
                    var itemPackDetail = packDetailDic[p.ItemId];
                    if (itemPackDetail == null) { throw new ValidationException("未维护包装规则明细".L10N()); }

                    //创建明细
                    var asnDtl = new AsnDetail();
                    lineNo++;
                    asnDtl.LineNo = lineNo.ToString();
                    SetAsnDetailData(asn, asnDtl, bill, p, itemPackDetail, lotDicts);

                    RepositoryFactory.Save(asnDtl);

                    asn.AsnDetailList.Add(asnDtl);
                    Lot lot = null;
                    Lot existLot;
                    // The lot is looked up under the code SetAsnDetailData put on the line.
                    lotDicts.TryGetValue(asnDtl.Lot, out existLot);

                    //创建批次信息
                    if (existLot == null && asnDtl.Lot != "LotDefault")
                    {
                        // A newly inserted lot is added to lotDicts so later lines with the same
                        // code reuse it, and so the lotDicts indexer when building collectData
                        // finds it.
                        lot = AppRuntime.Service.Resolve<AsnService>().InsertLot(asnDtl, false);

                        lotDicts.Add(asnDtl.Lot, lot);
                    }
                    //创建送货序列号信息
                    bill.AsnSnParamList
                       .Where(s => s.SourceDetailId == p.SourceId)
                       .ForEach(s =>
                       {
                           var asnSn = new AsnSn
                           {
                               AsnDetailId = asnDtl.Id,
                               AsnId = asn.Id,
                               ItemId = asnDtl.ItemId,
                               LineNo = asnDtl.LineNo,
                               Qty = s.Qty,
                               SN = s.Sn,
                               InspectionResult = AsnSnInspectionResult.Pass,
                               SourceType = SourceType.REAsnSnParam,
                           };
                           asnSns.Add(asnSn);
                       });
                    // Serial quantities are keyed by serial number, so a serial repeated for the
                    // same source line makes ToDictionary throw.
                    var snAndNum = bill.AsnSnParamList
                            .Where(s => s.SourceDetailId == p.SourceId)
                            .ToDictionary(s => s.Sn, s => s.Qty);
                    //创建标签
                    CreateLabelData(asn, asnDtl, lot, snAndNum, itemPackDetail);

                    //创建和提交事物数据
                    var transactionData = transReceiptCtl.CreateTransactionData(asn, asnDtl, null, null);
                    // The type is overridden to ReceiptIn, as in CreateAsnBill.
                    transactionData.TransactionType = TransactionType.ReceiptIn;

                    var stockTrans = new StockTrans
                    {
                        ToLocationId = asnDtl.ReceiveStorageLocationId,
                        ToLpn = asnDtl.Lpn,
                        Qty = asnDtl.ExpectQty,
                        ToOnhandState = OnhandState.Qualified,
                    };
                    var collectData = new InvCollectData
                    {
                        item = asnDtl.Item,
                        lot = lotDicts[asnDtl.Lot],
                        stockTrans = stockTrans,
                        baseTransactionData = transactionData,
                        isReceive = true,
                        ItemExtProp = asnDtl.ItemExtProp,
                        ItemExtPropName = asnDtl.ItemExtPropName,
                    };
                    collectDatas.Add(collectData);
                });
                // The index moves to the next pre-fetched number whether or not the save below
                // succeeds.
                index += 1;
                try
                {
                    RepositoryFactory.Save(asn);
                    RepositoryFactory.Save(asnSns);
                    if (collectDatas.Count > 0)
                        transReceiptCtl.InvTransaction(collectDatas);
                    // The list is cleared after each bill so the next bill does not post the same
                    // stock again.
                    collectDatas.Clear();
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as a validation error carrying only the message
                    // text; the original exception type and stack are not kept.
                    throw new ValidationException("ASN送货单创建失败，".L10N() + ex.Message);
                }
            }
        }

        /// <summary>
        /// Marks the line as received, fully qualified and fully shelved into the given location,
        /// so there is no inspection step and nothing is left to shelve.
        /// </summary>
        private void SetAsnDetailData(Asn asn, AsnDetail asnDtl, CreateAsnDataParam bill, AsnDtlDataParam p, ItemPackageRuleDetail itemPackDetail, Dictionary<String, Lot> lotDicts)
        {
            asnDtl.OrderNo = bill.No;
            asnDtl.ReceiveStorageLocationId = p.LocationId;
            asnDtl.ItemId = p.ItemId;
            asnDtl.ItemPackageRuleId = itemPackDetail.ItemPackageRuleId;
            asnDtl.ItemPackQty = itemPackDetail.Qty;
            asnDtl.ItemPackageRuleDetailId = itemPackDetail.Id;
            asnDtl.ExpectQty = p.Qty;
            asnDtl.ActualQty = p.Qty;
            asnDtl.AsnState = AsnState.Grounding;
            asnDtl.Lpn = p.Lpn;
            asnDtl.ItemExtProp = p.ItemExtProp;
            asnDtl.ItemExtPropName = p.ItemExtPropName;
            asnDtl.AsnId = asn.Id;
            asnDtl.Asn = asn;

            //送货单相关信息
            asnDtl.QuaInspectionState = QuaInspectionState.NotRequired;
            asnDtl.InspectionResult = InspectionResult.Qualify;
            asnDtl.QualifiedQty = p.Qty;
            asnDtl.UnQualifiedQty = 0;
            asnDtl.GroundingQty = p.Qty;
            asnDtl.UnGroundingQty = 0;
            asnDtl.CollectById = AppRuntime.IdentityId;
            asnDtl.GroudingStorageLocationId = p.LocationId;

            //Lot信息
            asnDtl.Lot = BaseAsnDetail.LotProperty.Name;
            Lot lot;
            // Lot attributes are copied only for a found lot that is not the default one;
            // otherwise they stay unset.
            if (lotDicts.TryGetValue(p.SourceLotCode, out lot) && lot.Code != "LotDefault")
            {
                asnDtl.LotAtt01 = lot.LotAtt01;
                asnDtl.LotAtt02 = lot.LotAtt02;
                // The collect date comes from lot attribute 03, not from the current time.
                asnDtl.CollectDate = lot.LotAtt03;
                asnDtl.LotAtt04 = lot.LotAtt04;
                asnDtl.LotAtt05 = lot.LotAtt05;
                asnDtl.LotAtt06 = lot.LotAtt06;
                asnDtl.LotAtt06 = lot.LotAtt06;
                asnDtl.LotAtt07 = lot.LotAtt07;
                asnDtl.LotAtt08 = lot.LotAtt08;
                asnDtl.LotAtt09 = lot.LotAtt09;
                asnDtl.LotAtt10 = lot.LotAtt10;
                asnDtl.LotAtt11 = lot.LotAtt11;
                asnDtl.LotAtt12 = lot.LotAtt12;
            }
        }
    }
}
