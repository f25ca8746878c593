/*
 * Drives sale-return delivery documents through the warehouse: querying them, auditing them into
 * receiving notices (Asn with AsnDetail lines), confirming receipt and shelving, toggling
 * inspection, and raising posting or reversal events. Audit must come first, because it writes the
 * AsnDetailId link on each return detail that the receipt and shelving methods follow into the Asn
 * records. State moves from Audited to UnderExecution at audit and to Delivery at shelving, per
 * detail and then for the header. Multi-step writes run inside a WMS transaction scope so the Asn
 * rows and return rows change together. Posting and reversal only publish a SaleRetAsnEvent on the
 * application event bus.
 */
using System.Collections.Generic;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.SaleRetDeliveryReceipt
{
    using System;
    using System.Linq;
    using System.Data;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Data.Transaction;
    using System.Linq.Expressions;
    using CYVIVO.Warehouses;
    using CYVIVO.SO;
    using CYVIVO.EventMessages.Sap;

    /// <summary>
    /// Controller for sale-return deliveries; each write method works on both the return tables and
    /// the Asn tables, and calls AsnService, AsnController and WarehouseController.
    /// </summary>
    public class SaleRetDeliveryController:DomainController
    {
        /// <summary>
        /// 按查询条件查询销售退货交货单；订单号、物料按明细匹配
        /// </summary>
        public virtual EntityList<SaleRetDelivery> GetSaleRetDelivery(SaleRetDeliveryCriteria criteria)
        {
            // Header filters combine with AND; each one is added only when its criterion is set,
            // so an empty criteria object lists every document.
            var q = Query<SaleRetDelivery>();
            if (criteria.No.IsNotEmpty()) q.Where(p => p.No.Contains(criteria.No));
            if (criteria.AsnState.HasValue) q.Where(p => p.AsnState == criteria.AsnState.Value);
            if (criteria.FinalCustomerCode.IsNotEmpty()) q.Where(p => p.FinalCustomer.Code.Contains(criteria.FinalCustomerCode));
            if (criteria.CreateDate != null)
            {
                // Both date bounds are inclusive, and either bound may be given alone.
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            if (criteria.OrderNo.IsNotEmpty() || criteria.ItemCode.IsNotEmpty())
            {
                // Order number and item code are held on detail rows, so matching details are
                // loaded first and reduced to their parent ids.
                var dq = Query<SaleRetDeliveryDetail>();
                if (criteria.OrderNo.IsNotEmpty()) dq.Where(d => d.OrderNo.Contains(criteria.OrderNo));
                if (criteria.ItemCode.IsNotEmpty()) dq.Where(d => d.Item.Code.Contains(criteria.ItemCode));
                // Several details of one document can match, so Distinct keeps each parent id
                // once; if no detail matches, the list is empty and the header query returns
                // nothing.
                var ids = dq.ToList().Select(d => d.SaleRetDeliveryId).Distinct().ToList();
                q.Where(p => ids.Contains(p.Id));
            }
            // Sorting is applied before paging so each page is a slice of the ordered result.
            q.OrderBy(criteria.OrderInfoList);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<SaleRetDelivery> GetSaleRetDeliveryDatas(List<string> noList)
        {
            // Exact match on document numbers, not the partial match used in GetSaleRetDelivery;
            // an empty list yields no rows.
            return DB.Query<SaleRetDelivery>().Where(p=> noList.Contains(p.No)).ToList(null,new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void AdjustPostingDate(string billNo,DateTime postingDate)
        {
            // Updates every document whose No equals billNo, with no state check.
            DB.Update<SaleRetDelivery>().Set(p=>p.PostingDate,postingDate).Where(p=>p.No==billNo).Execute();
        }

        #region 收货
        /// <summary>
        /// 获取销售退货交货单的明细集合
        /// </summary>
        /// <param name="asnIds">退货交货单id集合</param>
        /// <param name="elo">预先加载对象</param>
        /// <returns>出库明细对象实体信息</returns>
        public virtual EntityList<SaleRetDeliveryDetail> GetSaleRetDeliveryDetails(List<double> asnIds, EagerLoadOptions elo = null)
        {
            // Loads details for all given parent ids in one query; elo controls which related data
            // is eager loaded.
            return DB.Query<SaleRetDeliveryDetail>().Where(p => asnIds.Contains(p.SaleRetDeliveryId)).ToList(null, elo);
        }
        /// <summary>
        /// 通过明细id集合获取销售退货交货单的明细集合
        /// </summary>
        /// <param name="detailIds">明细ids</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<SaleRetDeliveryDetail> GetSaleRetDeliveryDetailsByIds(List<double> detailIds, EagerLoadOptions elo = null)
        {
            return DB.Query<SaleRetDeliveryDetail>().Where(p => detailIds.Contains(p.Id)).ToList(null, elo);
        }
        /// <summary>
        /// 收货确认
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        public virtual string CollectSaleRetDeliveryDetail(EntityList<SaleRetDeliveryDetail> details)
        {
            var printNo = string.Empty;
            using (var ts = DbAccesserFactory.TransactionScope(DataSources.WMS, IsolationLevel.Unspecified))
            {

                // AsnDetailId is the link written at audit time; details that were never audited
                // have no Asn line to act on.
                var asnDetailIdList = details.Select(x => (double)x.AsnDetailId).ToList();

                foreach (var asnDetailId in asnDetailIdList)
                {
                    // For each Asn line the scanned serial records are summed; a positive total
                    // replaces ActualQty, while a zero total leaves the existing ActualQty in
                    // place.
                    var asnSnList = ServiceResolver.Resolve<AsnService>().GetAsnSn(asnDetailId);
                    if (asnSnList.Sum(p => p.Qty) > 0)
                    {
                        DB.Update<AsnDetail>().Set(p => p.ActualQty, asnSnList.Sum(p => p.Qty)).Where(p => p.Id == asnDetailId)
                            .Execute();
                    }
                }

                // Asn lines are reloaded after the update so the grouping below works on current
                // rows.
                var establishedQtyDetailList = DB.Query<AsnDetail>().Where(p => asnDetailIdList.Contains(p.Id)).ToList(null,null);

                // Asn lines are grouped by their parent Asn because CollectAsnDetail is called
                // once per Asn; for example, three lines from two Asns give two calls.
                var establishedDetailDic = establishedQtyDetailList
                    .GroupBy(detail => new { detail.AsnId })
                    .Select(group => new
                    {
                        AsnId = group.Key.AsnId,
                        Details = group.ToList()
                    }).ToList();



                foreach (var group in establishedDetailDic)
                {
                    // printNo is overwritten on each pass, so only the print number from the last
                    // Asn group is returned.
                    printNo = ServiceResolver.Resolve<AsnController>().CollectAsnDetail(group.Details.Select(p => p.Id).ToList(), true);
                }

                // ReceiveQty is set to the ExpectQty carried by the passed entity, not to the
                // scanned serial total.
                foreach (var detail in details)
                {
                    DB.Update<SaleRetDeliveryDetail>()
                        .Set(p => p.ReceiveQty, detail.ExpectQty)
                        .Where(p => p.Id == detail.Id)
                        .Execute();
                }

                // Without Complete the scope rolls back the ActualQty updates, the Asn collection
                // and the ReceiveQty writes together.
                ts.Complete();
            }

            return printNo;
        }
        /// <summary>
        /// 上架确认
        /// </summary>
        /// <param name="saleRetDeliveryId">退货交货单Id</param>
        /// <param name="details">明细</param>
        /// <returns></returns>
        public virtual string GroundingSaleRetDeliveryDetail(double saleRetDeliveryId, EntityList<SaleRetDeliveryDetail> details)
        {
            var printNo = string.Empty;
            using (var ts = DbAccesserFactory.TransactionScope(DataSources.WMS,IsolationLevel.Unspecified))
            {
                // Shelving is carried out on the linked Asn lines first, then each selected return
                // detail is marked Delivery.
                var asnDetailIdList = details.Select(x => (double)x.AsnDetailId).ToList();

                ServiceResolver.Resolve<AsnController>().GroundingSaleRetAsnDetail(asnDetailIdList); 
                
                foreach (var detail in details)
                {
                    DB.Update<SaleRetDeliveryDetail>()
                        .Set(p => p.AsnState, RetDeliveryState.Delivery)
                        .Where(p => p.Id == detail.Id)
                        .Execute();
                }

                ts.Complete();
            }

            // The header is re-read detail by detail; only when every detail of the document is
            // Delivery does the header become Delivery, so shelving a partial selection leaves it
            // unchanged.
            var saleRetDeliveryDetailList =
                DB.Query<SaleRetDeliveryDetail>().Where(p => p.SaleRetDeliveryId == saleRetDeliveryId).ToList(null,
                    null);
            if (saleRetDeliveryDetailList.All(p => p.AsnState == RetDeliveryState.Delivery))
            {
                DB.Update<SaleRetDelivery>().Set(p => p.AsnState, RetDeliveryState.Delivery)
                    .Where(p => p.Id == saleRetDeliveryId).Execute();
            }

            return printNo;
        }

        /// <summary>
        /// 退货交货单过账接口
        /// </summary>
        /// <param name="saleRetDeliveryId">退货交货单ID</param>
        /// <param name="postingDate">过账日期</param>
        public virtual void PostingSaleRetDelivery(double saleRetDeliveryId,DateTime postingDate)
        {
            using (var ts = DbAccesserFactory.TransactionScope(DataSources.WMS,IsolationLevel.Unspecified))
            {
                // View properties are eager loaded so AsnDetailList is available for the
                // duplicate-posting check.
                var saleRetDelivery = this.Query<SaleRetDelivery>().Where(p => p.Id == saleRetDeliveryId)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                if (saleRetDelivery == null)
                {
                    throw new ValidationException("查找不到销售退货单ID【{0}】。".L10nFormat(saleRetDeliveryId));
                }

                // Posting is refused if any detail has a SapVoucher other than the empty string
                // and has not been flagged as reversed (IsUnPosting null or false); a reversed
                // detail with a voucher does not block reposting.
                if (saleRetDelivery.AsnDetailList.Any(p=>p.SapVoucher!=""&&(p.IsUnPosting==null||p.IsUnPosting==false)))
                {
                    throw new ValidationException("不能重复过账。".L10nFormat(saleRetDeliveryId));
                }

                // The event carries only the id, number, date and POST type; the SAP posting
                // itself is handled by whatever subscribes to the event bus.
                SaleRetAsnEvent asnEvent = new SaleRetAsnEvent();
                asnEvent.SaleRetDeliveryId = saleRetDelivery.Id;
                asnEvent.SaleRetDeliveryNo = saleRetDelivery.No;
                asnEvent.PostingDate = postingDate;
                asnEvent.EventType = SapEventType.POST;
                asnEvent.ResourceType = ResourceType.SALERETASN;
                AppRuntime.EventBus.Publish(asnEvent);

                ts.Complete();
            }
        }

        /// <summary>
        /// 退货交货单过账冲销接口
        /// </summary>
        /// <param name="saleRetDeliveryId">退货交货单ID</param>
        /// <param name="postingDate">过账日期</param>
        public virtual void UnPostingSaleRetDelivery(double saleRetDeliveryId,DateTime postingDate)
        {
            using (var ts = DbAccesserFactory.TransactionScope(DataSources.WMS,IsolationLevel.Unspecified))
            {
                var saleRetDelivery = DB.Query<SaleRetDelivery>()
                    .Where(p => p.Id == saleRetDeliveryId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                if (saleRetDelivery == null)
                {
                    throw new ValidationException("查找不到销售退货单ID【{0}】。".L10nFormat(saleRetDeliveryId));
                }
                // Reversal needs every detail to have a SapVoucher other than the empty string; a
                // single detail with an empty one blocks the whole document.
                if (!saleRetDelivery.AsnDetailList.All(p => p.SapVoucher != ""))
                {
                    throw new ValidationException("未过账，不能冲销。".L10nFormat(saleRetDeliveryId));
                }

                // Same event as posting but with type UNDO, so subscribers tell the two apart by
                // EventType.
                SaleRetAsnEvent saleRetAsnEvent = new SaleRetAsnEvent();
                saleRetAsnEvent.SaleRetDeliveryId = saleRetDelivery.Id;
                saleRetAsnEvent.SaleRetDeliveryNo = saleRetDelivery.No;
                saleRetAsnEvent.EventType = SapEventType.UNDO;
                saleRetAsnEvent.ResourceType = ResourceType.SALERETASN;
                saleRetAsnEvent.PostingDate = postingDate;
                AppRuntime.EventBus.Publish(saleRetAsnEvent);

                ts.Complete();
            }
        }
        #endregion

        #region 质检

        /// <summary>
        /// 修改免检标识接口
        /// </summary>
        /// <param name="asnId"></param>
        public virtual void IsNotInspection(double asnId)
        {
            // asnId here is the sale-return delivery id, not an Asn id.
            var saleRetDelivery = this.Query<SaleRetDelivery>().Where(p => p.Id == asnId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (saleRetDelivery == null)
            {
                throw new ValidationException("查找不到销售退货交货单ID【{0}】。".L10nFormat(asnId));

            }
            // The flag may only be changed before audit turns the document into Asn records, while
            // the state is Audited.
            if (saleRetDelivery.AsnState != RetDeliveryState.Audited)
            {
                throw new ValidationException("查找不到销售退货交货单【{0}】不是审核状态。".L10nFormat(saleRetDelivery.No));
            }
            // Works as a toggle: a stored true becomes false with IsNeedIqc true on all details,
            // and a stored null or false becomes true with IsNeedIqc false.
            bool isInspection = true;
            if (saleRetDelivery.IsNotInspection != null && (bool)saleRetDelivery.IsNotInspection) isInspection = false;

            // The header and its details are updated without a transaction scope, so each update
            // commits separately.
            DB.Update<SaleRetDelivery>().Set(p => p.IsNotInspection, isInspection).Where(p => p.Id == saleRetDelivery.Id).Execute();
            DB.Update<SaleRetDeliveryDetail>().Set(p => p.IsNeedIqc,!isInspection).Where(p => p.SaleRetDeliveryId == saleRetDelivery.Id).Execute();
        }

        #endregion

        #region 审核
        /// <summary>
        /// Turns a return document into one or more Asns, one per distinct combination of
        /// warehouse, order number, order line and shipper, and links each return detail to its new
        /// Asn line.
        /// </summary>
        public virtual void AuditSaleRetDelivery(SaleRetDelivery saleRetDelivery)
        {
            var details = saleRetDelivery.AsnDetailList;
            // All details are checked before the transaction opens, so the first detail with zero
            // remaining quantity or no warehouse stops the audit before anything is written.
            details.ForEach(p =>
            {
                if (p.RemainQty == 0)
                {
                    throw new ValidationException("明细行{0}剩余数等于0，不允许收货！".L10nFormat(p.LineNo));
                }

                if (p.WarehouseId == null || p.WarehouseId == 0)
                {
                    throw new ValidationException("明细行{0}收货仓库为空，不允许收货！".L10nFormat(p.LineNo));
                }
            });

            using (var ts = DbAccesserFactory.TransactionScope(DataSources.WMS,IsolationLevel.Unspecified))
            {
                var detailGrouping = details.GroupBy(detail => new { detail.WarehouseId, detail.OrderNo, detail.OrderLineNo, detail.ShipperCode, detail.ShipperName, }).Select(group => new
                {
                    WarehouseId = group.Key.WarehouseId,
                    OrderNo = group.Key.OrderNo,
                    OrderLineNo = group.Key.OrderLineNo,
                    ShipperCode = group.Key.ShipperCode,
                    ShipperName = group.Key.ShipperName,
                    Details = group.ToList()
                }).ToList();

                // Despite its name, this list collects the id of each Asn created, and AuditAsn
                // receives those Asn ids.
                var establishedDetailIds = new List<double>();
                foreach (var group in detailGrouping)
                {
                    var asn = new Asn();
                    asn.GenerateId();
                    asn.AsnState = AsnState.Save;
                    // One Asn number is requested per group.
                    asn.No = ServiceResolver.Resolve<AsnService>().GetAsnNo(1).First();
                    asn.RequireNo = saleRetDelivery.No;
                    asn.OrderType = saleRetDelivery.OrderType;
                    asn.TransactionId = saleRetDelivery.TransactionId;
                    asn.AsnSource = AsnSource.ErpWay;
                    asn.DeliveryDate = saleRetDelivery.DeliveryDate;
                    asn.ShipperCode = group.ShipperCode;
                    asn.ShipperName = group.ShipperName;
                    asn.TaskNo = "*";
                    asn.ProjectNo = "*";
                    // Value is safe to read here because the checks above reject null or zero
                    // warehouse ids.
                    asn.WarehouseId = group.WarehouseId.Value;
                    asn.SaleRetType = saleRetDelivery.SaleRetType;
                    asn.CustomerId = saleRetDelivery.CustomerId;

                    asn.FinalCustomerId = saleRetDelivery.FinalCustomerId;

                    asn.Remark = saleRetDelivery.Remark;
                    asn.SourceKey = saleRetDelivery.No;
                    if (group.OrderNo.IsNotEmpty())
                    {
                        asn.ProjectNo = group.OrderNo + "/" + group.OrderLineNo;
                    }

                    asn.PostingInvOrg = saleRetDelivery.PostingInvOrg;
                    //发货日期取记账日期，添加是为了跟周转期天数（发货日期-生产日期）作为筛选的
                    asn.ShipmentDate = saleRetDelivery.PostingDate;
                    asn.IsNotInspection = saleRetDelivery.IsNotInspection;

                    // The Asn is saved before its lines so each AsnDetail can reference a stored
                    // parent.
                    RepositoryFactory.Save(asn);
                    var warehouseStageList = new List<string>() { "STAGE" };
                    // Received goods land in the warehouse's first location of type STAGE; First
                    // throws if the warehouse has none, which aborts the whole transaction.
                    var stages = ServiceResolver.Resolve<WarehouseController>().GetStorageLocations(group.WarehouseId.Value, warehouseStageList);
                    establishedDetailIds.Add(asn.Id);
                    foreach (var detail in group.Details)
                    {
                        var asnDetail = new AsnDetail();
                        asnDetail.Asn = asn;
                        asnDetail.LineNo = detail.LineNo;
                        asnDetail.ItemId = detail.ItemId;
                        asnDetail.ExpectQty = detail.ExpectQty;
                        asnDetail.ReceiveStorageLocationId = stages.First().Id;
                        asnDetail.ItemPackageRuleDetail = detail.ItemPackageRuleDetail;
                        asnDetail.ItemPackageRule = detail.ItemPackageRule;
                        asnDetail.ItemPackQty = detail.ItemPackQty;
                        asnDetail.Volume = detail.Volume;
                        asnDetail.Weight = detail.Weight;
                        asnDetail.OrderNo = detail.OrderNo;
                        asnDetail.OrderLineNo = detail.OrderLineNo;
                        asnDetail.IsSpecial = detail.IsSpecial;

                        // Lines of an Asn marked not-inspection get IsNeedIqc false; otherwise the
                        // AsnDetail default is kept.
                        if (asn.IsNotInspection.GetValueOrDefault())
                        {
                            asnDetail.IsNeedIqc = false;
                        }

                        asnDetail.Lot = BaseAsnDetail.LotProperty.Name;
                        // A missing LotAtt01 is filled with the current time so the lot always has
                        // this date.
                        asnDetail.LotAtt01 = detail.LotAtt01.HasValue ? detail.LotAtt01 : DateTime.Now;
                        asnDetail.LotAtt02 = detail.LotAtt02;
                        asnDetail.LotAtt04 = detail.LotAtt04;
                        asnDetail.LotAtt05 = detail.LotAtt05;
                        asnDetail.LotAtt06 = detail.LotAtt06?.ToString();
                        asnDetail.LotAtt07 = detail.LotAtt07;
                        asnDetail.LotAtt08 = detail.LotAtt08;
                        asnDetail.LotAtt09 = detail.LotAtt09;
                        asnDetail.LotAtt10 = detail.LotAtt10;
                        asnDetail.LotAtt11 = detail.LotAtt11?.ToString();
                        asnDetail.LotAtt12 = detail.LotAtt12;
                        asnDetail.Remark = detail.Remark;
                        // SourceKey on the Asn line holds the return detail's LineNo, and
                        // SourceKey on the Asn holds the return document number, tying both back
                        // to their source.
                        asnDetail.IsReturnSourceLot = true;
                        asnDetail.SourceKey = detail.LineNo;
                        RepositoryFactory.Save(asnDetail);

                        // The whole expected quantity is treated as established, so RemainQty
                        // drops to zero and a later audit of the same detail fails the
                        // zero-remaining check.
                        DB.Update<SaleRetDeliveryDetail>()
                            .Set(p => p.EstablishedQty, detail.ExpectQty)
                            .Set(p => p.RemainQty, 0M)
                            .Set(p => p.AsnDetailId, asnDetail.Id)
                            .Set(p => p.AsnState, RetDeliveryState.UnderExecution)
                            .Where(p => p.Id == detail.Id).Execute();
                    }

                }

                // All new Asns are audited together after every group has been built, still inside
                // the transaction.
                ServiceResolver.Resolve<AsnService>().AuditAsn(establishedDetailIds);

                // The header moves to UnderExecution together with its details; any failure before
                // Complete undoes the Asns and these state changes.
                DB.Update<SaleRetDelivery>().Set(p => p.AsnState, RetDeliveryState.UnderExecution).Where(p => p.Id == saleRetDelivery.Id).Execute();

                ts.Complete();
            }
        }
        #endregion
    }
}
