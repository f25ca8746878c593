/*
 * Keeps domestic shipping headers (ShippingInCn) and their detail lines in step with shipping
 * notice plans, sales-order details and packing records. Headers are keyed by customer, require
 * date and address. CreateShippingInCn and UpdateRequireDate both reuse a matching header or
 * generate a new one. CaculParentShippingState is the shared rule that rolls detail quantities up
 * into a header's shipping state, complete state and kitting flag, and UpdateRequireDate and
 * Shipping call it after changing lines. Shipping checks packing, submits delivery data, clears
 * pick quantities, stamps records and recomputes headers inside one transaction, then hands the
 * ERP upload and TMS push to AsyncHelper.InvokeSafe.
 */
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.Logging;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Common;
using CYVIVO.Common.Employees;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.ShipPlan.ShippingInCns.ViewModels;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Threading;
using CYVIVO.Core.Exceptions;
using CYVIVO.WMS.Shipment.Interfaces;

namespace CYVIVO.ShipPlan.ShippingInCns
{
    public class ShippingInCnController : DomainController
    {
        /// <summary>
        /// 修改某明细的需求时间；且检查当前和修改后的需求时间是否存在头数据，存在就合并到一起
        /// </summary>
        public virtual void UpdateRequireDate(UpdateRequireDateViewModel input)
        {
            // Ids is a comma-separated list of detail ids; a null, empty or whitespace value is
            // rejected before any parsing.
            if (string.IsNullOrWhiteSpace(input.Ids)) { throw new ValidationException("请选择要修改的明细".L10N()); }
            // Each part goes through double.Parse, so an empty part such as the one after a
            // trailing comma in "1,2," throws a FormatException rather than a validation message.
            var ids = input.Ids.Split(',').Select(t => double.Parse(t));
            // The header and packing records are eagerly loaded because the header becomes the
            // source and the records are re-pointed below.
            EntityList<ShippingInCnDetail> details = ids.SplitContains<ShippingInCnDetail, double>(tempIds =>
                        this.Query<ShippingInCnDetail>().Where(t => tempIds.Contains(t.Id))
                        .ToList(null, new EagerLoadOptions().LoadWith(ShippingInCnDetail.ShippingInCnProperty).LoadWith(ShippingInCnDetail.ShippingInCnRecordListProperty)));
            // If none of the ids match a detail, nothing is changed or saved.
            if (details.Any())
            {
                // The first detail's header serves as the source header for the whole selection.
                var source = details[0].ShippingInCn;
                // The target is an existing header for the same customer and address at the new
                // time, with its lines loaded for merging. If the new time equals the source's own
                // require date, the target can be the source header itself.
                var tartget = this.Query<ShippingInCn>().Where(t => t.CustomerId == source.CustomerId && t.RequireDate == input.Time && t.Address == source.Address).FirstOrDefault(new EagerLoadOptions().LoadWith(ShippingInCn.ShippingInCnDetailListProperty));
                var newHeader = false;
                if (tartget == null)
                {
                    newHeader = true;
                    // These initial states are provisional; for a new header they are replaced
                    // from the moved lines just below.
                    tartget = new ShippingInCn() { RequireDate = input.Time, Address = source.Address, CompleteState = CompleteState.No, CustomerId = source.CustomerId, ShippingState = ShippingState.OutVming };
                    tartget.GenerateId();
                }


                foreach (var item in details)
                {
                    // Moving a line means re-pointing the line and each of its packing records to
                    // the target header and taking the new require date.
                    item.ShippingInCnId = tartget.Id;
                    item.RequireDate = input.Time;
                    //修改装箱明细上的发运明细Id
                    item.ShippingInCnRecordList.ForEach(x => x.ShippingInCnId = tartget.Id);
                }

                if (newHeader)
                {
                    // A new header has only the moved lines, so its state is derived from them
                    // alone.
                    var parentShippingState = CaculParentShippingState(details);
                    tartget.ShippingState = parentShippingState.ShippingState;
                    tartget.CompleteState = parentShippingState.CompleteState;
                }
                else
                {
                    // Moved lines are added to the target's loaded lines so the recomputed state
                    // covers the merged set, e.g. 2 existing plus 3 moved gives 5 lines.
                    tartget.ShippingInCnDetailList.AddRange(details);
                    var parentShippingState = CaculParentShippingState(tartget.ShippingInCnDetailList);
                    tartget.ShippingState = parentShippingState.ShippingState;
                    tartget.CompleteState = parentShippingState.CompleteState;
                    tartget.IsKitting = parentShippingState.IsKitting;
                }

                // The target save, the line saves and the source update or delete commit together
                // or not at all.
                using (var trans = DbAccesserFactory.TransactionScope())
                {
                    RepositoryFactory.Save(tartget);
                    RepositoryFactory.Save(details);
                    // This runs after the saves, so the query may already show the moved lines
                    // under the target. Unless the target is the source header itself, they are
                    // filtered out by Id below, leaving only what stays on the source header.
                    var sorceDetails = this.Query<ShippingInCnDetail>().Where(t => t.ShippingInCnId == source.Id).ToList(null, null);

                    var detailIds = details.Select(t => t.Id);
                    var sourceDetails = sorceDetails.Where(t => tartget.Id == source.Id || !detailIds.Contains(t.Id));
                    // The source header's state is recomputed from only the lines that stay with
                    // it.
                    if (sourceDetails.Any())
                    {
                        var parentShippingState = CaculParentShippingState(sourceDetails.AsEntityList());
                        source.ShippingState = parentShippingState.ShippingState;
                        source.CompleteState = parentShippingState.CompleteState;
                        source.IsKitting = parentShippingState.IsKitting;
                    }
                    // When every line of the source was moved, e.g. 3 of 3, the emptied source
                    // header row is deleted with a direct SQL statement; otherwise it is saved
                    // with its recomputed state.
                    if (sourceDetails.Any())
                        RepositoryFactory.Save(source);
                    else
                        DbAccesserFactory.Create().ExecuteNonQuery(string.Format("DELETE FROM SHIPPING_IN_CN WHERE ID = {0}", source.Id), CommandType.Text);
                    trans.Complete();
                }
            }
        }

