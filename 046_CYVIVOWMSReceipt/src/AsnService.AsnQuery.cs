/*
 * Serves queries and checks for advance shipping notices (Asn): most methods forward straight to
 * the data-access objects that the constructor stores in fields, and the rest add their own rules
 * on top. Document numbers come from a numbering rule chosen through the transaction function for
 * an order type. Put-away location lookup picks between a detail line's receive location and its
 * put-away location. The outsourced-return and outsourced-move checks compare delivery lines
 * against their source bills and throw validation errors when quantities do not fit. A packing
 * label can be generated for one outsourced delivery line, and a list of packing labels can be
 * submitted through by-order collection against the supplier's storage location.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Labels;
using System;
using CYVIVO.Rbac.Users;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Core.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.DataSync;
using CYVIVO.WMS.Reports;
using CYVIVO.Inventory;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.Core.Common;
using CYVIVO.Core;
using CYVIVO.Items;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : CYVIVO.Core.Common.Service.DomainService
    {
        #region 构造函数

        /// <summary>
        /// Each data-access object is kept in a field, and the query methods below delegate to
        /// those fields.
        /// </summary>
        public AsnService(AsnDao asnDao
            , AsnDetailDao dtlDao
            , AsnSnDao asnSnDao
            , AsnDiskDao asnDiskDao
            ,AsnDeliveryDetailDao asnDeliveryDetailDao
            ,AsnScheduleDao asnScheduleDao)
        {
            _asnDao = asnDao;
            _asnDetailDao = dtlDao;
            _asnSnDao = asnSnDao;
            _asnDiskDao = asnDiskDao;
            _asnDeliveryDetailDao = asnDeliveryDetailDao;
            _asnScheduleDao = asnScheduleDao;
        }

        #endregion
        #region GetAsn

        /// <summary> 通过主键查询送货单入库通知。</summary>
        /// <param name="id">主键</param>
        /// <param name="elo">热切加载指定项</param>
        /// <returns>送货单入库通知</returns>
        public virtual Asn GetAsn(double id, EagerLoadOptions elo = null)
        {
            return _asnDao.GetAsn(id, elo);
        }

        /// <summary> 通过单据号查询送货单入库通知。</summary>
        /// <param name="no">单据号</param>
        /// <param name="elo">热切加载指定项</param>
        /// <returns>送货单入库通知</returns>
        public virtual Asn GetAsn(string no, EagerLoadOptions elo = null)
        {
            return _asnDao.GetAsn(no,elo);
        }

        /// <summary> 通过项目号（合同号）查询送货单入库通知。</summary>
        public virtual Asn GetAsnByProject(string projectNo, EagerLoadOptions elo = null)
        {
            return _asnDao.GetAsnByProject(projectNo, elo);
        }

        /// <summary> 通过单据号查询送货单入库通知。</summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="asnNo">到货单号</param>
        /// <param name="elo">热切加载指定项</param>
        /// <returns>送货单入库通知</returns>
        public virtual Asn GetAsnData(double warehouseId, string asnNo, EagerLoadOptions elo)
        {
            return _asnDao.GetAsnData(warehouseId,asnNo, elo);
        }

        /// <summary> 通过单据号查询送货单入库通知。</summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="no">到货单号</param>
        /// <param name="elo">热切加载指定项</param>
        /// <returns>送货单入库通知</returns>
        public virtual Asn GetWhAsn(double warehouseId, string no, EagerLoadOptions elo)
        {
            return _asnDao.GetWhAsn(warehouseId, no, elo);
        }

        /// <summary> 通过单据号查询送货单入库通知，不加载关联项。</summary>
        public virtual Asn GetWhAsn(double warehouseId, string no)
        {
            return _asnDao.GetWhAsn(warehouseId, no, null);
        }

        public virtual Asn GetReturnMaterialAsnData(double warehouseId, string asnNo, EagerLoadOptions elo)
        {
            return _asnDao.GetReturnMaterialAsnData(warehouseId, asnNo, elo);
        }

        public virtual EntityList<Asn> GetAsns(AsnCriteria criteria)
        {
            return _asnDao.GetAsns(criteria);
        }

        public virtual EntityList<Asn> GetAsnList(List<double> asnIdList,EagerLoadOptions elo = null)
        {
            return _asnDao.GetAsnList(asnIdList,elo);
        }

        /// <summary>
        /// 根据送货单行id查询送货单信息
        /// </summary>
        /// <param name="asnDetailIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<Asn> GetAsnListByDetailId(List<double> asnDetailIdList, EagerLoadOptions elo = null)
        {
            return _asnDao.GetAsnListByDetailId(asnDetailIdList, elo);
        }

        /// <summary>
        /// 查询送货单信息列表
        /// </summary>
        /// <param name="pagingInfo">分页</param>
        /// <param name="keyword">送货单号</param>
        /// <returns>送货单入库通知列表</returns>
        public virtual EntityList<Asn> GetAsnListData(PagingInfo pagingInfo, string keyword)
        {
            return _asnDao.GetAsnListData(pagingInfo, keyword);
        }

        public virtual EntityList<Asn> GetAsnDatas(List<string> noList)
        {
            return _asnDao.GetAsnDatas(noList);
        }

        /// <summary>根据mes单号查询对应的Asn信息</summary>
        /// <param name="reqNoList">MES单号列表</param>
        /// <returns>Asn列表</returns>
        public virtual EntityList<Asn> GetAsnByMesRequireNoList(List<string> reqNoList)
        {
            return _asnDao.GetAsnByMesRequireNoList(reqNoList);
        }

        /// <summary>
        /// 获取采购订单行可以合并的送货通知单
        /// </summary>
        /// <param name="poCreateAsnData">采购订单行信息</param>
        /// <returns></returns>
        public virtual EntityList<Asn> GetSameAsn(CreateAsnViewModel poCreateAsnData, string keyWord = "", PagingInfo pagingInfo = null)
        {
            return _asnDao.GetSameAsn(poCreateAsnData, keyWord, pagingInfo);
        }

        /// <summary>
        /// 查询该仓库下的送货通知单
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">送货通知单No</param>
        /// <param name="queryDate">送货时间</param>
        /// <param name="pagInfo">分页信息</param>
        /// <param name="isFromFinish">是否是从状态"入库中"进入采集界面查询送货通知单</param>
        /// <returns>盲采送货通知列表信息</returns>
        public virtual EntityList<Asn> GetBlindCollectAsn(double warehouseId, string keyword, string queryDate, PagingInfo pagInfo, bool isFromFinish = false)
        {
            return _asnDao.GetBlindCollectAsn(warehouseId, keyword, queryDate, pagInfo,isFromFinish);
        }

        #endregion

        #region
        /// <summary>
        /// 获取送货通知单的单据编号
        /// </summary>
        /// <param name="orderType">单据类型</param>
        /// <returns></returns>
        public virtual string GetAsnNo(OrderType? orderType = null)
        {
            // With no order type the default numbering is used: one number is requested with a
            // null rule id, and FirstOrDefault yields null if the data-access object returns an
            // empty list.
            if (!orderType.HasValue)
            {
                return _asnDao.GetAsnNo(1, null).FirstOrDefault();
            }
            // The transaction function configured for the order type holds the numbering rule id
            // used below.
            var function = Service.Resolve<TransactionController>().GetFunctionByType(orderType.Value);
            // A missing function, a null rule id or a rule id of 0 or less all fall back to the
            // same call as the no-order-type case; for example NumberRuleId = 0 ends in
            // GetAsnNo(1, null).
            if (function != null && function.NumberRuleId.HasValue && function.NumberRuleId > 0)
            {
                return _asnDao.GetAsnNo(1, function.NumberRuleId).FirstOrDefault();
            }
            else
            {
                return _asnDao.GetAsnNo(1, null).FirstOrDefault();
            }
        }

        /// <summary>创建送货单Map</summary>
        /// <param name="ruleId">编码规则Id</param>
        /// <param name="qty">数量</param>
        /// <returns>送货单Map</returns>
        public virtual List<string> GetAsnNo(int qty, double? ruleId = null)
        {
            // Returns qty numbers in one call; a null ruleId is what the overload above passes
            // when no rule is configured.
            return _asnDao.GetAsnNo(qty,ruleId);
        }
       #endregion
       

        public virtual double GetGroudingStorageLocation(AsnDetail asnDetail,double? stageId, bool isThrowErr = true)
        {
            // Zero marks "no location found"; both branches below only overwrite it with a real
            // id.
            double result = 0;
            // The && short-circuits, so ReceiveStorageLocation is only read when a stage id is
            // given; with a stage and a non-temporary receive location, goods are put away where
            // they were received.
            if (stageId.HasValue && !asnDetail.ReceiveStorageLocation.IsTemporary)
            {
                result = asnDetail.ReceiveStorageLocationId;
            }
            else
            {
                // Otherwise only a positive put-away location id on the line is accepted; null or
                // 0 leaves the result at 0.
                if (asnDetail.GroudingStorageLocationId.HasValue && asnDetail.GroudingStorageLocationId.Value > 0)
                {
                    result = asnDetail.GroudingStorageLocationId.Value;
                }
            }
            // Example: stageId 5, temporary receive location, GroudingStorageLocationId null gives
            // 0, which throws with the line number; with isThrowErr false the caller gets 0 and
            // must check it.
            if(result==0 && isThrowErr)
                throw new ValidationException("送货单行[{0}]上架库位不能为空".L10nFormat(asnDetail.LineNo));
            return result;
        }

        /// <summary>
        /// 根据工单Id列表获取送货通知单
        /// </summary>
        /// <param name="WorkIdList"></param>
        /// <param name="orderType"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<Asn> GetAsnByWorkIdList(List<double?> WorkIdList, OrderType orderType, EagerLoadOptions elo = null)
        {
            return _asnDao.GetAsnByWorkIdList(WorkIdList, orderType, elo);
        }

        /// <summary> 获取送货单指定交货单交货单行</summary>
        /// <param name="id">交付单行Id</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual AsnDeliveryDetail GetAsnDeliveryDetail(double id,EagerLoadOptions elo = null)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetail(id,elo);
        }

        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetails(List<double> idList, EagerLoadOptions elo = null)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetails(idList, elo);
        }
        /// <summary>
        /// 获取交货单对应的交货单明细
        /// </summary>
        /// <param name="asnId">送货单Id</param>
        /// <param name="itemId"></param>
        /// <param name="itemExtPropName">组装批号</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetails(double asnId,double? itemId =null, string itemExtPropName = "", EagerLoadOptions elo = null)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetails(asnId,itemId,itemExtPropName,elo);
        }

        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetails(string deliveryIds)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetails(deliveryIds);
        }

        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailsByExpectQty(double asnId, EagerLoadOptions elo = null)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetailsByExpectQty(asnId,elo);
        }

        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailsNoBill(double asnId, double? itemId = null, EagerLoadOptions elo = null)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetailsNoBill(asnId, itemId, elo);
        }        

        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailList(double warehouseId, string asnNo)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetailList(warehouseId,asnNo);
        }

        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailListByAsnDtlId(double asnDtlId,string itemExtPropName)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryDetailListByAsnDtlId(asnDtlId,itemExtPropName);
        }
        public virtual List<double> GetAsnDeliveryItemIds(string deliveryIds)
        {
            return _asnDeliveryDetailDao.GetAsnDeliveryItemIds(deliveryIds);
        }

        //委外用料退料校验
        public virtual void ValidateOutSourceReturn(EntityList<AsnDeliveryDetail> deliverys, EntityList<OutSourceReturnBill> outSourceReturnBills)
        {
            // Bills are indexed by Id; ToDictionary throws on duplicate Ids. The grouping below
            // reads OutSourceReturnBillId.Value, so every delivery must carry a return bill id or
            // the Nullable access throws.
            var outSourceReturnBillDict = outSourceReturnBills.ToDictionary(p => p.Id);

            //1.不允许单据溢退
            var outReturnQtyDict = deliverys.GroupBy(p => p.OutSourceReturnBillId.Value)
                .ToDictionary(p => p.Key, s => s.Sum(q => q.ExpectQty));

            // Each return bill's RemainQty must cover the expected quantity summed over its
            // deliveries. Example: deliveries of 30 and 50 on bill 7 sum to 80; bill 7 with
            // RemainQty 70 throws, and a bill id absent from the list throws the not-in-system
            // error.
            foreach (var kvp in outReturnQtyDict)
            {
                OutSourceReturnBill outSourceReturnBill;
                if (!outSourceReturnBillDict.TryGetValue(kvp.Key, out outSourceReturnBill))
                {
                    throw new ValidationException("委外领退数据不在系统中，请检查！".L10N());
                }
                if (outSourceReturnBill.RemainQty < kvp.Value)
                {
                    throw new ValidationException("委外用料清单剩余数量不足！".L10N());
                }
            }

            //2.不允许超目标订单超发
            var returnDict = outSourceReturnBills.GroupBy(p => p.OutSourceItemBillDtlId)
                .ToDictionary(p => p.Key, s => s.ToList());
            // The second check groups both lists by outsourced item bill detail id; a delivery
            // group whose detail id has no matching return bill throws.
            var deliveryDict = deliverys.GroupBy(p => p.OutSourceItemBillDtlId)
                .ToDictionary(p => p.Key, s => s.ToList());

            foreach (var kvp in deliveryDict)
            {
                List<OutSourceReturnBill> outReturns;
                if (!returnDict.TryGetValue(kvp.Key, out outReturns))
                {
                    throw new ValidationException("委外领退数据表不存在!");
                }
                var first = outReturns.First();
                // The supplied quantity is taken from the first return bill of the group only:
                // (Quantity − UnDeliveredQty) × SingleQty. Example: 100, 40 and 2 give 120.
                var outSourceSupplyQty = (first.Quantity - first.UnDeliveredQty) * first.SingleQty;

                // Total RemainQty of the group's bills minus the total expected return must not
                // drop below the supplied quantity. Continuing the example: remaining 200 minus
                // expected 90 gives 110, which is below 120 and throws.
                var single = outReturns.Sum(s => s.RemainQty) - kvp.Value.Sum(s => s.ExpectQty);

                if (single < outSourceSupplyQty)
                {
                    throw new ValidationException("退料数量超过订单的总可退数量!");
                }
            }
        }

        public virtual EntityList<PackingLabelEx> OutSourceDeliveryCreateLabel(Asn asn, AsnDeliveryDetail delivery, EntityList<ItemPackageRule> rules, EntityList<ItemStockData> itemStockDatas)
        {
            // The first package rule and the first stock data record for the delivery's item are
            // used; either one missing stops label creation with the item code in the message.
            var rule = rules.FirstOrDefault(p => p.ItemId == delivery.ItemId);
            if (rule == null)
                throw new ValidationException("物料【{0}】不存在默认的包装规则！".L10nFormat(delivery.ItemCode));

            var itemStockData = itemStockDatas.FirstOrDefault(p => p.ItemId == delivery.ItemId);
            if (itemStockData == null)
                throw new ValidationException("物料【{0}】的库存资料不存在！".L10nFormat(delivery.ItemCode));

            // Item quantity, package quantity and batch quantity all equal the delivery's expected
            // quantity and GenerationQty is 1, so the whole delivery line is covered by a single
            // label request. LotAtt01 is the current time, and LotAtt02 is the end date that
            // ItemExtController computes from the stock data, starting now.
            var argument = new IsNotAsnGeneration
            {
                ItemId = delivery.ItemId,
                AsnNo = asn.No,
                ItemQty = delivery.ExpectQty,
                IsManual = false,
                PackageRuleId = rule.Id,
                ItemPackageRuleDetailId = delivery.ItemPackageRuleDetailId,
                PackageQty = delivery.ExpectQty,
                GenerationQty = 1,
                ItemExtPropName = delivery.ItemExtPropName,
                ItemExtProp = delivery.ItemExtProp,
                SupplierId = asn.SupplierId,
                CustomerId = asn.CustomerId,
                ShelfLife = itemStockData.ShelfLife,
                ShelfLifeUnit = itemStockData.ShelfLifeUnit,
                LotAtt01 = DateTime.Now,
                LotAtt02 = Service.Resolve<ItemExtController>().ComputeEndDate(itemStockData, DateTime.Now),
                LotAtt04 = delivery.Remark,
                LotAtt08 = delivery.LotAtt08,
                LineNo = delivery.LineNo,
                BatchQty = delivery.ExpectQty,
                FKH = delivery.FKH
            };
            // Label creation is delegated to LabelController together with the delivery's package
            // rule detail.
            return Service.Resolve<LabelController>().NewIsNotAsnGenerationLabel(argument, delivery.ItemPackageRuleDetail);
        }

        public virtual void OutSourceSubCollectAsn(Asn asn, EntityList<PackingLabelEx> labels)
        {
            // SupplierId.Value requires the Asn to have a supplier. The supplier's ERP warehouse
            // and its storage location must both exist, or the one-click return is refused.
            var erpWarehouse = Service.Resolve<SupplierController>().GetSupplierErpWarehouseBySupplierId(asn.SupplierId.Value);
            if (erpWarehouse == null || erpWarehouse.StorageLocation == null)
            {
                throw new ValidationException("供应商【{0}】未维护库位，不允许一键退料！".L10nFormat(asn.Supplier.Code));
            }
            // One database update stamps this ERP warehouse id on every delivery detail row of the
            // Asn, issued before the collection call below.
            DB.Update<AsnDeliveryDetail>().Set(p => p.ToErpWarehouseId, erpWarehouse.ErpWarehouseId).Where(p => p.AsnId == asn.Id).Execute();
            // The collect document targets this Asn in its warehouse, with the supplier's storage
            // location code as the location.
            var snDoc = new SubmitBillCollectData
            {
                WarehouseId = asn.WarehouseId,
                AsnNo = asn.No,
                LocCode = erpWarehouse.StorageLocation.Code,
                Lpn = "*"
            };
            var snDatas = new List<SubmitBillCollectSnData>();
            // Each label becomes one scanned entry holding a single serial record: the label
            // number and the label's full quantity.
            foreach (var label in labels)
            {
                var snData = new SubmitBillCollectSnData
                {
                    ScanSn = label.No
                };
                var snList = new List<SnDataBase> {
                    new SnDataBase {
                        Qty = label.Qty,
                        Sn = label.No,
                    }
                };
                snData.SnList = snList;
                snDatas.Add(snData);
            }
            snDoc.SubmitBillCollectSnDatas = snDatas;
            // The assembled document is handed to ByOrderCollectService, which performs the
            // by-order collection for this Asn.
            Service.Resolve<ByOrderCollectService>().ByOrderCollectAsn(snDoc);
        }

        //委外调拨单校验
        public virtual void ValidateOutSourceMove(EntityList<AsnDeliveryDetail> deliverys, EntityList<OutSourceItemBillDtl> osiBillDtls)
        {
            var osibillDtlDict = osiBillDtls.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.FirstOrDefault());
            // Expected quantities are summed per item across all deliveries, so each item is
            // checked and adjusted once.
            var deliveryDict = deliverys.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(q => q.ExpectQty));

            foreach (var kvp in deliveryDict)
            {
                // The first outsourced bill detail with the same item is the one checked; no match
                // throws with the item code loaded by id.
                var outSourceItemBillDtlId = osiBillDtls.FirstOrDefault(p => p.ItemId == kvp.Key);
                if (outSourceItemBillDtlId == null)
                    throw new ValidationException("目标委外订单不存在物料【{0}】，请检查！".L10nFormat(RF.GetById<Item>(kvp.Key, null).Code));

                // BuildQty must cover the item's summed delivery quantity. Example: BuildQty 50
                // against a sum of 60 throws.
                if (outSourceItemBillDtlId.BuildQty < kvp.Value)
                    throw new ValidationException("目标委外订单物料【{0}】可建单数数量不足！".L10nFormat(RF.GetById<Item>(kvp.Key, null).Code));

                // The quantity moves from BuildQty to ShippingQty on the in-memory detail objects;
                // this method does not save them. Example: BuildQty 50 and ShippingQty 10 with a
                // sum of 30 become 20 and 40.
                outSourceItemBillDtlId.BuildQty -= kvp.Value;
                outSourceItemBillDtlId.ShippingQty += kvp.Value;
            }
        }
    }
}
