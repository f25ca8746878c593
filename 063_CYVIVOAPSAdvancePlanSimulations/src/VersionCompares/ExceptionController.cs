/*
 * Finds production orders whose simulated schedule breaks a planning rule and returns their
 * loading records. GetAPLoadingData first narrows the records in DicLoadingData by customer text
 * and by exclusive date bounds. It then runs each rule the query enables, in a fixed order:
 * lateness against required delivery, gaps to linked orders beyond a tolerance, materials complete
 * after the suggested start, and linked-order date conflicts by relation type. Each rule sees only
 * records whose ProductOrderId no earlier rule has flagged, and the flagged ids are finally mapped
 * back to records in DicLoadingData.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.CSM.Customers;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations.ExceptionSearch;
namespace CYVIVO.APS.AdvancePlan.Simulations.VersionCompares
{
    public class ExceptionController
    {
        /// <summary>
        /// Loading records to search; only the values are read, the keys are not used here.
        /// </summary>
        public Dictionary<double,APLoadingData> DicLoadingData { get; set; }
        /// <summary>
        /// Customers used to turn the query's customer text into ids, which are matched against
        /// APLoadingData.CustomerId; only the values are read.
        /// </summary>
        public Dictionary<double, SimpleCustomerViewModel> DicCustomer { get; set; }
        /// <summary>
        /// Keeps the passed dictionaries by reference, so later changes to them show up in the next
        /// query.
        /// </summary>
        public ExceptionController(Dictionary<double, APLoadingData> dicLoading, Dictionary<double, SimpleCustomerViewModel> dicCustomer)
        {
            DicLoadingData = dicLoading;
            DicCustomer = dicCustomer;
        }
        /// <summary>
        /// Returns the records of flagged production orders, or every record when no rule is
        /// enabled. It may write corrected values back into the query's DelayDays and
        /// TechConnectionDays.
        /// </summary>
        public List<APLoadingData> GetAPLoadingData(ApExceptionQuery query)
        {
            // With no rule selected, the customer and date filters are skipped too, and the whole
            // pool is returned.
            if(!query.IsDelay&&!query.IsTechConnection&&!query.IsRawMaterial&&!query.IsProductRel)
                return DicLoadingData.Values.ToList();
            
            var enumapdatas = DicLoadingData.Values.AsEnumerable();
            if (!string.IsNullOrEmpty(query.CustomerCode))
            {
                // The text is matched as a substring of either the customer code or the customer
                // name. If no customer matches, customerIds is empty and every record is dropped;
                // records without a CustomerId are always dropped once text is given.
                var customerIds = DicCustomer.Values.Where(p => p.Code.Contains(query.CustomerCode) || p.Name.Contains(query.CustomerCode)).Select(p => p.Id).ToList();
                enumapdatas = enumapdatas.Where(p => p.CustomerId.HasValue && customerIds.Contains(p.CustomerId.Value));
            }
            // Date bounds are exclusive: a record whose delivery date equals a bound is filtered
            // out.
            if (query.RequireStartDate.HasValue)
                enumapdatas = enumapdatas.Where(p => p.RequireDelivery > query.RequireStartDate.Value);
            if (query.RequireEndDate.HasValue)
                enumapdatas = enumapdatas.Where(p => p.RequireDelivery < query.RequireEndDate.Value);
            if (query.PromiseStartDate.HasValue)
                enumapdatas = enumapdatas.Where(p => p.PromiseDelivery > query.PromiseStartDate.Value);
            if (query.PromiseEndDate.HasValue)
                enumapdatas = enumapdatas.Where(p => p.PromiseDelivery < query.PromiseEndDate.Value);
            // Production order ids flagged so far. Each later rule gets only records whose id is
            // not yet here, so an order is reported by the first rule that catches it.
            var poIds = new List<double>();
            // Materializes the filtered records once, so each rule reuses this list instead of
            // re-running the filters.
            var apDatas = enumapdatas.ToList();
            if (query.IsDelay)
            {
                // A negative tolerance becomes 1 and is written back to the query. Zero is kept,
                // so an end on or after the required delivery counts as late.
                if (query.DelayDays < 0)
                    query.DelayDays = 1;
                var delayAPDatas = ConstraintRequireDelay(apDatas, query.DelayDays);
                poIds.AddRange(delayAPDatas.Select(p=>p.ProductOrderId));
             }
            if (query.IsTechConnection)
            {
                if (query.TechConnectionDays < 0)
                    query.TechConnectionDays = 1;
                var conntectionAPDatas = ConstraintTechConnection(apDatas.Where(p=>!poIds.Contains(p.ProductOrderId)), query.TechConnectionDays);
                poIds.AddRange(conntectionAPDatas.Select(p => p.ProductOrderId));
            }
            if (query.IsRawMaterial)
            {
                var rawmaterialAPDatas = ConstraintRawMaterial(apDatas.Where(p => !poIds.Contains(p.ProductOrderId)));
                poIds.AddRange(rawmaterialAPDatas.Select(p => p.ProductOrderId));
            }
            if (query.IsProductRel)
            {
                var constrainPoids = ConstraintProductRelation(apDatas.Where(p => !poIds.Contains(p.ProductOrderId)));
                poIds.AddRange(constrainPoids.Select(p => p.ProductOrderId));
            }
            // Several records can share one production order, so ids may repeat.
            poIds = poIds.Distinct().ToList();
            // The lookup uses the full dictionary, so every record of a flagged order is returned,
            // including records the customer and date filters removed.
            var constraintAps = DicLoadingData.Values.Where(p => poIds.Contains(p.ProductOrderId)).ToList();
            return constraintAps;
        }
        /// <summary>
        /// An order counts as late when its calculated end, moved back by delayDays, is still on or
        /// after the required delivery. Example: end on the 20th, required the 18th, delayDays 2:
        /// the 18th &gt;= the 18th, so it is flagged. Orders without a CalEndDate are not flagged.
        /// </summary>
        private IEnumerable<APLoadingData> ConstraintRequireDelay(IEnumerable<APLoadingData> apDatas, int delayDays)
        {
            return apDatas.Where(p => p.CalEndDate?.AddDays(delayDays * -1) >= p.RequireDelivery);
        }
        /// <summary>
        /// Flags an order when the gap to a successor's start, or from a predecessor's end, is more
        /// than techConnectionDays days. Successors are checked first; once an order is added, its
        /// predecessors are skipped, so it appears at most once.
        /// </summary>
        private List<APLoadingData> ConstraintTechConnection(IEnumerable<APLoadingData> apDatas,int techConnectionDays)
        {
            var resultAPDatas = new List<APLoadingData>();
            bool isAdded = false;
            foreach (var apData in apDatas)
            {
                isAdded = false;
                foreach (var item in apData.PostpositionRelationOrders)
                {
                    foreach (var child in item.Value)
                    {
                        // A pair missing either date is ignored rather than flagged.
                        if (!child.CalStartDate.HasValue 
                            || !apData.CalEndDate.HasValue)
                            continue;
                        else
                        {
                           
                           // Only calendar dates are subtracted, so time of day does not change
                           // the gap. Example with techConnectionDays 3: an end on the 10th and a
                           // successor start on the 14th give 4 days, which is flagged; a start on
                           // the 13th is not.
                           var span = child.CalStartDate.Value.Date - apData.CalEndDate.Value.Date;
                           if (span.TotalDays > techConnectionDays)
                               {
                                isAdded = true;
                                resultAPDatas.Add(apData);
                                break;
                               }
                        }
                    }
                    if (isAdded)
                        break;
                }
                if (isAdded)
                    continue;
                foreach (var item in apData.PrepositionRelationOrders)
                {
                    foreach (var parent in item.Value)
                    {
                       
                        if (!apData.CalStartDate.HasValue || !parent.CalEndDate.HasValue)
                            continue;
                        else
                        {
                            // Same threshold, measured from the predecessor's end date to this
                            // order's start date.
                            var span = apData.CalStartDate.Value.Date - parent.CalEndDate.Value.Date;
                            if (span.TotalDays > techConnectionDays)
                            {
                                isAdded = true;
                                resultAPDatas.Add(apData);
                                break;
                            }
                        }
                    }
                    if (isAdded)
                        break;
                }

            }

            return resultAPDatas;
        }
        private IEnumerable<APLoadingData> ConstraintRawMaterial(IEnumerable<APLoadingData> apDatas)
        {
            // Flags orders whose materials are complete after their suggested start.
            return apDatas.Where(p => p.RawMaterialDate > p.SuggestStart);
        }
        /// <summary>
        /// Flags orders whose calculated dates break a dependency with a linked order, by relation
        /// type. A comparison that meets a missing date is false, so a missing date does not flag
        /// the order.
        /// </summary>
        private List<APLoadingData> ConstraintProductRelation(IEnumerable<APLoadingData> apDatas)
        {
            var resultAPdatas = new List<APLoadingData>();
            bool isAdded = false;
            foreach (var apdata in apDatas)
            {
                isAdded = false;
                foreach (var item in apdata.PostpositionRelationOrders)
                {
                    foreach (var child in item.Value)
                    {
                        if (!child.CalStartDate.HasValue)
                            continue;
                        // EndEndRel flags when this order ends after the successor starts.
                        // EndStartRel flags when this order starts after the successor starts or
                        // ends after it ends. Example: EndEndRel, end on the 12th, successor start
                        // on the 10th: flagged.
                        if ((item.Key == CYVIVO.APS.Common.Schedulings.ProductRelation.EndEndRel && apdata.CalEndDate?.Date > child.CalStartDate.Value.Date)
                            || (item.Key == CYVIVO.APS.Common.Schedulings.ProductRelation.EndStartRel && (apdata.CalStartDate?.Date > child.CalStartDate.Value.Date || apdata.CalEndDate?.Date > child.CalEndDate?.Date)))
                        {
                            isAdded = true;
                            resultAPdatas.Add(apdata);
                            break;

                        }
                    }
                    if (isAdded)
                        break;
                }
                // An order already added from its successors is not checked against predecessors,
                // so it is listed once.
                if (isAdded)
                    continue;
                foreach (var item in apdata.PrepositionRelationOrders)
                {
                    foreach (var parent in item.Value)
                    {
                        if (!parent.CalEndDate.HasValue)
                            continue;
                        // Same rules with the predecessor on the left side. Here a missing date
                        // makes that comparison false.
                        if ((item.Key == CYVIVO.APS.Common.Schedulings.ProductRelation.EndEndRel && parent.CalEndDate.Value.Date > apdata.CalStartDate?.Date)
                            || (item.Key == CYVIVO.APS.Common.Schedulings.ProductRelation.EndStartRel && (parent.CalStartDate?.Date > apdata.CalStartDate?.Date || parent.CalEndDate.Value.Date > apdata.CalEndDate?.Date)))
                        {
                            resultAPdatas.Add(apdata);
                            isAdded = true;
                            break;

                        }
                    }
                    if (isAdded)
                        break;
                }
            }
            return resultAPdatas;
        }
    }
}