        /// <summary>
        /// 生成发运信息（发运单和发运单明细）
        /// </summary>
        public virtual ShippingInCn CreateShippingInCn(SoDetailData entity, ShippingNoticePlan plan)
        {
            // Without a delivery date or a customer no header key can be formed, so no records are
            // written and null is returned.
            if (plan.DeliveryDate == null)
            {
                return null;
            }

            if (!plan.CustomerId.HasValue)
            {
                return null;
            }

            // A non-blank e-tailer address takes precedence over the plan address and becomes part
            // of the header key.
            var address = string.IsNullOrWhiteSpace(plan.ETailerAddress?.Trim()) ? plan.Address : plan.ETailerAddress;
            double? custormer = plan.CustomerId;
            //头数据
            var shippingCnLine = DB.Query<ShippingInCn>().Where(t => t.RequireDate == plan.DeliveryDate && t.CustomerId == custormer && t.Address == address).FirstOrDefault();

            // No header matches this date, customer and address, so a new one is created with a
            // generated id.
            if (shippingCnLine == null)
            {
                shippingCnLine = new ShippingInCn()
                {
                    RequireDate = plan.DeliveryDate.Value,
                    Address = address,
                    CustomerId = (double)custormer,
                    ShippingState = ShippingState.OutVming
                };
                shippingCnLine.GenerateId();
            }
            // Whether found or new, the header is reset to not complete and OutVming, because a
            // fresh unshipped line is being added to it.
            shippingCnLine.CompleteState = CompleteState.No;
            shippingCnLine.ShippingState = ShippingState.OutVming;

            // The header is saved before the detail that references its id.
            RepositoryFactory.Save(shippingCnLine);

            //明细数据
            var shippingLineDetail = new ShippingInCnDetail
            {
                ShippingInCnId = shippingCnLine.Id,
                SaleOrderLineNo = plan.SaleOrderLineNo,
                SaleOrderNo = plan.SaleOrderNo,
                ShippingNoticePlanId = plan.Id,
                ShippingOrderId = entity.ShippingOrderId,
                ShippingOrderNo = entity.ShippingOrderNo,
                ShippingOrderDetailId = entity.Id,
                LineState = LineState.OutVming,
                RequireQty = entity.ExceptQty,
                RequireDate = plan.DeliveryDate.Value,
                ShippingDate = plan.DeliveryDate.Value,
                ItemId = entity.ItemId,
                ProductType = entity.ProductType,
                Remark = plan.Remark,
                DtlRemark = plan.DtlRemark
            };
            shippingLineDetail.GenerateId();
            RepositoryFactory.Save(shippingLineDetail);
            // The new detail is added to the in-memory list after it has been saved, so the
            // returned header carries it for the caller.
            shippingCnLine.ShippingInCnDetailList.Add(shippingLineDetail);
            return shippingCnLine;
        }

