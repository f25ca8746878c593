/*
 * Flags production orders whose planned dates break scheduling rules, working over an in-memory
 * map of loading entries and a map of customers. GetAPLoadingData first narrows the entries by
 * customer text and open-ended require and promise date windows. It then runs up to four checks in
 * a fixed order: delay, gap to linked orders, raw material and product relation. A later check
 * only sees orders not already flagged by an earlier one. The delay check reads OffsetRulePool,
 * which the constructor leaves unset, so it must be assigned before a query with IsDelay is run.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.CSM.Customers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.ExceptionSearch
{
    public class ApExceptionController
    {
        /// <summary>
        /// Source of every result; the final lookup re-reads this whole map, not the filtered
        /// subset.
        /// </summary>
        public Dictionary<double, APLoadingData> DicLoadingData { get; set; }
        public Dictionary<double, SimpleCustomerViewModel> DicCustomer { get; set; }

        public OffsetRulePool OffsetRulePool { get; set; }

        public ApExceptionController(Dictionary<double, APLoadingData> dicLoading, Dictionary<double, SimpleCustomerViewModel> dicCustomer)
        {
            DicLoadingData = dicLoading;
            DicCustomer = dicCustomer;
        }

        /// <summary>
        /// Results are matched on ProductOrderId against the full map, so an entry dropped by the
        /// customer or date filters still comes back if another entry with the same order id was
        /// flagged.
        /// </summary>
        public List<APLoadingData> GetAPLoadingData(ApExceptionQuery query)
        {
            var returnList = new List<APLoadingData>();
            IEnumerable<APLoadingData> apDatas = DicLoadingData.Values;
            // With no check selected the method returns an empty list before any filtering.
            if (!query.IsDelay && !query.IsTechConnection && !query.IsRawMaterial && !query.IsProductRel)
            {
                return returnList;
            }
            if (!string.IsNullOrEmpty(query.CustomerCode))
            {
                // Matching is a substring test on either code or name; if no customer matches, the
                // id list is empty and every entry is filtered out.
                var customerIds = DicCustomer.Values.Where(p => p.Code.Contains(query.CustomerCode) || p.Name.Contains(query.CustomerCode)).Select(p => p.Id).ToList();
                apDatas = apDatas.Where(p => p.CustomerId.HasValue && customerIds.Contains(p.CustomerId.Value));
            }
            // All four date bounds use strict comparisons, so a delivery date equal to a bound is
            // excluded.
            if (query.RequireStartDate.HasValue)
                apDatas = apDatas.Where(p => p.RequireDelivery > query.RequireStartDate.Value);
            if (query.RequireEndDate.HasValue)
                apDatas = apDatas.Where(p => p.RequireDelivery < query.RequireEndDate.Value);
            if (query.PromiseStartDate.HasValue)
                apDatas = apDatas.Where(p => p.PromiseDelivery > query.PromiseStartDate.Value);
            if (query.PromiseEndDate.HasValue)
                apDatas = apDatas.Where(p => p.PromiseDelivery < query.PromiseEndDate.Value);
            var poIds = new List<double>();
            // Materialised once because each check enumerates the filtered entries again.
            var apDataList = apDatas.ToList();
            if (query.IsDelay)
            {
                // A negative day count is replaced with 1 and written back to the caller's query
                // object; zero is kept as given.
                if (query.DelayDays < 0)
                {
                    query.DelayDays = 1;
                }
                var result = ConstraintRequireDelay(apDataList, query.DelayDays);
                poIds.AddRange(result.Select(p => p.ProductOrderId));
            }
            if (query.IsTechConnection)
            {
                if (query.TechConnectionDays < 0)
                {
                    query.TechConnectionDays = 1;
                }
                var result = ConstraintTechConnection(apDataList.Where(p => !poIds.Contains(p.ProductOrderId)), query.TechConnectionDays);
                poIds.AddRange(result.Select(p => p.ProductOrderId));
            }

            if (query.IsRawMaterial)
            {
                var result = ConstraintRawMaterial(apDataList.Where(p => !poIds.Contains(p.ProductOrderId)));
                poIds.AddRange(result.Select(p => p.ProductOrderId));

            }
            if (query.IsProductRel)
            {
                var result = ConstraintProductRelation(apDataList.Where(p => !poIds.Contains(p.ProductOrderId)));
                poIds.AddRange(result.Select(p => p.ProductOrderId));
            }
            // Duplicates arise when several entries share one order id.
            poIds = poIds.Distinct().ToList();
            returnList = DicLoadingData.Values.Where(p => poIds.Contains(p.ProductOrderId)).ToList();
            return returnList;
        }

        private IEnumerable<APLoadingData> ConstraintRequireDelay(IEnumerable<APLoadingData> apDatas, int delayDays)
        {
            // The order is late when calculated end plus the factory and customer offset, less the
            // tolerance, is on or after the required delivery. Example: end on the 10th, offset 2,
            // tolerance 1 gives the 11th, which is flagged against a requirement on the 11th.
            // Needs OffsetRulePool to be set; an order without a CalEndDate is not flagged.
            return apDatas.Where(p => p.CalEndDate?.AddDays(OffsetRulePool.GetOffsetDay(p.FacotryId, p.CustomerId, string.Empty)).AddDays(delayDays * -1) >= p.RequireDelivery);
        }

        /// <summary>
        /// Flags an order when any successor starts more than the allowed days after this order
        /// ends, or this order starts more than the allowed days after any predecessor ends,
        /// comparing dates only. Example: end on the 3rd, successor start on the 6th, allowed 2
        /// gives a gap of 3 and the order is flagged.
        /// </summary>
        private List<APLoadingData> ConstraintTechConnection(IEnumerable<APLoadingData> apDatas, int techConnectionDays)
        {
            var result = new List<APLoadingData>();
            var flag = false;
            foreach (var apData in apDatas)
            {
                flag = false;
                foreach (var dic in apData.PostpositionRelationOrders)
                {
                    foreach (var relaData in dic.Value)
                    {
                        // A pair with either date missing is skipped rather than flagged.
                        if (!relaData.CalStartDate.HasValue || !apData.CalEndDate.HasValue) continue;

                        var itv = relaData.CalStartDate.Value.Date - apData.CalEndDate.Value.Date;
                        if (itv.TotalDays > techConnectionDays)
                        {
                            flag = true;
                            result.Add(apData);
                            break;
                        }
                    }
                    if (flag) break;
                }
                // The order is already in the result, so predecessor checks are skipped to add it
                // at most once.
                if (flag) continue;
                foreach (var dic in apData.PrepositionRelationOrders)
                {
                    foreach (var relaData in dic.Value)
                    {
                        if (!apData.CalStartDate.HasValue || !relaData.CalEndDate.HasValue) continue;
                        var itv = apData.CalStartDate.Value.Date - relaData.CalEndDate.Value.Date;
                        if (itv.TotalDays > techConnectionDays)
                        {
                            flag = true;
                            result.Add(apData);
                            break;
                        }
                    }
                    if (flag) break;
                }

            }
            return result;
        }

        /// <summary>
        /// Flags orders whose raw material arrives after the suggested start; an order missing
        /// either date is never flagged.
        /// </summary>
        private IEnumerable<APLoadingData> ConstraintRawMaterial(IEnumerable<APLoadingData> apDatas)
        {
            return apDatas.Where(p => p.RawMaterialDate != null && p.SuggestStart != null && p.RawMaterialDate > p.SuggestStart);
        }

        /// <summary>
        /// Start links need the earlier order to finish no later than the later one starts. Pass
        /// links need the earlier order to start and finish no later than the later one does. A
        /// comparison that meets a missing date is false, so a missing date does not flag the order.
        /// </summary>
        private List<APLoadingData> ConstraintProductRelation(IEnumerable<APLoadingData> apDatas)
        {
            var result = new List<APLoadingData>();
            var flag = false;
            foreach (var apData in apDatas)
            {
                flag = false;
                foreach (var dic in apData.PostpositionRelationOrders)
                {
                    foreach (var relaData in dic.Value)
                    {
                        // A successor without a start date is skipped; for Pass links its end date
                        // may still be null, which only makes that part of the test false.
                        if (!relaData.CalStartDate.HasValue) continue;
                        if (dic.Key == ProductRelation.Start && apData.CalEndDate?.Date > relaData.CalStartDate.Value.Date ||
                             dic.Key == ProductRelation.Pass && (apData.CalStartDate?.Date > relaData.CalStartDate.Value.Date || apData.CalEndDate?.Date > relaData.CalEndDate?.Date))
                        {
                            flag = true;
                            result.Add(apData);
                            break;
                        }
                    }
                    if (flag) break;
                }
                if (flag) continue;
                foreach (var dic in apData.PrepositionRelationOrders)
                {
                    foreach (var relaData in dic.Value)
                    {
                        if (!relaData.CalEndDate.HasValue) continue;
                        // Mirrors the successor test from the other side: here this order is the
                        // later one of the pair.
                        if (dic.Key == ProductRelation.Start && relaData.CalEndDate.Value.Date > apData.CalStartDate?.Date ||
                             dic.Key == ProductRelation.Pass && (relaData.CalStartDate?.Date > apData.CalStartDate?.Date || relaData.CalEndDate.Value.Date > apData.CalEndDate?.Date))
                        {
                            flag = true;
                            result.Add(apData);
                            break;
                        }
                    }
                    if (flag) break;
                }

            }
            return result;
        }
    }

    /// <summary>
    /// Query passed to GetAPLoadingData; each Is flag turns on one check, and a day count is only
    /// read when its flag is set.
    /// </summary>
    public class ApExceptionQuery
    {
        public string CustomerCode { get; set; }
        public bool IsPartProduct { get; set; }
        public DateTime? RequireStartDate { get; set; }
        public DateTime? RequireEndDate { get; set; }
        public DateTime? PromiseStartDate { get; set; }
        public DateTime? PromiseEndDate { get; set; }

        public bool IsDelay { get; set; }
        /// <summary>
        /// Allowed days before an order counts as late, subtracted from the offset end date.
        /// </summary>
        public int DelayDays { get; set; }

        public bool IsTechConnection { get; set; }
        public int TechConnectionDays { get; set; }

        public bool IsRawMaterial { get; set; }
        public bool IsProductRel { get; set; }

        /// <summary>
        /// Leaves every flag false, so a query built with only this constructor returns no results.
        /// </summary>
        public ApExceptionQuery()
        {


        }
    }
}
