/*
 * Creates inbound receipt bills (Asn headers, AsnDetail lines and AsnSn serial rows) that are
 * already fully received, and posts matching receive inventory transactions. It also reports the
 * states of existing bills. CreateAsnBill makes one single-line bill per input row inside one WMS
 * transaction scope and posts all rows in one InvTransaction call at the end.
 * CreateGroundingAsnBill makes one multi-line bill per parameter object, adds label data, and
 * posts each bill's rows as soon as that bill is saved. GetAsnState only reads data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.WMS.Inspections;
using CYVIVO.EventMessages.WMS.Receipt;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// Each input row becomes its own Asn with exactly one detail and one SN row. An empty list
        /// creates nothing, skips InvTransaction and still completes the scope.
        /// </summary>
        public virtual void CreateAsnBill(List<AsnCreateData> createData)
        {
            var packageCtl = AppRuntime.Service.Resolve<PackageController>();
            var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();

            // Lots, package rules and master units are loaded once for all rows, and the loop only
            // does dictionary lookups. A row whose item or lot code is missing from these maps
            // throws KeyNotFoundException inside the scope.
            var itemIds = createData.Select(p => p.ItemId).Distinct().ToList();
            var lotCodes = createData.Select(p => p.lotCode).Distinct().ToList();
            Dictionary<string, Lot> lotDic =
                AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes).ToDictionary(p => p.Code);
            // ToDictionary throws ArgumentException if the rule query returns two rules for the
            // same ItemId. The same applies to duplicate lot codes above.
            Dictionary<double, ItemPackageRule> packDic =
                packageCtl.GetDefaultItemPackageRuleByItemId(itemIds).ToDictionary(p => p.ItemId);
            var packDetaiDic = packageCtl.GetItemsMasterUnit(itemIds);

            List<InvCollectData> collectDatas = new List<InvCollectData>();
            // Complete is the last step, so an exception anywhere in the loop or in InvTransaction
            // leaves the scope without being completed.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                createData.ForEach(p =>
                {
                    Asn asn = new Asn();
                    CreateAsnData(asn, p);

                    // The detail is written as already received, inspected and put away. For
                    // example, RetrunQty 5 gives ExpectQty, ActualQty, GroundingQty and
                    // QualifiedQty of 5, with zero unqualified and zero un-grounded.
                    AsnDetail asnDetail = new AsnDetail();
                    asnDetail.GenerateId();
                    asnDetail.ActualQty = p.RetrunQty;
                    asnDetail.Amount = 0;
                    asnDetail.AsnId = asn.Id;
                    asnDetail.AsnState = AsnState.Grounding;
                    asnDetail.CollectById = AppRuntime.IdentityId;
                    asnDetail.CollectDate = DateTime.Now;
                    asnDetail.ExpectQty = p.RetrunQty;
                    asnDetail.GroudingStorageLocationId = p.LocationId;
                    asnDetail.GroundingQty = p.RetrunQty;
                    asnDetail.InspectionResult = InspectionResult.Qualified;
                    asnDetail.IsEncodingDisk = false;
                    asnDetail.IsFrozen = false;
                    asnDetail.ItemId = p.ItemId;
                    asnDetail.ItemPackageRuleDetailId = packDetaiDic[p.ItemId].Id;
                    asnDetail.ItemPackQty = packDetaiDic[p.ItemId].Qty;
                    asnDetail.ItemPackageRuleId = packDic[p.ItemId].Id;
                    // Each Asn here has a single detail, so its line number is always "1".
                    asnDetail.LineNo = "1";
                    asnDetail.Lot = p.lotCode;
                    asnDetail.LotAtt01 = lotDic[p.lotCode].LotAtt01;
                    asnDetail.LotAtt02 = lotDic[p.lotCode].LotAtt02;
                    asnDetail.LotAtt04 = lotDic[p.lotCode].LotAtt04;
                    asnDetail.LotAtt05 = lotDic[p.lotCode].LotAtt05;
                    asnDetail.LotAtt06 = lotDic[p.lotCode].LotAtt06;
                    asnDetail.LotAtt06 = lotDic[p.lotCode].LotAtt06;
                    asnDetail.LotAtt07 = lotDic[p.lotCode].LotAtt07;
                    asnDetail.LotAtt08 = lotDic[p.lotCode].LotAtt08;
                    asnDetail.LotAtt09 = lotDic[p.lotCode].LotAtt09;
                    asnDetail.LotAtt10 = lotDic[p.lotCode].LotAtt10;
                    asnDetail.LotAtt11 = lotDic[p.lotCode].LotAtt11;
                    asnDetail.LotAtt12 = lotDic[p.lotCode].LotAtt12;
                    asnDetail.Lpn = "*";
                    asnDetail.ItemExtProp = p.ItemExtProp;
                    asnDetail.ItemExtPropName = p.ItemExtPropName;
                    asnDetail.OrderNo = p.WorkCode;
                    asnDetail.QuaInspectionState = QuaInspectionState.NoInspect;
                    asnDetail.QualifiedQty = p.RetrunQty;
                    asnDetail.ReceiveStorageLocationId = p.LocationId;
                    asnDetail.UnGroundingQty = 0;
                    asnDetail.UnQualifiedQty = 0;
                    asnDetail.Volume = 0;
                    asnDetail.Weight = 0;

                    var asnSn = new AsnSn()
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
                    // The header, detail and SN are saved in this order for every row before its
                    // transaction data is built.
                    RepositoryFactory.Save(asn);
                    RepositoryFactory.Save(asnDetail);
                    RepositoryFactory.Save(asnSn);
                    //返还入库事务单
                    InvTransactionData transactionData = transReceiptCtl.CreateTransactionData(asn, asnDetail, null, null);
                    transactionData.TransactionType = TransactionType.Receive;

                    // ActualQty is nullable; it was set from RetrunQty above, so Value is present.
                    var stockTrans = new StockTrans
                    {
                        ToLocationId = asnDetail.ReceiveStorageLocationId,
                        ToLpn = asnDetail.Lpn,
                        Qty = asnDetail.ActualQty.Value,
                        ToOnhandState = OnhandState.Normal
                    };
                    InvCollectData collectData = new InvCollectData()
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
                // All rows are posted together, once, after every bill in the list has been saved.
                if (collectDatas.Count > 0)
                    transReceiptCtl.InvTransaction(collectDatas);
                tran.Complete();
            }
        }

        #region 私有方法

        #endregion

        /// <summary>
        /// Unlike CreateAsnBill, this method opens no transaction scope of its own. Each bill is
        /// saved and posted as the loop reaches it.
        /// </summary>
        public virtual void CreateGroundingAsnBill(List<CreateAsnDataParam> asnDataParams) {
            var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();
            // Bill numbers are reserved in one call, one per parameter. The counter i picks the
            // next one for each bill in input order.
            List<string> asnNo = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asnDataParams.Count);
            // FirstOrDefault gives null when no transaction is configured for ReturnedSimpleSheet,
            // and that value is assigned to every Asn as it is.
            var trans = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.ReturnedSimpleSheet).FirstOrDefault();
            int i = 0;
            // Lots are preloaded by their source lot codes. Lots created later in the loop are
            // added to the same dictionary, so following details reuse them.
            var sourceLotCodes = asnDataParams.SelectMany(p => p.AsnDtlParamList).Select(p => p.SourceLotCode).Distinct().ToList();
            Dictionary<string, Lot> lotDicts = AppRuntime.Service.Resolve<LotController>().GetLot(sourceLotCodes).ToDictionary(p => p.Code);
            var itemIds=asnDataParams.SelectMany(p=>p.AsnDtlParamList).Select(p=>p.ItemId).Distinct().ToList();
            var packDetailDic = AppRuntime.Service.Resolve<PackageController>().GetItemsMasterUnit(itemIds);
            List<InvCollectData> collectDatas = new List<InvCollectData>();
            // Each bill runs through four steps in order: save the header, build each detail with
            // its SNs, labels and collect data, then save and post.
            foreach (var bill in asnDataParams){

                //（1）创建来源单
                Asn asn = new Asn();
                asn.No = asnNo[i];
                asn.GenerateId();
                asn.EnterpriseId = bill.EnterpriseId;
                asn.OrderType = OrderType.ReturnedSimpleSheet;
                asn.Transaction = trans;
                asn.WarehouseId = bill.WarehouseId;
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
                asn.DeliveryDate = DateTime.Now;
                asn.AsnState = AsnState.Grounding;
                asn.AsnSource = AsnSource.Internal;
                asn.ProjectNo = "*";
                asn.TaskNo = "*";
                RepositoryFactory.Save(asn); 
                //（2）创建来源单明细
                EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
                // Line numbers restart for each bill and count up from 1. For example, three
                // detail parameters give lines "1", "2" and "3".
                int lineNo = 0;
                bill.AsnDtlParamList.ForEach(p => {
                    // A missing key and a null value are both rejected with the same
                    // ValidationException before any detail is built.
                    if (!packDetailDic.ContainsKey(p.ItemId))
                        throw new ValidationException("未维护包装规则明细".L10N());
                    var itemPackDetail =packDetailDic[p.ItemId];
                    if (itemPackDetail == null)
                        throw new ValidationException("未维护包装规则明细".L10N());
                    AsnDetail asnDtl = new AsnDetail();
                    lineNo++;
                    asnDtl.LineNo = lineNo.ToString();
                    SetAsnDetailData(asn, asnDtl, bill, p, itemPackDetail, lotDicts);
                                       
                    RepositoryFactory.Save(asnDtl);
                    asn.AsnDetailList.Add(asnDtl);

                    //（3）如果付账单SN序号不为空，创建来源单SN序列号数据
                    Lot newLot = null;
                    // The lookup uses the detail's Lot as set by SetAsnDetailData. A lot that is
                    // neither loaded nor "LotDefault" is inserted and cached, and newLot stays
                    // null for existing lots.
                    lotDicts.TryGetValue(asnDtl.Lot, out Lot itemLot);
                    if (itemLot == null && asnDtl.Lot != "LotDefault")
                    {
                        newLot = AppRuntime.Service.Resolve<AsnService>().InsertLot(asnDtl, false);
                        lotDicts.Add(asnDtl.Lot, newLot);
                    }
                    // SN parameters belong to this detail when their SourceDetailId equals the
                    // detail parameter's SourceId. They are only collected here and saved after
                    // all details of the bill.
                    bill.AsnSnParamList.Where(s => s.SourceDetailId == p.SourceId).ForEach(s =>
                    {
                        AsnSn asnSn = new AsnSn();
                        asnSn.AsnDetailId = asnDtl.Id;
                        asnSn.AsnId = asn.Id;
                        asnSn.ItemId = asnDtl.ItemId;
                        asnSn.LineNo = asnDtl.LineNo;
                        asnSn.Qty = s.Qty;
                        asnSn.SN = s.Sn;
                        asnSn.InspectionResult = AsnSnInspectionResult.Pass;
                        asnSn.SourceType = SourceType.ReceiveTask;
                        asnSns.Add(asnSn);
                    });

                    //（4） 创建打印条码数据
                    var dic = bill.AsnSnParamList.Where(s => s.SourceDetailId == p.SourceId).ToDictionary(s => s.Sn, s => s.Qty);

                    CreateLabelData(asn, asnDtl, newLot, dic, itemPackDetail);
                    //创建返还单事务处理数据InvCollectData
                    InvTransactionData transactionData = transReceiptCtl.CreateTransactionData(asn, asnDtl, null, null);
                    transactionData.TransactionType = TransactionType.Receive;

                    // This path posts ExpectQty, while CreateAsnBill posts ActualQty.
                    var stockTrans = new StockTrans
                    {
                        ToLocationId = asnDtl.ReceiveStorageLocationId,
                        ToLpn = asnDtl.Lpn,
                        Qty = asnDtl.ExpectQty,
                        ToOnhandState = OnhandState.Normal
                    };
                    // The lot must be present in lotDicts at this point, either preloaded or
                    // inserted above. Otherwise the indexer throws.
                    InvCollectData collectData = new InvCollectData()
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

                // i advances only after all of this bill's details are built, so it stays aligned
                // with asnNo.
                i++;
                try
                {
                    // The header is saved a second time here, now with AsnDetailList filled in.
                    RepositoryFactory.Save(asn);
                    //保存SN数据
                    RepositoryFactory.Save(asnSns);
                    if (collectDatas.Count > 0)
                    {
                        transReceiptCtl.InvTransaction(collectDatas);
                        // The list is cleared after posting, so each bill posts only its own rows.
                        collectDatas.Clear();
                    }
                }
                catch (Exception ex)
                {
                    // Only failures from the save and posting steps are wrapped. Validation errors
                    // raised while building details propagate unchanged.
                    throw new ValidationException("ASN送货单创建失败，".L10N() + ex.Message);
                }
            }                  
        }

        /// <summary>
        /// 查询ASN状态
        /// </summary>
        /// <param name="asnNos"></param>
        /// <returns></returns>
        [ApiService("获取ASN状态")]
        [return: ApiReturn("获取ASN状态")]
        public virtual Dictionary<string, AsnState> GetAsnState(List<string> asnNos)
        {
            // SplitContains runs the Contains query with the requested numbers supplied as nos and
            // gathers the matching Asn rows.
            var asn = asnNos.SplitContains(nos => {
                return this.Query<Asn>().Where(p => nos.Contains(p.No)).ToList();
            });
            // Numbers with no matching Asn are absent from the result, and two bills sharing a No
            // make ToDictionary throw ArgumentException.
            return asn.ToDictionary(p => p.No, p => p.AsnState);
        }
    }
}