        public virtual (ShippingState ShippingState, CompleteState CompleteState, CompleteState IsKitting) CaculParentShippingStateByCnId(double shippingCnId)
        {
            // All lines of the header are loaded, whatever their state, because the roll-up checks
            // some rules against cancelled and shipped lines too.
            var allDetails = this.Query<ShippingInCnDetail>().Where(t => t.ShippingInCnId == shippingCnId).ToList(null, null);
            return CaculParentShippingState(allDetails);
        }

        /// <summary>
        /// 根据明细计算发运单上的发运状态、完成状态
        /// </summary>
        public virtual (ShippingState ShippingState, CompleteState CompleteState, CompleteState IsKitting) CaculParentShippingState(EntityList<ShippingInCnDetail> allDetails)
        {
            // details holds only active lines (neither cancelled nor shipped); allDetails keeps
            // every line. The checks below run in order, and a later match overwrites the result
            // of an earlier one.
            var details = allDetails.Where(t => t.LineState != LineState.Cancel).Where(t => t.LineState != LineState.Shiped);
            ShippingState parentShippingState = ShippingState.OutVming;
            var parentCompleteState = CompleteState.No;
            var isKitting = CompleteState.No;
            var pickDetails = details.Where(t => t.PickQty > 0);
            if (pickDetails.Any())
            {
                // Shipping/Yes is set when at least one active line has been picked and every
                // picked line is fully repacked, e.g. pick 5 with repacked 5.
                if (pickDetails.All(t => t.PickQty == t.RePakingQty))
                {
                    parentShippingState = ShippingState.Shipping;
                    parentCompleteState = CompleteState.Yes;
                }
            }

            // This test runs over every line, cancelled and shipped ones included, and checks
            // whether cancelled plus shipped equals the required quantity.
            if (allDetails.All(t => t.CancelQty.GetValueOrDefault() + t.ShippingQty.GetValueOrDefault() == t.RequireQty))
            {
                parentShippingState = ShippingState.Cancel;
                parentCompleteState = CompleteState.No;
                isKitting = CompleteState.No;
            }

            // Shiped/Yes/Yes is set when every active line is covered by cancelled plus shipped,
            // e.g. required 10, shipped 4, cancelled 6. All is true on an empty sequence, so a
            // header with no active lines also lands here.
            if (details.All(t => t.CancelQty.GetValueOrDefault() + t.ShippingQty.GetValueOrDefault() == t.RequireQty))
            {
                parentShippingState = ShippingState.Shiped;
                parentCompleteState = CompleteState.Yes;
                isKitting = CompleteState.Yes;
            }

            // Kitting is Yes when every active line is fully repacked and pick plus cancelled plus
            // shipped covers the requirement, e.g. required 10, shipped 3, picked and repacked 7.
            // Two null quantities compare as equal.
            if (details.All(t => t.PickQty == t.RePakingQty && t.PickQty.GetValueOrDefault() + t.CancelQty.GetValueOrDefault() + t.ShippingQty.GetValueOrDefault() == t.RequireQty))
            {
                isKitting = CompleteState.Yes;
            }


            return (parentShippingState, parentCompleteState, isKitting);
        }


        public virtual EntityList<ShippingInCnRecordViewModel> GetRecordList(double parentId, PagingInfo pagingInfo)
        {
            // parentId is matched against ShippingInCnDetailId, so it is a detail id. Item and
            // employee are left-joined only to supply codes and names, and results are ordered by
            // box name descending before paging.
            return this.Query<ShippingInCnRecordViewModel>()
                .LeftJoin<Item>((a, b) => a.ItemId == b.Id)
                .LeftJoin<Employee>((a, b) => a.EmployeeId == b.Id)
                .Select((a, b, c) => new { a.Id, Employee_Id = a.EmployeeId, Employee_Name = c.Name, Item_Code = b.Code, Item_Id = a.ItemId, Item_Name = b.Name, Box_Name = a.BoxName, Box_Id = a.BoxId, Box_Code = a.BoxCode, Shipping_In_Cn_Detail_Id = a.ShippingInCnDetailId, Shipping_Qty = a.ShippingQty, Shipping_Time = a.ShippingTime, Shipping_Order_No = a.ShippingOrderNo, Re_Packing_No = a.RePackingNo })
                .OrderByDescending(t => t.BoxName)
                .Where(t => t.ShippingInCnDetailId == parentId)
                .ToList(pagingInfo);
        }

