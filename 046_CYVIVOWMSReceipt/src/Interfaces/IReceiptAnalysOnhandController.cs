/*
 * Serves receipt-side queries and updates for other modules: it turns audited receipt ASN lines
 * into in-transit on-hand rows, sums work-order receipts with their serial numbers, adjusts return
 * quantities on ASN delivery details and purchase-order lines, checks put-away locations, and
 * reads ASN, serial and defect-return data. Most methods build a query with Query<T>() plus Join
 * and Where, load it with ToList, and project the entities into transfer objects. The three
 * HandleAsnReturnQty* methods share one flow: load ASNs by number, keep only return data whose ASN
 * is delivered and of type Receipt or SubmitReceipt, change the loaded delivery details and PO
 * details in memory, then save both lists. The defect-return lookups first find the enabled
 * Transaction by one of the two fixed names and then filter ASN lines by item id and LotAtt04.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Instances;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using State = CYVIVO.Domain.State;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 收货统计与现有量服务
    /// </summary>
    public partial class IReceiptAnalysOnhandController : DomainController, IReceipt
    {
        #region  字段
        /// <summary>
        /// 单据小类：作业不良退料
        /// </summary>
        private const string WORKDEFECTIVERETURNS = "作业不良退料";

        /// <summary>
        /// 单据小类：来料不良退料
        /// </summary>
        private const string ICOMINGDEFECTIVERETURNS = "来料不良退料";
        #endregion

        #region 受理时接收统计与现有量数据
        ///<summary>
        /// 获取 ASN收货统计与现有量数据
        /// <param name="itemIds">料品Id</param>
        /// <param name="warehouseIds">仓库Id</param>
        /// <returns></returns>      
        public virtual List<AnalysOnhandData> GetReceiptAnalysOnhandDatas(List<double> itemIds, List<double> warehouseIds, DateTime? lastDeliveryDate, string storeCode,string projectNo,string taskNo)
        {
            // Builds one AnalysOnhandData per matching ASN line, so that expected but not yet
            // received quantities can be counted next to stock; the list stays empty when nothing
            // matches.
            List<AnalysOnhandData> rst=new List<AnalysOnhandData>();
            // Distinct gives new lists, so duplicate ids are dropped without changing the caller's
            // lists.
            itemIds = itemIds.Distinct().ToList();
            warehouseIds = warehouseIds.Distinct().ToList();

            // Builds an "ItemId in itemIds" condition on AsnDetail; when no expression comes back,
            // the method returns the empty list before any query runs.
            var exp = ExpressionEx.CreateContainsExpression<AsnDetail>(itemIds, "x", PropertyUtility.NameOf<AsnDetail>(p => p.ItemId));
            if (exp == null)
                return rst;

            // Only lines in Audit state whose ASN is of type Receipt and belongs to one of the
            // given warehouses are taken.
            IEntityQueryer<AsnDetail> query = Query<AsnDetail>()
                .Join<Asn>((x, y) => x.AsnId == y.Id && y.OrderType == OrderType.Receipt && warehouseIds.Contains(y.WarehouseId))
                .Where(p => p.AsnState == AsnState.Audit)
                .Where(exp);

            // Where is called for its effect on query and its return value is not kept; the
            // optional filters below follow the same pattern.
            if (!storeCode.IsNullOrEmpty())
            {
                query.Where(p => p.AsnShipperCode == storeCode );
            }

            if (!projectNo.IsNullOrEmpty())
            {
                // A line whose ProjectNo is "*" matches any project, e.g. projectNo "P1" keeps
                // lines with "P1" or "*"; TaskNo below works the same way.
                query.Where(p => p.ProjectNo == projectNo || p.ProjectNo == "*");
            }

            if (!taskNo.IsNullOrEmpty())
            {
                query.Where(p => p.TaskNo == taskNo || p.TaskNo == "*");
            }
            // Compares against the joined Asn's DeliveryDate: only ASNs due on or before
            // lastDeliveryDate are kept.
            if (lastDeliveryDate.HasValue)
            {
                query.Where<Asn>((d, p) => p.DeliveryDate <= lastDeliveryDate);
            }


            // Loads the lines with view properties eagerly, since the mapping below reads
            // ASN-level values such as AsnWarehouseId and AsnShipperCode from each line.
            var asnDtlList = query.ToList(null,new EagerLoadOptions().LoadWithViewProperty());
            asnDtlList.ForEach(p =>
            {
                // AvailableQty comes from ExpectQty, not ActualQty, and every row is tagged
                // QtyFromType.SupplierOutOnhand with the same localized lot description, which
                // marks it as in-transit quantity.
                AnalysOnhandData analysOnhandData = new AnalysOnhandData()
                {
                    AvailableQty = p.ExpectQty,
                    FinishDate = p.DeliveryDate,
                    ItemId = p.ItemId,
                    LotCodeDesc="在途批".L10N(),
                    LotCode = p.Lot,
                    Lpn = p.Lpn,
                    LocationId = p.ReceiveStorageLocationId,
                    AreaId = p.ReceiveAreaId,
                    ProjectNo = p.ProjectNo,
                    TaskNo = p.TaskNo,
                    QtyFrom =  (int)QtyFromType.SupplierOutOnhand,
                    WarehouseId = p.AsnWarehouseId,
                    ItemExtPropName = p.ItemExtPropName,
                    StoreCode= p.AsnShipperCode
                };
                rst.Add(analysOnhandData);
            });
            return rst;
        }
        #endregion

        /// <summary>
        /// 获取Wo信息
        /// </summary>
        /// <param name="wos"></param>
        public virtual List<AsnWoData> GetAsnWoDatas(List<string> wos)
        {
            // Returns one AsnWoData per work order number, holding the total received quantity and
            // every serial number recorded on its lines.
            List<AsnWoData> rst = new List<AsnWoData>();
            // Filters lines by OrderNo in the distinct wos; when no expression comes back, the
            // empty list is returned.
            var exp = ExpressionEx.CreateContainsExpression<AsnDetail>(wos.Distinct().ToList(), "x", PropertyUtility.NameOf<AsnDetail>(p => p.OrderNo));
            if (exp == null)
                return rst;

            // ActualQty > 0 drops lines with nothing received (and lines with no value), so
            // ActualQty.Value in the sum below has a value; only WoReceipt ASNs are joined.
            EntityList<AsnDetail> asnDtls = Query<AsnDetail>()
              .Where(p => p.ActualQty > 0)
              .Join<Asn>((x, y) => x.AsnId == y.Id && y.OrderType == OrderType.WoReceipt)
              .Where(exp).ToList();

            // Can hold one ASN id several times when an ASN has several lines; it is only used for
            // Contains.
            List<double> AsnIds = asnDtls.Select(TempN => TempN.AsnId).ToList();


            // Serials are loaded per ASN but grouped by AsnDetailId, so each line finds only its
            // own serials; serials of lines dropped above are loaded but never read.
            Dictionary<double, List<AsnSn>> AsnSnData = Query<AsnSn>().Where(TempN => AsnIds.Contains(TempN.AsnId)).ToList().GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());

            // Example: two lines for order "A" with ActualQty 3 and 2 give one AsnWoData with Wo
            // "A", ReceiptQty 5 and the serials of both lines.
            asnDtls.GroupBy(p => p.OrderNo).ForEach(p =>
            {
                List<AsnWoSn> asnSns = new List<AsnWoSn>();
                foreach (var asnDtl in p)
                {
                    // A line with no serial rows adds nothing to asnSns.
                    if (AsnSnData.TryGetValue(asnDtl.Id, out var asnSn))
                    {
                        foreach (var item in asnSn)
                        {
                            AsnWoSn sn = new AsnWoSn();
                            sn.SN = item.SN;
                            asnSns.Add(sn);
                        }
                    }
                }

                AsnWoData data = new AsnWoData()
                {
                    Wo = p.Key,
                    ReceiptQty = p.Sum(f => f.ActualQty.Value),
                    asnWoSns = asnSns
                };
                rst.Add(data);
            });
            return rst;
        }

        /// <summary>
        /// 处理Asn回货明细
        /// </summary>
        /// <param name="soReurnDatas"></param>
        /// <param name="type">0 发货回调 1 未发货回调 2 完结回调</param>
        public virtual void HandleAsnReturnQty(List<SoReturnData> soReurnDatas,int type)
        {
            // Any type other than 0, 1 or 2 matches no case, and nothing is changed.
            switch (type)
            {
                //已发货未下架 回滚接口逻辑
                case 0:
                    HandleAsnReturnQtyByDelivery(soReurnDatas);
                    break;
                //未发货 不变
                case 1:
                    HandleAsnReturnQtyByUnDelivery(soReurnDatas);
                    break;
                //完结
                case 2:
                    HandleAsnReturnQtyByClose(soReurnDatas);
                    break;
            }
        }

        /// <summary>
        /// 完结Asn回货明细
        /// </summary>
        /// <param name="soReurnDatas"></param>
        public virtual void HandleAsnReturnQtyByClose(List<SoReturnData> soReurnDatas)
        {
            // Closing reduces each delivery detail's ReturnQty by the required quantity and moves
            // that quantity on the PO line from CreateReturnQty back to UnCreateReturnQty.
            AsnService asnService = AppRuntime.Service.Resolve<AsnService>();
            var asns = asnService.GetAsnDatas(soReurnDatas.Select(f => f.AsnNo).ToList());

            // PO details are loaded for every require, including those whose ASN is filtered out
            // below, and are saved at the end even when no delivery detail changes.
            var requires = soReurnDatas.SelectMany(f => f.Requires).Select(f => f.PoDtlId).Distinct().ToList();
            var poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(requires);
            // Keeps only return data whose ASN is delivered and of type Receipt or SubmitReceipt;
            // the rest leave delivery details untouched.
            var exeSoReurnDatas = soReurnDatas.Where(p => asns.Where(f => f.IsDelivery && (f.OrderType == OrderType.Receipt || f.OrderType == OrderType.SubmitReceipt)).Select(f => f.No).Contains(p.AsnNo)).ToList();
            if (exeSoReurnDatas.Count > 0)
            {
                var exeRequires = exeSoReurnDatas.SelectMany(f => f.Requires);
                // A null DeliveryId compares false with > 0, so requires without a delivery detail
                // are skipped here and in the loop below.
                var DeliveryIds = exeRequires.Where(f => f.DeliveryId > 0).Select(f => f.DeliveryId.Value).ToList();
                if (DeliveryIds.Count > 0)
                {
      
                    var deliverys = asnService.GetAsnDeliveryDetails(DeliveryIds);
                    exeSoReurnDatas.ForEach(p =>
                    {
                        // ReturnQty is floored at zero: ReturnQty 5 with RequireQty 8 gives -3,
                        // stored as 0.
                        p.Requires.Where(a => a.DeliveryId > 0).ForEach(f =>
                        {
                            var del = deliverys.FirstOrDefault(a => a.Id == f.DeliveryId);
                            del.ReturnQty -= f.RequireQty;
                            if (del.ReturnQty < 0)
                                del.ReturnQty = 0;

                            //采购订单收退货数量
                            if (!p.PoDtlId.HasValue)
                            {
                                var dtl = poDtls.FirstOrDefault(b => b.Id == f.PoDtlId);
                                if (dtl != null)
                                {
                                    dtl.CreateReturnQty -= f.RequireQty;
                                    dtl.UnCreateReturnQty += f.RequireQty;
                                }
                            }
                        });
                    });
                    RepositoryFactory.Save(deliverys);
                }
            }
            RepositoryFactory.Save(poDtls);
        }

        /// <summary>
        /// 已发货，未下架处理Asn回货明细
        /// </summary>
        /// <param name="soReurnDatas"></param>
        public virtual void HandleAsnReturnQtyByDelivery(List<SoReturnData> soReurnDatas)
        {
            // Sets each delivery detail's ReturnQty to the return data's ActualQty and books it as
            // rejected quantity on the linked PO line.
            AsnService asnService = AppRuntime.Service.Resolve<AsnService>();
            var asns = asnService.GetAsnDatas(soReurnDatas.Select(f => f.AsnNo).ToList());
            // With no ASN found, the method returns before anything is loaded or saved.
            if (asns.Count == 0) return;
            var exeSoReurnDatas = soReurnDatas.Where(p => asns.Where(f => f.IsDelivery && (f.OrderType == OrderType.Receipt || f.OrderType == OrderType.SubmitReceipt)).Select(f => f.No).Contains(p.AsnNo)).ToList();

            // Collects the delivery detail ids of the eligible requires and asks
            // GetDeliveryDetailIds which of them it returns; PO lines are loaded only for requires
            // whose DeliveryId is not in that set.
            var requires = exeSoReurnDatas.SelectMany(f => f.Requires).Where(f => f.DeliveryId > 0).Select(f => f.DeliveryId.Value).Distinct().ToList();
            var isGiftDeIds = asnService.GetDeliveryDetailIds(requires);
            var rcvPoDtlId = soReurnDatas.SelectMany(f => f.Requires).Where(f => !isGiftDeIds.Contains(f.DeliveryId.Value)).Select(f => f.PoDtlId).Distinct().ToList();

            var poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(rcvPoDtlId);
            if (exeSoReurnDatas.Count > 0)
            {
                var exeRequires = exeSoReurnDatas.SelectMany(f => f.Requires);
                var DeliveryIds = exeRequires.Where(f => f.DeliveryId > 0).Select(f => f.DeliveryId.Value).ToList();
                if (DeliveryIds.Count > 0)
                {
                    var deliverys = asnService.GetAsnDeliveryDetails(DeliveryIds);
                    exeSoReurnDatas.ForEach(p =>
                    {
                        // Each require's delivery detail gets the whole ActualQty of its return
                        // data, not its own RequireQty; ordering by DeliveryId fixes the update
                        // order when one detail appears more than once.
                        decimal qty = p.ActualQty;
                        p.Requires.OrderBy(f=>f.DeliveryId).ForEach(f =>
                        {
                            var del = deliverys.FirstOrDefault(a => a.Id == f.DeliveryId);
                            del.ReturnQty = qty;
                            //采购订单收退货数量：已关闭数量
                            if (!p.PoDtlId.HasValue && poDtls.Count > 0 && del.PurchaseOrderDetailId.HasValue)
                            {
                                var dtl = poDtls.FirstOrDefault(a => a.Id == del.PurchaseOrderDetailId);
                                dtl.RejectedQty += del.ReturnQty;
                                dtl.CreateReturnQty -= f.RequireQty;
                            }
                        });
                    });
                    RepositoryFactory.Save(deliverys);
                }
            }
            RepositoryFactory.Save(poDtls);
        }

        /// <summary>
        /// 未发货，处理Asn回货明细
        /// </summary>
        /// <param name="soReurnDatas"></param>
        public virtual void HandleAsnReturnQtyByUnDelivery(List<SoReturnData> soReurnDatas)
        {
            // Reverses what the delivered case booked on the PO line and then sets each delivery
            // detail's ReturnQty to the required quantity.
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var asns = asnService.GetAsnDatas(soReurnDatas.Select(f => f.AsnNo).ToList());
            // With no ASN found, the method returns before anything is loaded or saved.
            if (asns.Count == 0) return;
            // PO details are loaded for every require and saved at the end, even when no delivery
            // detail is changed.
            var requires = soReurnDatas.SelectMany(f => f.Requires).Select(f => f.PoDtlId).Distinct().ToList();
            var poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(requires);
            var exeSoReurnDatas = soReurnDatas.Where(p => asns.Where(f => f.IsDelivery && (f.OrderType == OrderType.Receipt || f.OrderType == OrderType.SubmitReceipt)).Select(f => f.No).Contains(p.AsnNo)).ToList();
            if (exeSoReurnDatas.Count > 0)
            {
                var exeRequires = exeSoReurnDatas.SelectMany(f => f.Requires);
                var DeliveryIds = exeRequires.Where(f => f.DeliveryId > 0).Select(f => f.DeliveryId.Value).ToList();
                if (DeliveryIds.Count > 0)
                {

                    var deliverys = asnService.GetAsnDeliveryDetails(DeliveryIds);
                    exeSoReurnDatas.ForEach(p =>
                    {
                        // Requires are handled in ascending DeliveryId order.
                        p.Requires.OrderBy(f=>f.DeliveryId).ForEach(f =>
                        {
                            // The PO step must run before ReturnQty is overwritten, because
                            // RejectedQty is lowered by the old ReturnQty: ReturnQty 6 and
                            // RequireQty 4 give RejectedQty -6, CreateReturnQty +4, then ReturnQty
                            // 4.
                            var del = deliverys.FirstOrDefault(a => a.Id == f.DeliveryId);
                            //采购订单收退货数量：剩余未关闭数量
                            if (!p.PoDtlId.HasValue && poDtls.Count > 0 && del.PurchaseOrderDetailId.HasValue)
                            {
                                // Unlike the delivered case, the PO line is matched by the
                                // require's PoDtlId, while the condition above still requires the
                                // delivery detail to carry a PurchaseOrderDetailId.
                                var dtl = poDtls.FirstOrDefault(a => a.Id == f.PoDtlId);
                                dtl.RejectedQty -= del.ReturnQty;
                                dtl.CreateReturnQty += f.RequireQty;
                            }

                            del.ReturnQty = f.RequireQty;
                           
                        });
                    });
                    RepositoryFactory.Save(deliverys);
                }
            }

            RepositoryFactory.Save(poDtls);
        }



        /// <summary>
        /// 获取Asn简要信息
        /// </summary>
        /// <param name="asnNos">Asn单号</param>
        /// <returns></returns>
        public virtual List<AsnData> GetAsnDataByAsnNos(List<string> asnNos)
        {
            // Maps each loaded ASN to a brief AsnData; when an ASN has no Transaction,
            // UseSplitTemplate is false and TransactionCode is null.
            List<AsnData> asnDatas = new List<AsnData>();
            var asns = AppRuntime.Service.Resolve<AsnService>().GetAsnDatas(asnNos);
            asns.ForEach(asn =>
            {
                asnDatas.Add(new AsnData()
                {
                    AsnNo = asn.No,
                    OrderType = asn.OrderType,
                    SupplierCode = asn.SupplierCode,
                    SupplierName = asn.SupplierName,
                    WarehouseCode = asn.WarehouseCode,
                    WarehouseName = asn.WarehouseName,
                    PriorityType = (int)asn.PriorityType,
                    UseSplitTemplate = asn.Transaction?.UseSplitTemplate ?? false,
                    TransactionCode = asn.Transaction?.Code,
                });
            });

            return asnDatas;
        }

        /// <summary>
        /// 上架检查
        /// </summary>
        public virtual void CheckAsnInStorage(string asnNo, double warehouseId, string loc)
        {
            // Loads the ASN with its Transaction, whose Name is used in the rejection message
            // below.
            var asn = Query<Asn>().Where(t => t.No == asnNo)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(BaseAsn.TransactionProperty));

            if (asn == null)
            {
                // An unknown ASN number stops the check with a ValidationException.
                throw new ValidationException("单号不存在，请检查".L10N());
            }

            // Select only narrows the loaded columns; the anonymous member name is the column name
            // and the rows are still read through ErpWarehouseId below.
            var strOnlyInWareHouses = Query<TransactionInStorageOnly>().Where(t => t.TransactionId == asn.TransactionId)
                .Select(t => new
                {
                    Erp_Warehouse_Id = t.ErpWarehouseId,
                }).ToList();

            // With no rows for the ASN's transaction there is no restriction, and the method
            // returns without looking at the location.
            if (strOnlyInWareHouses.Any())
            {
                // The location is looked up by code within the given warehouse only.
                var slocAll = Query<StorageLocation>().Where(t => t.WarehouseId == warehouseId).Where(t => t.Code == loc)
                    .FirstOrDefault();

                if (slocAll == null)
                {
                    throw new ValidationException("库位不存在，请检查".L10N());
                }

                // A location without an ERP warehouse is compared as 0; put-away is refused unless
                // its ERP warehouse is in the allowed list.
                if (!strOnlyInWareHouses.Select(t => t.ErpWarehouseId).Contains(slocAll.ErpWarehouseId.GetValueOrDefault()))
                {
                    throw new ValidationException((asn.Transaction.Name + "，禁止上架该库位。").L10N());
                }
            }
        }


        /// <summary>
        /// 根据品质接口需求获取收集相关字段
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="no"></param>
        /// <param name="isRecReturn"></param>
        public virtual StockReturnLabelData GetStockReturnLabelData(double warehouseId,string no, bool isRecReturn)
        {
            // isRecReturn chooses which of the two label builders runs; both receive the same
            // warehouse id and number.
            if (isRecReturn)
                return GetRecReturnLabelData(warehouseId, no);
            else
                return GetNotRecReturnLabelData(warehouseId, no);
        }

        /// <summary>
        /// 返回ASN物料对应的托盘上架仓库信息
        /// </summary>
        /// <param name="asnDtlIds"></param>
        public virtual Dictionary<double, double?> GetAsnDtlErpWhId(List<double> asnDtlIds)
        {
            // Loads only Id and ToErpWarehouseId; ids with no matching line are missing from the
            // dictionary rather than mapped to null.
            EntityList<AsnDetail> asnDtls = Query<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id)).Select(p => new { p.Id, To_Erp_Warehouse_Id = p.ToErpWarehouseId }).ToList();
            return asnDtls.ToDictionary(p => p.Id, s => s.ToErpWarehouseId);
        }

        /// <summary>
        /// 根据ASN单获取物料对应的sn列表
        /// </summary>
        /// <param name="asnIds">ASN单ID</param>
        public virtual Dictionary<double, List<string>> GetAsnSnNoDic(List<double> asnIds)
        {
            // Loads only SN and AsnId and groups serials per ASN; ASNs without serials have no
            // key.
            EntityList<AsnSn> asnSns = Query<AsnSn>().Where(p => asnIds.Contains(p.AsnId)).Select(p => new { p.SN, Asn_Id = p.AsnId }).ToList();
            return asnSns.GroupBy(p => p.AsnId).ToDictionary(p => p.Key, s => s.Select(q => q.SN).ToList());
        }

        /// <summary>
        /// Finds WoReceipt lines in Grounding state for the item and lot, takes the OrderNo of the
        /// newest line (by CreateDate) of each ASN, and joins the distinct values with commas; e.g.
        /// ASN 1 newest "B" and ASN 2 newest "B" give "B", and no match gives an empty string.
        /// </summary>
        public virtual string GetResourceWorkOrderByItemId(double itemId, string lot)
        {
            EntityList<AsnDetail> asnDtl = Query<AsnDetail>()
                                           .Where(t => t.Asn.OrderType == OrderType.WoReceipt 
                                                    && t.AsnState == AsnState.Grounding)
                                           .Where(t => t.ItemId == itemId && t.Lot == lot)
                                           .ToList();
            var workOrders = asnDtl.GroupBy(t => t.AsnId).Select(t => t.OrderByDescending(x => x.CreateDate).First().OrderNo).Distinct();
            return string.Join(",", workOrders);
        }

        public List<AsnData> GetAsnDatasByIds(List<double> asnIds)
        {
           
            // WorkOrder and the detail list are loaded eagerly, so the projection below reads them
            // without a query per ASN; ResourceId and WorkShopId are null when the ASN has no work
            // order.
            var asnData = Query<Asn>().Where(t => asnIds.Contains(t.Id)).ToList(null,new EagerLoadOptions ()
                .LoadWith(BaseAsn.WorkOrderProperty)
                .LoadWith(Asn.AsnDetailListProperty))
               .Select(t => new AsnData()
               {
                   Id = t.Id,
                   AsnNo = t.No,
                   OrderType = t.OrderType,
                   WarehouseId = t.WarehouseId,
                   EnterpriseId = t.EnterpriseId,
                   Remark = t.Remark,
                   WorkOrderId = t.WorkOrderId,
                   ResourceId=t.WorkOrder?.ResourceId,
                   WorkShopId =t.WorkOrder?.WorkShopId,
                   Reason = t.Reason,
                   ErpKey = t.ErpKey,
                   BlRemark= "责任人：{0}；责任部门：{1}；不良描述：{2}".L10nFormat(t.RepEmployee?.Name, t.RepWipResource?.Name, t.Remark),
                   AsnDetailDatas = t.AsnDetailList.Select(x => new AsnDetailData()
                   {
                       Id = x.Id,
                       LineNo = x.OrderLineNo,
                       OrderNo = x.OrderNo,
                       ItemId = x.ItemId,
                       ExpectQty = x.ExpectQty,
                       SourceKey = x.SourceKey,
                       ErpWhId = x.SourceErpWarehouseId
                   }).ToList(),
               }).ToList();
            return asnData;
        }

        /// <summary>
        /// Keys take the form ItemId + "-" + LotAtt04, the same shape GetDefectAsnDtl returns, and
        /// select lines of ASNs whose transaction is the enabled WORKDEFECTIVERETURNS one.
        /// </summary>
        public List<AsnDetailData> GetOperationDefectAsnDtlByLot(List<string> itemIdLotNos)
        {
            var transaction = CYVIVO.Domain.RF.GetAll<Transaction>().Where(s => s.Name == WORKDEFECTIVERETURNS && s.State == State.Enable).FirstOrDefault();
            var query = Query<AsnDetail>().Where(p => itemIdLotNos.Contains(p.ItemId + "-" + p.LotAtt04));
            // The Join's return value is not kept, so the transaction filter is added to query for
            // its effect, as in the other defect lookups.
            query.Join<Asn>((x, y) => x.AsnId == y.Id && y.TransactionId == transaction.Id);
            var asnDtls = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var results = new List<AsnDetailData>();
            foreach (var item in asnDtls)
            {
                // Nullable quantities and PO ids fall back to 0, and every row carries the same
                // TotalCount taken from the loaded list.
                results.Add(new AsnDetailData()
                {
                    //ASN信息
                    AsnNo = item.AsnNo,
                    LineNo = item.LineNo,
                    //物料信息
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    ItemType = (int)item.ItemType,
                    ItemSpecificationModel = item.ItemSpecificationModel,
                    ItemUnitName = item.ItemUnitName,
                    ItemEnableExtendProperty = item.ItemEnableExtendProperty,
                    //数量
                    Qty = item.ActualQty.GetValueOrDefault(),
                    UnCreateReturnQty = item.UnCreateReturnQty,
                    //采购单
                    PurchaseOrderId = item.PurchaseOrderId.GetValueOrDefault(),
                    PurchaseOrderNo = item.PoNo,
                    //采购单明细
                    PurchaseOrderDetailId = item.PurchaseOrderDetailId.GetValueOrDefault(),
                    PurchaseOrderDetailLineNo = item.PurchaseOrderDetailLineNo,
                    //其他
                    TotalCount = asnDtls.TotalCount,
                    CreateByName = item.CreateByName,
                    CreateDate = item.CreateDate,
                    UpdateByName = item.UpdateByName,
                    UpdateDate = item.UpdateDate,
                    ProductBatch = item.LotAtt04,
                    WoId = item.WoId
                });
            }
            return results;
        }

        /// <summary>
        /// Lines must match the item and LotAtt04 exactly and belong to an ASN of one of the given
        /// work orders.
        /// </summary>
        public List<AsnDetailData> GetOperationDefectAsnDtlByWo(List<double> woIds, double itemId, string lot)
        {
            var transaction = CYVIVO.Domain.RF.GetAll<Transaction>().Where(s => s.Name == WORKDEFECTIVERETURNS && s.State == State.Enable).FirstOrDefault();
            // Ids are cast to double? so Contains can compare them with the nullable WorkOrderId.
            var woIdList = woIds.Select(t => (double?)t).ToList();
            var query = Query<AsnDetail>().Where(p => p.ItemId == itemId && p.LotAtt04 == lot);
            query.Join<Asn>((x, y) => x.AsnId == y.Id && y.TransactionId == transaction.Id && woIdList.Contains(y.WorkOrderId));
            var asnDtls = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var results = new List<AsnDetailData>();
            foreach (var item in asnDtls)
            {
                results.Add(new AsnDetailData()
                {
                    //ASN信息
                    AsnNo = item.AsnNo,
                    LineNo = item.LineNo,
                    //物料信息
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    ItemType = (int)item.ItemType,
                    ItemSpecificationModel = item.ItemSpecificationModel,
                    ItemUnitName = item.ItemUnitName,
                    ItemEnableExtendProperty = item.ItemEnableExtendProperty,
                    //数量
                    Qty = item.ActualQty.GetValueOrDefault(),
                    UnCreateReturnQty = item.UnCreateReturnQty,
                    //采购单
                    PurchaseOrderId = item.PurchaseOrderId.GetValueOrDefault(),
                    PurchaseOrderNo = item.PoNo,
                    //采购单明细
                    PurchaseOrderDetailId = item.PurchaseOrderDetailId.GetValueOrDefault(),
                    PurchaseOrderDetailLineNo = item.PurchaseOrderDetailLineNo,
                    //其他
                    TotalCount = asnDtls.TotalCount,
                    CreateByName = item.CreateByName,
                    CreateDate = item.CreateDate,
                    UpdateByName = item.UpdateByName,
                    UpdateDate = item.UpdateDate,
                    ProductBatch = item.LotAtt04,
                    WoId = item.WoId
                });
            }
            return results;
        }

        /// <summary>
        /// Same lookup as the work-defect version by key, but for ASNs whose transaction is the
        /// enabled ICOMINGDEFECTIVERETURNS one.
        /// </summary>
        public List<AsnDetailData> GetIncomingDefectAsnDtlByLot(List<string> itemIdLotNos)
        {
            var transaction = CYVIVO.Domain.RF.GetAll<Transaction>().Where(s => s.Name == ICOMINGDEFECTIVERETURNS && s.State == State.Enable).FirstOrDefault();
            var query = Query<AsnDetail>().Where(p => itemIdLotNos.Contains(p.ItemId + "-" + p.LotAtt04));
            query.Join<Asn>((x, y) => x.AsnId == y.Id && y.TransactionId == transaction.Id);
            var asnDtls = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var results = new List<AsnDetailData>();
            foreach (var item in asnDtls)
            {
                results.Add(new AsnDetailData()
                {
                    //ASN信息
                    AsnNo = item.AsnNo,
                    LineNo = item.LineNo,
                    //物料信息
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    ItemType = (int)item.ItemType,
                    ItemSpecificationModel = item.ItemSpecificationModel,
                    ItemUnitName = item.ItemUnitName,
                    ItemEnableExtendProperty = item.ItemEnableExtendProperty,
                    //数量
                    Qty = item.ActualQty.GetValueOrDefault(),
                    UnCreateReturnQty = item.UnCreateReturnQty,
                    //采购单
                    PurchaseOrderId = item.PurchaseOrderId.GetValueOrDefault(),
                    PurchaseOrderNo = item.PoNo,
                    //采购单明细
                    PurchaseOrderDetailId = item.PurchaseOrderDetailId.GetValueOrDefault(),
                    PurchaseOrderDetailLineNo = item.PurchaseOrderDetailLineNo,
                    //其他
                    TotalCount = asnDtls.TotalCount,
                    CreateByName = item.CreateByName,
                    CreateDate = item.CreateDate,
                    UpdateByName = item.UpdateByName,
                    UpdateDate = item.UpdateDate,
                    ProductBatch = item.LotAtt04,
                    WoId = item.WoId
                });
            }
            return results;
        }

        /// <summary>
        /// Same lookup as the work-defect version by work order, but for the
        /// ICOMINGDEFECTIVERETURNS transaction.
        /// </summary>
        public List<AsnDetailData> GetIncomingDefectAsnDtlByWo(List<double> woIds, double itemId, string lot)
        {
            var transaction = CYVIVO.Domain.RF.GetAll<Transaction>().Where(s => s.Name == ICOMINGDEFECTIVERETURNS && s.State == State.Enable).FirstOrDefault();
            var woIdList = woIds.Select(t => (double?)t).ToList();
            var query = Query<AsnDetail>().Where(p => p.ItemId == itemId && p.LotAtt04 == lot);
            query.Join<Asn>((x, y) => x.AsnId == y.Id && y.TransactionId == transaction.Id && woIdList.Contains(y.WorkOrderId));
            var asnDtls = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var results = new List<AsnDetailData>();
            foreach (var item in asnDtls)
            {
                results.Add(new AsnDetailData()
                {
                    //ASN信息
                    AsnNo = item.AsnNo,
                    LineNo = item.LineNo,
                    //物料信息
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    ItemType = (int)item.ItemType,
                    ItemSpecificationModel = item.ItemSpecificationModel,
                    ItemUnitName = item.ItemUnitName,
                    ItemEnableExtendProperty = item.ItemEnableExtendProperty,
                    //数量
                    Qty = item.ActualQty.GetValueOrDefault(),
                    UnCreateReturnQty = item.UnCreateReturnQty,
                    //采购单
                    PurchaseOrderId = item.PurchaseOrderId.GetValueOrDefault(),
                    PurchaseOrderNo = item.PoNo,
                    //采购单明细
                    PurchaseOrderDetailId = item.PurchaseOrderDetailId.GetValueOrDefault(),
                    PurchaseOrderDetailLineNo = item.PurchaseOrderDetailLineNo,
                    //其他
                    TotalCount = asnDtls.TotalCount,
                    CreateByName = item.CreateByName,
                    CreateDate = item.CreateDate,
                    UpdateByName = item.UpdateByName,
                    UpdateDate = item.UpdateDate,
                    ProductBatch = item.LotAtt04,
                    WoId = item.WoId
                });
            }
            return results;
        }

        public List<string> GetDefectAsnDtl()
        {
            // Takes both defect-return transactions that are enabled; when neither exists, the id
            // list is empty and so is the result.
            var transactions = CYVIVO.Domain.RF.GetAll<Transaction>().Where(s => (s.Name == ICOMINGDEFECTIVERETURNS || s.Name == WORKDEFECTIVERETURNS) && s.State == State.Enable).ToList();
            var transIdList = transactions.Select(s => (double?)s.Id).ToList();
            var query = Query<AsnDetail>().Join<Asn>((x, y) => x.AsnId == y.Id && transIdList.Contains(y.TransactionId)); ;
            // The key is built in memory after all joined lines are loaded, e.g. ItemId 1001 and
            // LotAtt04 "L1" give "1001-L1"; Distinct drops repeats across lines.
            var results = query.ToList().Select(s => s.ItemId + "-" + s.LotAtt04).Distinct().ToList();
            return results;
        }
        #region [单据归属配置]
        /// <summary>
        /// 获取ASN单据类型归属配置
        /// </summary>
        /// <returns>内部单据类型与外部单据类型</returns>
        public virtual Tuple<List<OrderType>, List<OrderType>> GetAsnOrderBelongConfig()
        {
            // Inner and Outer are comma-separated OrderType names, parsed in that order into Item1
            // and Item2, e.g. "Receipt,WoReceipt" gives [Receipt, WoReceipt]; an unknown or empty
            // name makes Enum.Parse throw.
            var Config = CYVIVO.Common.Configs.ConfigService.GetConfig(new AsnOrderBelongConfig());

            return new Tuple<List<OrderType>, List<OrderType>>(
                Config.Inner.Split(',').Select(t => (OrderType)Enum.Parse(typeof(OrderType), t)).ToList(),
                Config.Outer.Split(',').Select(t => (OrderType)Enum.Parse(typeof(OrderType), t)).ToList());
        }
        #endregion
    }
}
