/*
 * Reads planning-load rows from four database views and turns them into APLoadingData objects for
 * the simulation, offered as a row count, as a list, or as a GZip-compressed string. The four
 * families are arranged, arranged PO, unarranged and unarranged PO loading. In each family, the
 * Count method and the list method call the same query builder with the same resource or factory
 * ids and time window, so a count taken before paging matches the rows the list method can return.
 * A list method runs that query, orders and pages it when paging info is given, maps each row
 * through the ToAPLoadingData overload for its view type, and marks the results saved. Each Zip
 * method wraps the matching list method. Only arranged loadings also gather sub-resource rows by
 * plan task id and attach them to each result.
 */
using CYVIVO;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using OrderState = CYVIVO.APS.Common.Schedulings.ProcessTechOrderState;
using SchedulingState = CYVIVO.APS.Common.Schedulings.ProcessTechOrderState;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public partial class APLoadingController : DomainController
    {
        /// <summary>
        /// Returns the sub-resource rows for the given plan task ids by handing the id list to
        /// SplitContains, which runs the lambda with sets of ids (tmpIds) and returns the combined
        /// PlanTaskSubResData rows.
        /// </summary>
        protected virtual List<PlanTaskSubResData> GetPlanTaskSubResList(List<string> planTaskIds)
        {
            var planSubResInfos = planTaskIds.SplitContains<PlanTaskSubResData, string>(tmpIds =>
           {
               // Only PlanTaskId and SubResourceId are projected, so nothing else of
               // PlanTaskSubRes is read. The anonymous rows are then converted to
               // PlanTaskSubResData through ToList<PlanTaskSubResData>, and the trailing ToList
               // turns that into the plain List the lambda must return.
               return this.Query<PlanTaskSubRes>()
                          .Where(p => tmpIds.Contains(p.PlanTaskId))
                          .Select(p => new
                          {
                              PlanTaskId = p.PlanTaskId,
                              SubResourceId = p.SubResourceId
                          }).ToList<PlanTaskSubResData>().ToList();
           });
            return planSubResInfos;
        }

        /// <summary>
        /// Counts the whole unpaged query that GetArrangeLoading pages, so callers can size their
        /// paging from the result.
        /// </summary>
        public virtual int GetArrangeLoadingCount(List<double> resIds, DateTime startTime, DateTime endTime)
        {
            var tmpLoadings = GetArrangeLoadingQuery(resIds, startTime, endTime);
            var count = tmpLoadings.Count();
            return count;
        }

        /// <summary>
        /// Builds arranged loadings for the given resources and time window and attaches each
        /// loading's sub-resources. The sub-resource lookup is limited to the ids of the rows
        /// actually returned, so with paging only the current page's sub-resources are fetched.
        /// </summary>
        public virtual List<APLoadingData> GetArrangeLoading(List<double> resIds, DateTime startTime, DateTime endTime, PagingInfo pagInfo)
        {
            var aplDatas = new List<APLoadingData>();
            var tmpLoadings = GetArrangeLoadingQuery(resIds, startTime, endTime);
            EntityList<APArrangeLoadingViewModel> loadings = null;
            // With no paging info the whole result is taken in query order. With paging info the
            // query is ordered first, so that ToList(pagInfo) cuts each page from a defined order.
            if (pagInfo == null)
                loadings = tmpLoadings.ToList();
            else
                loadings = tmpLoadings.OrderBy(p => p.StartTime)
                                       .OrderBy(p => p.ResId)
                                       .ToList(pagInfo);

            // The Id of each arranged loading row is used as the plan task id when its
            // sub-resource rows are looked up.
            var proOrderIds = loadings.Select(p => p.Id).ToList();

            var taskSubResDatas = GetPlanTaskSubResList(proOrderIds);
            // Groups the sub-resource rows by plan task so that each loading takes one dictionary
            // lookup. For example, rows (A,r1), (A,r2) and (B,r3) become A→[r1,r2] and B→[r3].
            var planSubResGDict = taskSubResDatas.GroupBy(p => p.PlanTaskId).ToDictionary(g => g.Key, g => g.ToList());

            APLoadingData aPLoadingData = null;
            List<PlanTaskSubResData> planSubRes = null;
            foreach (var loading in loadings)
            {
                aPLoadingData = ToAPLoadingData(loading);
                // A loading with no sub-resource rows is returned with its PlanTaskSubResList left
                // as the new object created it.
                if (planSubResGDict.TryGetValue(loading.Id, out planSubRes))
                {
                    foreach (var tmpRes in planSubRes)
                    {
                        aPLoadingData.PlanTaskSubResList.Add(tmpRes);
                    }
                }
                aplDatas.Add(aPLoadingData);
            }
            // Runs only after every field and sub-resource has been set, so no setter is applied
            // after the mark.
            aplDatas.ForEach(p => p.MarkSaved());
            return aplDatas;
        }

        /// <summary>
        /// pagInfo defaults to null, so a call without it compresses every matching loading rather
        /// than one page.
        /// </summary>
        public virtual string GetZipArrangeLoading(List<double> resIds, DateTime startTime, DateTime endTime, PagingInfo pagInfo = null)
        {
            var aplDatas = GetArrangeLoading(resIds, startTime, endTime, pagInfo);
            var desData = aplDatas.GZipCompressString();
            return desData;
        }

        /// <summary>
        /// Counts the unpaged arranged-PO query that GetArrangePoLoading pages.
        /// </summary>
        public virtual int GetArrangePoLoadingCount(List<double> resIds, DateTime startTime, DateTime endTime)
        {
            var tmpLoadings = GetArrangePoLoadingQuery(resIds, startTime, endTime);
            var count = tmpLoadings.Count();
            return count;
        }

        /// <summary>
        /// Pages in ProcessTechOrderId order when paging info is given, and does not attach
        /// sub-resources.
        /// </summary>
        public virtual List<APLoadingData> GetArrangePoLoading(List<double> resIds, DateTime startTime, DateTime endTime, PagingInfo pageInfo)
        {
            var aplDatas = new List<APLoadingData>();
            var tmpLoadings = GetArrangePoLoadingQuery(resIds, startTime, endTime);
            EntityList<APPoLoadingViewModel> loadings = null;
            if (pageInfo == null)
                loadings = tmpLoadings.ToList();
            else
                loadings = tmpLoadings.OrderBy(p => p.ProcessTechOrderId).ToList(pageInfo);

            APLoadingData aPLoadingData = null;
            foreach (var loading in loadings)
            {
                aPLoadingData = ToAPLoadingData(loading);
                // The PO overload of ToAPLoadingData leaves IsScheduling unset, so the arranged
                // caller sets it to true here.
                aPLoadingData.IsScheduling = true;
                aplDatas.Add(aPLoadingData);
            }
            aplDatas.ForEach(p => p.MarkSaved());
            return aplDatas;
        }

        /// <summary>
        /// Compresses the arranged-PO list; with the default null paging, all matching rows are
        /// included.
        /// </summary>
        public virtual string GetZipArrangePoLoading(List<double> resIds, DateTime startTime, DateTime endTime, PagingInfo pagInfo = null)
        {
            var aplDatas = this.GetArrangePoLoading(resIds, startTime, endTime, pagInfo);
            var desData = aplDatas.GZipCompressString();
            return desData;
        }

        /// <summary>
        /// Counts the unpaged unarranged query for the given factories and window.
        /// </summary>
        public virtual int GetUnArrangeLoadingCount(List<double> facotryIds, DateTime startTime, DateTime endTime)
        {
            var tmpLoadings = GetUnArrangeLoadingQuery(facotryIds, startTime, endTime);
            var count = tmpLoadings.Count();
            return count;
        }

        /// <summary>
        /// Maps unarranged rows and pages them in ProcessTechOrderId order when paging info is
        /// given.
        /// </summary>
        public virtual List<APLoadingData> GetUnArrangeLoading(List<double> facotryIds, DateTime startTime, DateTime endTime, PagingInfo pageInfo)
        {
            var aplDatas = new List<APLoadingData>();
            var tmpLoadings = GetUnArrangeLoadingQuery(facotryIds, startTime, endTime);
            EntityList<APUnArrangeLoadingViewModel> loadings = null;
            if (pageInfo == null)
                loadings = tmpLoadings.ToList();
            else
                loadings = tmpLoadings.OrderBy(p => p.ProcessTechOrderId).ToList(pageInfo);

            APLoadingData aPLoadingData = null;
            foreach (var loading in loadings)
            {
                aPLoadingData = ToAPLoadingData(loading);
                // Replaces the process state copied from the view with UnStart, so every
                // unarranged loading returned here starts unstarted whatever state the view holds.
                aPLoadingData.ProcessOrderState = (int)OrderState.UnStart;
                aplDatas.Add(aPLoadingData);
            }
            aplDatas.ForEach(p => p.MarkSaved());
            return aplDatas;
        }

        /// <summary>
        /// Overload keyed by product order ids instead of factories and a time window. It applies
        /// no paging or ordering and returns every qualifying process row of those orders.
        /// </summary>
        public virtual List<APLoadingData> GetUnArrangeLoading(List<double> poIds)
        {
            var aplDatas = new List<APLoadingData>();

            // Keeps rows of the given product orders whose process state is neither BeFinished nor
            // UnSchedule and whose Amount is positive. OrderState and SchedulingState both alias
            // ProcessTechOrderState, so both tests compare against the same enum.
            var loadings = this.Query<APUnArrangeLoadingViewModel>()
                                  .Where(p => poIds.Contains(p.ProductOrderId)
                                           && p.ProcessOrderState != OrderState.BeFinished 
                                           && p.ProcessOrderState != SchedulingState.UnSchedule
                                           && (p.Amount > 0))
                                  .ToList();

            APLoadingData aPLoadingData = null;
            foreach (var loading in loadings)
            {
                aPLoadingData = ToAPLoadingData(loading);
                // As in the paged overload, the returned state is forced to UnStart after mapping.
                aPLoadingData.ProcessOrderState = (int)OrderState.UnStart;
                aplDatas.Add(aPLoadingData);
            }
            aplDatas.ForEach(p => p.MarkSaved());
            return aplDatas;
        }

        /// <summary>
        /// Compresses the unarranged list for the factories and window; without paging info the
        /// whole result is included.
        /// </summary>
        public virtual string GetZipUnArrangeLoading(List<double> facotryIds, DateTime startTime, DateTime endTime, PagingInfo pageInfo = null)
        {
            var aplDatas = this.GetUnArrangeLoading(facotryIds, startTime, endTime, pageInfo);
            var desData = aplDatas.GZipCompressString();
            return desData;
        }

        /// <summary>
        /// Counts the unpaged unarranged-PO query that GetUnArrangePoLoading pages.
        /// </summary>
        public virtual int GetUnArrangePoLoadingCount(List<double> facotryIds, DateTime startTime, DateTime endTime)
        {
            var tmpLoadings = GetUnArrangePoLoadingQuery(facotryIds, startTime, endTime);
            var count = tmpLoadings.Count();
            return count;
        }

        /// <summary>
        /// Shares APPoLoadingViewModel and its mapping with the arranged-PO path. Only the query
        /// builder and the IsScheduling flag set below differ.
        /// </summary>
        public virtual List<APLoadingData> GetUnArrangePoLoading(List<double> facotryIds, DateTime startTime, DateTime endTime, PagingInfo pageInfo)
        {
            var aplDatas = new List<APLoadingData>();
            var tmpLoadings = GetUnArrangePoLoadingQuery(facotryIds, startTime, endTime);
            EntityList<APPoLoadingViewModel> loadings = null;
            if (pageInfo == null)
                loadings = tmpLoadings.ToList();
            else
                loadings = tmpLoadings.OrderBy(p => p.ProcessTechOrderId).ToList(pageInfo);

            APLoadingData aPLoadingData = null;
            foreach (var loading in loadings)
            {
                aPLoadingData = ToAPLoadingData(loading);
                // Marks these PO loadings as not scheduled, the counterpart of the true set in
                // GetArrangePoLoading.
                aPLoadingData.IsScheduling = false;
                aplDatas.Add(aPLoadingData);
            }
            aplDatas.ForEach(p => p.MarkSaved());
            return aplDatas;
        }

        /// <summary>
        /// Compresses the unarranged-PO list; the default null paging includes every matching row.
        /// </summary>
        public virtual string GetZipUnArrangePoLoading(List<double> facotryIds, DateTime startTime, DateTime endTime, PagingInfo pageInfo = null)
        {
            var aplDatas = this.GetUnArrangePoLoading(facotryIds, startTime, endTime, pageInfo);
            var desData = aplDatas.GZipCompressString();
            return desData;
        }

        /// <summary>
        /// Copies order-level and process-level fields from an unarranged view row. This overload
        /// sets IsScheduling to false itself and substitutes defaults for a missing resource group
        /// and an empty order group.
        /// </summary>
        private APLoadingData ToAPLoadingData(APUnArrangeLoadingViewModel data)
        {
            var aData = new APLoadingData();
            aData.ProductOrderId = data.ProductOrderId;
            aData.ProductOrderCode = data.ProductOrderCode;
            aData.SaleNo = data.SaleNo;
            aData.ItemId = data.ItemId;
            aData.ModelId = data.ModelId;
            aData.NodeNumber = data.NodeNumber;
            aData.CustomerId = data.CustomerId;
            aData.Qty = data.Qty;
            aData.OrderState = (int)data.OrderState;
            aData.SuggestStart = data.SuggestStart;
            aData.SuggestEnd = data.SuggestEnd;
            aData.RawMaterialDate = data.RawMaterialDate;
            aData.RequireDelivery = data.RequireDelivery;
            aData.PromiseDelivery = data.PromiseDelivery;
            aData.Priority = data.Priority;
            aData.AssignBasis = data.AssignBasis;
            aData.TopOrderId = data.TopOrderId;
            aData.TopOrderCode = data.TopOrderCode;
            aData.FacotryId = data.FactoryId;
            aData.AppointFactoryId = data.AppointFactoryId;
            aData.ReviewStatus = data.ReviewStatus;
            aData.OrderType = data.OrderType;
            aData.RealStatus = data.RealStatus;
            aData.IsLocked = data.IsLocked;
            aData.ArrivalDate = data.ArrivalDate;
            aData.OrderGroup = data.OrderGroup;
            aData.IntervalDays = data.IntervalDays;

            aData.ProcessTechOrderId = data.ProcessTechOrderId;
            aData.ProcessItemId = data.ProcessItemId;
            aData.ProcessModelId = data.ProcessModelId;
            aData.ProcessTechTypeId = data.ProcessTechTypeId;
            aData.ProcessTechId = data.ProcessTechId;
            aData.ProcessTechOrderCode = data.ProcessTechOrderCode;
            aData.Amount = data.Amount;
            // A null resource group becomes -1, so the non-null target always carries a value and
            // -1 marks "no group".
            aData.ResourceGroupId = data.ResourceGroupId ?? -1;
            aData.ProcessOrderState = (int)data.ProcessOrderState;
            aData.ProcessSuggestStart = data.ProcessSuggestStart;
            aData.ProcessSuggestEnd = data.ProcessSuggestEnd;
            aData.ProcessRawMaterialDate = data.ProcessRawMaterialDate;
            aData.CruxCompleteDate = data.CruxCompleteDate;
            aData.NextProcessTechOrderId = data.NextProcessTechOrderId;
            aData.ProductRelation = data.ProductRelation;
            aData.IsBottleneck = data.IsBottleneck;
            aData.IsScheduling = false;

            // An order without a group is grouped under its own ProductOrderCode, so every result
            // has a non-empty OrderGroup.
            if (aData.OrderGroup.IsNullOrEmpty())
                aData.OrderGroup = data.ProductOrderCode;

            return aData;
        }

        /// <summary>
        /// Same field copy for PO view rows, except that IsScheduling is left to the caller and
        /// OrderGroup is not read from the view.
        /// </summary>
        private APLoadingData ToAPLoadingData(APPoLoadingViewModel data)
        {
            var aData = new APLoadingData();
            aData.ProductOrderId = data.ProductOrderId;
            aData.ProductOrderCode = data.ProductOrderCode;
            aData.SaleNo = data.SaleNo;
            aData.ItemId = data.ItemId;
            aData.ModelId = data.ModelId;
            aData.CustomerId = data.CustomerId;
            aData.Qty = data.Qty;
            aData.OrderState = (int)data.OrderState;
            aData.SuggestStart = data.SuggestStart;
            aData.SuggestEnd = data.SuggestEnd;
            aData.RawMaterialDate = data.RawMaterialDate;
            aData.RequireDelivery = data.RequireDelivery;
            aData.PromiseDelivery = data.PromiseDelivery;
            aData.Priority = data.Priority;
            aData.AssignBasis = data.AssignBasis;
            aData.TopOrderId = data.TopOrderId;
            aData.TopOrderCode = data.TopOrderCode;
            aData.FacotryId = data.FactoryId;
            aData.AppointFactoryId = data.AppointFactoryId;
            aData.ReviewStatus = data.ReviewStatus;
            aData.OrderType = data.OrderType;
            aData.RealStatus = data.RealStatus;
            aData.IsLocked = data.IsLocked;
            aData.ArrivalDate = data.ArrivalDate;
            aData.NodeNumber = data.NodeNumber;

            aData.ProcessTechOrderId = data.ProcessTechOrderId;
            aData.ProcessItemId = data.ProcessItemId;
            aData.ProcessModelId = data.ProcessModelId;
            aData.ProcessTechTypeId = data.ProcessTechTypeId;
            aData.ProcessTechId = data.ProcessTechId;
            aData.ProcessTechOrderCode = data.ProcessTechOrderCode;
            aData.Amount = data.Amount;
            aData.ResourceGroupId = data.ResourceGroupId ?? -1;
            aData.ProcessOrderState = (int)data.ProcessOrderState;
            aData.ProcessSuggestStart = data.ProcessSuggestStart;
            aData.ProcessSuggestEnd = data.ProcessSuggestEnd;
            aData.ProcessRawMaterialDate = data.ProcessRawMaterialDate;
            aData.CruxCompleteDate = data.CruxCompleteDate;
            aData.NextProcessTechOrderId = data.NextProcessTechOrderId;
            aData.ProductRelation = data.ProductRelation;
            aData.IntervalDays = data.IntervalDays;
            aData.IsBottleneck = data.IsBottleneck;

            // Because OrderGroup is not copied from this view, this sets it to ProductOrderCode
            // whenever the new object's group is empty.
            if (aData.OrderGroup.IsNullOrEmpty())
                aData.OrderGroup = data.ProductOrderCode;

            return aData;
        }

        /// <summary>
        /// Maps an arranged view row. It adds the scheduled slot (Start, End, ResID, SAM) and sets
        /// IsScheduling to true itself.
        /// </summary>
        private APLoadingData ToAPLoadingData(APArrangeLoadingViewModel data)
        {
            var aData = new APLoadingData();
            aData.ProductOrderId = data.ProductOrderId;
            aData.ProductOrderCode = data.ProductOrderCode;
            aData.SaleNo = data.SaleNo;
            aData.ItemId = data.ItemId;
            aData.ModelId = data.ModelId;
            aData.CustomerId = data.CustomerId;
            aData.Qty = data.Qty;
            aData.OrderState = (int)data.OrderState;
            aData.SuggestStart = data.SuggestStart;
            aData.SuggestEnd = data.SuggestEnd;
            aData.RawMaterialDate = data.RawMaterialDate;
            aData.RequireDelivery = data.RequireDelivery;
            aData.PromiseDelivery = data.PromiseDelivery;
            aData.Priority = data.Priority;
            aData.NodeNumber = data.NodeNumber;
            aData.AssignBasis = data.AssignBasis;
            aData.TopOrderId = data.TopOrderId;
            aData.TopOrderCode = data.TopOrderCode;
            aData.FacotryId = data.FactoryId;
            // AppointFactoryId is nullable on this view, and null becomes 0.
            aData.AppointFactoryId = data.AppointFactoryId ?? 0;
            aData.ReviewStatus = data.ReviewStatus;
            aData.OrderType = data.OrderType;
            aData.RealStatus = data.RealStatus;
            aData.IsLocked = data.IsLocked;
            aData.ArrivalDate = data.ArrivalDate;
            aData.OrderGroup = data.OrderGroup;

            aData.ProcessTechOrderId = data.ProcessTechOrderId;
            aData.ProcessItemId = data.ProcessItemId;
            aData.ProcessModelId = data.ProcessModelId;
            aData.ProcessTechTypeId = data.ProcessTechTypeId;
            aData.ProcessTechId = data.ProcessTechId;
            aData.ProcessTechOrderCode = data.ProcessTechOrderCode;
            aData.Amount = data.Amount;
            // As in the other mappings, a missing resource group becomes -1.
            aData.ResourceGroupId = data.ResourceGroupId ?? -1;
            aData.ProcessOrderState = (int)data.ProcessOrderState;
            aData.ProcessSuggestStart = data.ProcessSuggestStart;
            aData.ProcessSuggestEnd = data.ProcessSuggestEnd;
            aData.ProcessRawMaterialDate = data.ProcessRawMaterialDate;
            aData.CruxCompleteDate = data.CruxCompleteDate;
            aData.NextProcessTechOrderId = data.NextProcessTechOrderId;
            aData.ProductRelation = data.ProductRelation;
            aData.IntervalDays = data.IntervalDays;

            // The scheduled start and end and the resource id carry the slot already assigned to
            // this process order.
            aData.Start = data.StartTime;
            aData.End = data.EndTime;
            aData.IsScheduling = true;
            aData.ResID = data.ResId;
            aData.SAM = data.SAM;
            aData.IsBottleneck = data.IsBottleneck;

            // Falls back to ProductOrderCode when the copied OrderGroup is empty, matching the
            // other two mappings.
            if (aData.OrderGroup.IsNullOrEmpty())
                aData.OrderGroup = data.ProductOrderCode;

            return aData;
        }
    }
}