        /// <summary>
        /// 发货
        /// </summary>
        public virtual void Shipping(double[] ids)
        {
            // The ids are header ids, and at least one is required.
            if (!ids.Any())
                throw new ValidationException("请选择要发货的单据");
            // Only active lines with a positive pick quantity are shipped, and their packing
            // records are loaded along with them.
            var details = this.Query<ShippingInCnDetail>().Where(t => ids.Contains(t.ShippingInCnId)).Where(t => t.LineState != LineState.Cancel).Where(t => t.LineState != LineState.Shiped).Where(t => t.PickQty > 0).ToList(null, new EagerLoadOptions().LoadWith(ShippingInCnDetail.ShippingInCnRecordListProperty));
            // A single picked line that is not fully repacked blocks the whole batch.
            if (details.Any(t => t.PickQty.GetValueOrDefault() != t.RePakingQty.GetValueOrDefault()))
                throw new ValidationException("请装箱完成再发货");

            // Only records without a shipping time belong to this shipment; these are the ones
            // later stamped and pushed to TMS.
            var records = details.SelectMany(t => t.ShippingInCnRecordList).Where(t => !t.ShippingTime.HasValue);
            //发送发运单出库
            var repackingIds = records.Where(t => t.RePackingId.HasValue).Select(t => t.RePackingId.Value).Distinct();

            var repacking = AppRuntime.Service.Resolve<IRePackingListService>().GetPackingListById(repackingIds.ToArray(), false);
            // Within each header, the repacking lists used by its lines must all share one require
            // date; two different dates reject the whole call.
            foreach (var item in ids)
            {
                var inCnDetails = details.Where(t => t.ShippingInCnId == item);
                var records1 = repacking.Where(t => inCnDetails.SelectMany(x => x.ShippingInCnRecordList).Where(x => x.RePackingId.HasValue).Select(x => x.RePackingId.Value).Distinct().Contains(t.Id));
                if (records1.Select(t => t.RequireDate).Distinct().Count() > 1)
                    throw new ValidationException("不能同时发货多个需求时间的装箱数据，请调整后重新发货");
            }

            var soDtls = AppRuntime.Service.Resolve<IShippingOrder>().GetSoDetailByIds(details.Select(t => t.ShippingOrderDetailId).ToList());
            List<SubmitDeliverySoData> submitData = new List<SubmitDeliverySoData>();
            using (var trans = DbAccesserFactory.TransactionScope())
            {
                if (details.Any())
                {
                    //不处理
                    var markSoDtls = soDtls.Where(t => t.MarkVal == 1);
                    if (markSoDtls.Any())
                    {
                        var param = MakParam(details, markSoDtls, 1);
                        AppRuntime.Service.Resolve<IShipmentService>().DeliverySoData(param, false);
                        submitData.AddRange(param);
                    }
                    //强制处理
                    var forceSoDtls = soDtls.Where(t => t.MarkVal == 0);
                    if (forceSoDtls.Any())
                    {
                        var param = MakParam(details, forceSoDtls, 2);
                        AppRuntime.Service.Resolve<IShipmentService>().DeliverySoData(param, false);
                        submitData.AddRange(param);
                    }

                    var shippingDtlIds = details.Select(x => x.Id);
                    // The shipped lines are read again from the database, then saved with pick and
                    // repacking quantities cleared so they no longer count as picked or repacked.
                    var allShippingDtl = this.Query<ShippingInCnDetail>().Where(t => shippingDtlIds.Contains(t.Id)).ToList(null, null);
                    allShippingDtl.ForEach(t =>
                    {
                        t.PickQty = null;
                        t.RePakingQty = null;
                    });
                    RepositoryFactory.Save(allShippingDtl);

                    // Every unstamped record of the shipped lines is stamped in bulk with the
                    // current time and the current identity.
                    DB.Update<ShippingInCnRecord>().Where(t => t.ShippingTime == null && shippingDtlIds.Contains(t.ShippingInCnDetailId)).Set(t => t.ShippingTime, DateTime.Now).Set(t => t.EmployeeId, AppRuntime.IdentityId).Execute();

                    //重新计算发运单的状态
                    foreach (var item in details.GroupBy(t => t.ShippingInCnId))
                    {
                        //重新计算发运单的状态
                        var parentShippingState = CaculParentShippingStateByCnId(item.Key);
                        DB.Update<ShippingInCn>().Where(t => t.Id == item.Key).Set(t => t.ShippingState, parentShippingState.ShippingState).Set(t => t.CompleteState, parentShippingState.CompleteState).Set(t => t.IsKitting, parentShippingState.IsKitting).Execute();
                    }
                    trans.Complete();
                }
                else
                    throw new ValidationException("没有需要发货的明细");

                if (submitData.Any())
                {
                    AsyncHelper.InvokeSafe(() =>
                    {
                        // Only sales-order details submitted with handling way 1 are passed as the
                        // forced list, while soIds covers the orders of all fetched sales-order
                        // details.
                        var handlingWayList = submitData.Where(p => p.HandlingWay.GetValueOrDefault() == 1).Select(p => p.SoDtlId).Distinct().ToList();
                        var soIds = soDtls.Select(t => t.ShippingOrderId).ToList();
                        LogManager.Logger.Info($"发运单发货soIds:{string.Join(",", soIds)},forceSoDtlIds:{string.Join(",", handlingWayList)}");
                        AppRuntime.Service.Resolve<IShipmentService>().ShippingOrderUploadErp(soIds, handlingWayList);
                    });
                }
            }

            AsyncHelper.InvokeSafe(() =>
            {
                // The TMS push carries the ids of the records that had no shipping time when the
                // lines were loaded, with the action "ADD".
                if (records.Any())
                {
                    AppRuntime.Service.Resolve<IRePackingListService>().ShippingInCnPushToTms(records.Select(t => t.Id).ToList(), "ADD");
                }
            });
        }

