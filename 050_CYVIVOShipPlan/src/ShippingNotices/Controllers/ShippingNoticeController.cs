/*
 * Reads and updates shipping notices, their detail lines and per-shipment detail records through
 * the domain query API. The query methods filter, order and page notices or lines, and
 * GetDetailsByPId merges each line with its shipping order detail into a view model.
 * ShippingDetails marks lines in Shipping state as shipped, writes one record per line, then
 * recomputes each parent notice's ShippingState, all in one transaction. ShipCancel moves the
 * given lines and their parents back to Shipping, and Close cancels every line of one notice plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.ShipPlan.ShippingNotices.Model;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Common;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;

namespace CYVIVO.ShipPlan.ShippingNotices.Controllers
{
    public class ShippingNoticeController : DomainController
    {
        /// <summary>
        /// Each criterion that is set adds one Where on the queryer, so filters combine with AND;
        /// CustomerId counts only when it is above zero, and ErpNoticeNo and SalesDepartment match
        /// by substring.
        /// </summary>
        public virtual EntityList<ShippingNotice> GetPager(ShippingNoticeCriteria criteria)
        {

            var queryer = this.Query<ShippingNotice>();
            if (criteria.ErpNoticeNo.IsNotEmpty())
            {
                queryer.Where(t => t.ErpNoticeNo.Contains(criteria.ErpNoticeNo));
            }
            if (criteria.CompleteState != null)
            {
                queryer.Where(t => t.CompleteState == criteria.CompleteState);
            }
            if (criteria.SalesDepartment.IsNotEmpty())
            {
                queryer.Where(t => t.SalesDepartment.Contains(criteria.SalesDepartment));
            }
            if (criteria.States?.Count > 0)
            {
                // States holds strings; Convert.ToInt32 throws on any non-numeric entry, and the
                // ints are compared against the ShippingState enum cast to int.
                List<int> states = criteria.States.Cast<string>().Select(s => Convert.ToInt32(s)).ToList();
                if (states.Count > 0)
                {
                    queryer.Where(t => states.Contains((int)t.ShippingState));
                }
            }
            if (criteria.CustomerId != null && criteria.CustomerId > 0)
            {
                queryer.Where(t => t.CustomerId == criteria.CustomerId);
            }
            // Sorting from OrderInfoList is applied before paging, so the page is cut from the
            // sorted result.
            return queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ShippingNoticeDetail> GetDetailsByParentId(double parentId, IList<OrderInfo> orderInfos, PagingInfo pagingInfo)
        {
            var queryer = this.Query<ShippingNoticeDetail>().Where(t => t.ShippingNoticeId == parentId);
            // LineNo is the fallback order when the caller passes no order info.
            if (!orderInfos.Any())
            {
                queryer.OrderBy(t => t.LineNo);
            }
            return queryer.OrderBy(orderInfos).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ShippingNoticeDetailViewModel> GetDetailsByPId(double parentId, IList<OrderInfo> orderInfos, PagingInfo pagingInfo)
        {
            var queryer = this.Query<ShippingNoticeDetail>().Where(t => t.ShippingNoticeId == parentId);
            if (!orderInfos.Any())
            {
                queryer.OrderBy(t => t.LineNo);
            }

            // Item is eager loaded because GetDetails reads the code, name, id and specification
            // model from t.Item for every line.
            var eagerLoad = new EagerLoadOptions().LoadWith(ShippingNoticeDetail.ItemProperty);

            var data = queryer.OrderBy(orderInfos).ToList(pagingInfo, eagerLoad);
            EntityList<ShippingNoticeDetailViewModel> result = GetDetails(data);
            // The total is counted on the filtered query rather than taken from the page, so
            // paging controls see every matching line.
            result.SetTotalCount(queryer.Count());

            return result;
        }

        private EntityList<ShippingNoticeDetailViewModel> GetDetails(EntityList<ShippingNoticeDetail> data)
        {
            // One batched lookup fetches the shipping order details for all lines that reference
            // one; lines without ShippingOrderDetailId are left out of the request.
            var soDtls = AppRuntime.Service.Resolve<IShippingOrder>().GetSoDetailByIds(data.Where(t => t.ShippingOrderDetailId.HasValue).Select(t => t.ShippingOrderDetailId.Value).ToList());
            EntityList<ShippingNoticeDetailViewModel> result = new EntityList<ShippingNoticeDetailViewModel>();
            data.ForEach(t => {
                // With no match, soDtl is null and PickingQty, RePackingNo, RePackingNum and
                // MarkVal stay null in the view model.
                var soDtl = soDtls.FirstOrDefault(x => x.Id == t.ShippingOrderDetailId);
                ShippingNoticeDetailViewModel model = new ShippingNoticeDetailViewModel()
                {
                    ItemCode = t.Item.Code,
                    ItemName = t.Item.Name,
                    ItemId = t.Item.Id,           
                    SpecificationModel = t.Item.SpecificationModel,
                    DeliveryDate = t.DeliveryDate,
                    CancelQty = t.CancelQty,
                    LineNo = t.LineNo,
                    OutVmQty = t.OutVmQty,
                    LineState =t.LineState,
                    Remark = t.Remark,                    
                    SaleOrderNo = t.SaleOrderNo,
                    SaleOutQty = t.SaleOutQty,
                    ShippingOrderLineNo = t.ShippingOrderLineNo,
                    ShippingQty = t.ShippingQty,
                    Id = t.Id,
                    ShippingOrderNo = t.ShippingOrderNo,
                    PickingQty=soDtl?.PickingQty,
                    RePackingNo=soDtl?.RePackingNo,
                    RePackingNum=soDtl?.RePackingNum,
                    MarkVal = soDtl?.MarkVal,
                    ShippingOrderDetailId=t.ShippingOrderDetailId
                };
                result.Add(model);
            });
            return result;
        }

        public virtual EntityList<ShippingNoticeDtlRecord> GetDtlRecodeByPId(double parentId, IList<OrderInfo> orderInfos, PagingInfo pagingInfo)
        {
            // parentId is a detail line Id here, so this returns the shipment records written for
            // that one line.
            var queryer = this.Query<ShippingNoticeDtlRecord>().Where(t => t.ShippingNoticeDetailId == parentId);
            queryer.OrderBy(orderInfos);
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Every line of the plan gets the same cancelQty and Cancel state whatever its current
        /// state; with no lines, an empty list is saved.
        /// </summary>
        public virtual void Close(double planId, decimal cancleQty)
        {
            var details = this.Query<ShippingNoticeDetail>().Where(t => t.NoticePlanId == planId).ToList();
            details.ForEach(t =>
            {
                t.CancelQty = cancleQty;
                t.LineState = LineState.Cancel;
            });
            RepositoryFactory.Save(details);
        }

        public virtual EntityList<ShippingNoticeDetail> GetDetailsByPlanIds(List<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            // Duplicate ids are removed before they go into the Contains filter.
            ids = ids.Distinct().ToList();
            var details = this.Query<ShippingNoticeDetail>().Where(t => ids.Contains(t.NoticePlanId)).ToList(eagerLoadOptions: eagerLoadOptions);
            return details;
        }

        public virtual ShippingNoticeDetail GetBySoDtlId(double soDtlId, EagerLoadOptions eagerLoadOptions = null)
        {
            return this.Query<ShippingNoticeDetail>().Where(t => t.ShippingOrderDetailId == soDtlId).FirstOrDefault(eagerLoadOptions: eagerLoadOptions);
        }

        public virtual EntityList<ShippingNotice> GetBySubId(double soDetailId, EagerLoadOptions eagerLoadOptions = null)
        {
            // Returns the notices that own at least one non-cancelled line linked to the given
            // shipping order detail.
            var shippingNotice = this.Query<ShippingNotice>()
                           .Exists<ShippingNoticeDetail>((a, b) => b.Where(x => x.ShippingNoticeId == a.Id && x.ShippingOrderDetailId == soDetailId && x.LineState != LineState.Cancel))
                           .ToList(eagerLoadOptions: eagerLoadOptions);
            return shippingNotice;
        }

        public virtual void ShippingDetails(double[] ids)
        {
            // Only lines still in Shipping state are loaded, so ids that are already shipped or
            // cancelled are ignored; the parent notice is eager loaded for the department check
            // and the state roll-up below.
            var data = this.Query<ShippingNoticeDetail>().Where(t => ids.Contains(t.Id)).Where(t => t.LineState == LineState.Shipping)
                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(ShippingNoticeDetail.ShippingNoticeProperty));

            // If any loaded line belongs to a notice whose SalesDepartment equals this literal,
            // nothing is written and a ValidationException tells the user to use the domestic
            // shipping page.
            if (data.Select(t => t.ShippingNotice).Any(t => t.SalesDepartment == "国内销售部")) throw new ValidationException("国内销售部请到国内发货功能页面进行发货");

            var sos = AppRuntime.Service.Resolve<IShippingOrder>().GetSoDatas(data.Select(t => t.ShippingOrderNo).ToList());

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                if (data.Any())
                {
                    foreach (var item in data)
                    {
                        // The record is written before ShippingQty changes, so it holds the
                        // increment: with OutVmQty 10 and ShippingQty 4, the record shows 6 and
                        // the line then gets ShippingQty 10.
                        WriteRecrod(item, sos);
                        item.ShippingQty = item.OutVmQty;
                        // A line that has a cancelled quantity is treated as fully shipped once
                        // any quantity goes out.
                        if (item.CancelQty > 0)//有取消行的时候只要有一点数量出通知单完成  
                        {
                            item.LineState = LineState.Shiped;
                        }
                        else
                        { //没取消行
                            // Without cancellation, SaleOutQty 12 against ShippingQty 10 leaves
                            // the line PartShip; 10 against 10 makes it Shiped.
                            if (item.SaleOutQty > item.ShippingQty)
                            {
                                item.LineState = LineState.PartShip;
                            }
                            else
                            {
                                item.LineState = LineState.Shiped;
                            }
                        }
                    }
                    RepositoryFactory.Save(data);

                    var parents = data.Select(t => t.ShippingNotice);
                    var pIds = parents.Select(t => t.Id).Distinct();
                    // All lines of the affected notices are reloaded, not just the ones passed in,
                    // so each parent's state reflects every line it owns.
                    var details = this.Query<ShippingNoticeDetail>().Where(t => pIds.Contains(t.ShippingNoticeId)).ToList();
                    foreach (var parent in parents)
                    {
                        // Cancelled lines are ignored; when all of a notice's lines are cancelled,
                        // subs is empty and the notice ends up Shiped.
                        var subs = details.Where(x => x.ShippingNoticeId == parent.Id).Where(x => x.LineState != LineState.Cancel);
                        // Any line still in Shipping keeps the notice in Shipping; otherwise any
                        // line short of Shiped, such as PartShip, makes it PartShip.
                        if (subs.Any(x => x.LineState == LineState.Shipping))
                        {
                            parent.ShippingState = ShippingState.Shipping;
                        }
                        else if (subs.Any(x => x.LineState != LineState.Shiped))
                        {
                            parent.ShippingState = ShippingState.PartShip;
                        }
                        else
                        {
                            parent.ShippingState = ShippingState.Shiped;
                        }
                    }
                    RepositoryFactory.Save(parents.AsEntityList());
                }
                // Complete is reached even when no line qualified, so an empty selection just
                // commits nothing.
                scope.Complete();
            }
        }

        public virtual void ShipCancel(double[] ids)
        {

            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var data = this.Query<ShippingNoticeDetail>().Where(t => ids.Contains(t.Id)).ToList
                    (eagerLoadOptions: new EagerLoadOptions().LoadWith(ShippingNoticeDetail.ShippingNoticeProperty)) ?? throw new ValidationException("找不到详情数据。");

                EntityList<ShippingNotice> ShippingNoticeList = new EntityList<ShippingNotice>();
                foreach (var item in data)
                {
                    // Each selected line goes back to Shipping with ShippingQty 0 whatever its
                    // current state, and its parent is set to Shipping without checking the
                    // notice's other lines.
                    item.LineState = LineState.Shipping;
                    item.ShippingQty = 0;
                    var parent = item.ShippingNotice;
                    parent.ShippingState = ShippingState.Shipping;

                    ShippingNoticeList.Add(parent);
                }
                RepositoryFactory.Save(data);
                RepositoryFactory.Save(ShippingNoticeList);
                scope.Complete();
            }
        }

        /// <summary>
        /// Saves one record for the shipment; ErpSoNo stays null when sos has no entry with the
        /// line's ShippingOrderNo.
        /// </summary>
        private void WriteRecrod(ShippingNoticeDetail item, List<SoData> sos)
        {
            ShippingNoticeDtlRecord model = new ShippingNoticeDtlRecord()
            {
                ItemId = item.ItemId,
                SoNo = item.ShippingOrderNo,
                ErpSoNo = sos.FirstOrDefault(t => t.ShippingOrderNo == item.ShippingOrderNo)?.ErpNo,
                OutVmQty = item.OutVmQty - item.ShippingQty,
                ShippingQty = item.OutVmQty - item.ShippingQty,
                ShippingTime = DateTime.Now,
                Shiper = AppRuntime.Identity.Name,

                ShippingNoticeDetailId = item.Id
            };
            RepositoryFactory.Save(model);
        }
    }
}