        /// <summary>
        /// Builds one submission per sales-order detail. The handling way is set only when the
        /// matching line is fully repacked yet does not complete the requirement, e.g. required 10,
        /// picked and repacked 6, nothing shipped or cancelled, gives 6 ≠ 10 and so the given
        /// handway; otherwise it stays null.
        /// </summary>
        private static List<SubmitDeliverySoData> MakParam(EntityList<ShippingInCnDetail> details, IEnumerable<SoDetailData> dtlData, int handway)
        {
            List<SubmitDeliverySoData> param = new List<SubmitDeliverySoData>();
            foreach (var item in dtlData)
            {
                int? handlingWay = null;
                // The shipping line is matched by sales-order detail id, and the first match is
                // used.
                var detail = details.Where(t => t.ShippingOrderDetailId == item.Id).FirstOrDefault();
                //满足条件的用强制处理方式
                if (detail != null
                    && detail.PickQty == detail.RePakingQty
                    && (detail.PickQty + detail.ShippingQty.GetValueOrDefault() + detail.CancelQty.GetValueOrDefault()) != detail.RequireQty)
                {
                    handlingWay = handway;
                }
                param.Add(new SubmitDeliverySoData()
                {
                    HandlingWay = handlingWay,
                    SoDtlId = item.Id,
                    SoId = item.ShippingOrderId
                });
            }
            return param;
        }
            /// <summary>
        /// 按条件分页查询国内装箱单
        /// </summary>
        public virtual EntityList<ShippingInCn> GetPager(ShippingInCnCriteria criteria)
        {
            // Each filter applies only when its criterion is set, so an empty criteria object
            // pages over all headers.
            var query = this.Query<ShippingInCn>();
            if (criteria.CustomerId.HasValue)
            {
                query.Where(p => p.CustomerId == criteria.CustomerId.Value);
            }
            // Both ends of the require-date range are inclusive, and either end may be given
            // alone.
            if (criteria.RequireDateRange?.BeginValue != null)
            {
                var begin = criteria.RequireDateRange.BeginValue.Value;
                query.Where(p => p.RequireDate >= begin);
            }
            if (criteria.RequireDateRange?.EndValue != null)
            {
                var end = criteria.RequireDateRange.EndValue.Value;
                query.Where(p => p.RequireDate <= end);
            }
            if (criteria.CompleteState.HasValue)
            {
                query.Where(p => p.CompleteState == criteria.CompleteState.Value);
            }
            if (criteria.IsKitting.HasValue)
            {
                query.Where(p => p.IsKitting == criteria.IsKitting.Value);
            }
            if (criteria.ShippingState.HasValue)
            {
                query.Where(p => p.ShippingState == criteria.ShippingState.Value);
            }
            if (criteria.PlanNo.IsNotEmpty())
            {
                // 按明细所属发货计划单号过滤表头
                var planIds = this.Query<ShippingNoticePlan>().Where(p => p.No.Contains(criteria.PlanNo)).ToList().Select(p => p.Id).ToList();
                // With no plan matching the number, cnIds is left empty, so the header filter then
                // matches no rows.
                var cnIds = planIds.Count == 0 ? new List<double>()
                    : this.Query<ShippingInCnDetail>().Where(p => planIds.Contains(p.ShippingNoticePlanId)).ToList().Select(p => p.ShippingInCnId).Distinct().ToList();
                query.Where(p => cnIds.Contains(p.Id));
            }
            // Sorting is applied before paging, and view properties are eagerly loaded for
            // display.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
