/*
 * Builds a filtered scheduling query from a KDKSchedulingCriteria, loads it in an order chosen by
 * the scheduling process, and then fills display-only fields on the loaded rows. Plain criteria
 * become equality or Contains conditions. Comma-separated strings are parsed into enum lists, and
 * process names are turned into MES process ids by first querying Process records. After loading,
 * one branch per process (GrassSilk, Twisting, KDK, Tufting) runs extra queries or a reporting
 * service call keyed on the loaded rows and matches the results back in memory. A final pass turns
 * off TransactBtnIsEnable for one machine code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.WorkOrders;
using CYVIVO.EventMessages.MES.ProductReport;
using CYVIVO.EventMessages.MES.ProductReport.Models;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController
    {
        /// <summary>
        /// The criteria object and its StartPlanDate and EndPlanDate range objects are dereferenced
        /// without null checks, so all three must be non-null; every other criterion is optional
        /// and skipped when unset.
        /// </summary>
        public virtual EntityList<SchedulingBase> GetKDKSchedulings(KDKSchedulingCriteria criteria)
        {
            var query = Query<SchedulingBase>();
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No + "%"));
            if (criteria.Process.HasValue)
            {
                query.Where(p => p.Process == criteria.Process);
                // These nested flags apply only when Process is GrassSilk and IsGrassilkSum is
                // set; each flag set to true narrows to rows whose matching entity flag is still
                // false, e.g. IsMasterbatch true keeps rows with IsMasterbatch == false.
                if (criteria.Process == SchedulingProcess.GrassSilk && criteria.IsGrassilkSum)
                {
                    if (criteria.IsKdkscheduling)
                        query.Where(p => p.IsKdkscheduling == false);
                    if (criteria.IsColorMasterbatch || criteria.IsMasterbatch)
                    {
                        var processCodes = new List<ProcessNameEnum>() { ProcessNameEnum.GrasssilkMasterbatch, ProcessNameEnum.GrasssilkColorMasterbatch };
                        // Process ids are looked up by PrimaryName in a separate query and
                        // materialised first, so the scheduling condition compares MesProcessId
                        // against an in-memory id list; if no Process matches, the list is empty
                        // and the condition can match no row.
                        var processIds = Query<CYVIVO.Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList().Select(p => p?.Id).ToList();
                        query.Where(p => processIds.Contains(p.MesProcessId) && p.BillState != BillState.Cancelled && p.BillState != BillState.OrderCancel);
                    }

                    if (criteria.IsMasterbatch)
                    {
                        query.Where(p => p.IsMasterbatch == false);
                    }

                    if (criteria.IsColorMasterbatch)
                    {
                        query.Where(p => p.IsColorMasterbatch == false);
                    }
                    // Twisting candidates must also have a positive TwistingItemId and an OrderNo,
                    // must not be order-cancelled, and must belong to one of the two masterbatch
                    // processes; the id list is queried again here, apart from the block above.
                    if (criteria.IsTwisting)
                    {
                        var processCodes = new List<ProcessNameEnum>() { ProcessNameEnum.GrasssilkMasterbatch, ProcessNameEnum.GrasssilkColorMasterbatch };
                        var processIds = Query<CYVIVO.Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList().Select(p => p?.Id).ToList();
                        query.Where(p => p.IsTwisting == false && p.TwistingItemId > 0
                                                               && p.OrderNo != null && p.BillState != BillState.OrderCancel
                                                               && processIds.Contains(p.MesProcessId));
                    }
                }

            }
            if (criteria.MesProcess.IsNotEmpty())
            {
                var processCodes = new List<ProcessNameEnum>();
                // The string is a comma list of enum integers, e.g. "3,5" becomes
                // [(ProcessNameEnum)3, (ProcessNameEnum)5]; Convert.ToInt32 throws FormatException
                // on a non-numeric or empty segment, as in "3,,5".
                var processs = criteria.MesProcess.Split(',');
                processCodes = processs.Select(p => (ProcessNameEnum)Convert.ToInt32(p)).ToList();
                var processIds = Query<CYVIVO.Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList().Select(p => p?.Id).ToList();
                query.Where(p => processIds.Contains(p.MesProcessId));
            }
            if (criteria.BillState.IsNotEmpty())
            {
                var processCodes = new List<BillState>();
                var processs = criteria.BillState.Split(',');
                // Parsed the same way as MesProcess, but compared directly with the row's
                // BillState without a lookup query.
                processCodes = processs.Select(p => (BillState)Convert.ToInt32(p)).ToList();
                query.Where(p => processCodes.Contains(p.BillState));
            }
            if (criteria.State.HasValue)
                query.Where(p => p.State == criteria.State);
            if (criteria.OrderState.IsNotEmpty())
            {
                var processCodes = new List<WorkOrderState>();
                var processs = criteria.OrderState.Split(',');
                // Here the parsed states are compared with the state of the related WorkOrder, not
                // a field of the scheduling row itself.
                processCodes = processs.Select(p => (WorkOrderState)Convert.ToInt32(p)).ToList();
                query.Where(p => processCodes.Contains(p.WorkOrder.State));
            }
            if (criteria.CustName.IsNotEmpty())
                query.Where(p => p.CustName.Contains(criteria.CustName + "%"));
            // An ItemId of zero or below is treated the same as no filter.
            if (criteria.ItemId.HasValue && criteria.ItemId.Value > 0)
                query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.OrderNo.IsNotEmpty())
                query.Where(p => p.OrderNo.Contains(criteria.OrderNo + "%"));
            if (criteria.Machine.IsNotEmpty())
                query.Where(p => p.WipResource.Code.Contains(criteria.Machine + "%"));
            if (criteria.Factory.HasValue)
            {
                // Factory codes are matched as the enum's integer value in text, so a Factory
                // whose value is 2 matches Factory.Code "2"; ReqFactory below works the same way.
                string factoryCode = ((int)criteria.Factory.Value).ToString();
                query.Where(p => p.Factory.Code == factoryCode);
            }

            if (criteria.ReqFactory.HasValue)
            {
                string factoryCode = ((int)criteria.ReqFactory.Value).ToString();
                query.Where(p => p.ReqFactory.Code == factoryCode);
            }

            if (criteria.ContractNo.IsNotEmpty())
                query.Where(p => p.ContractNo.Contains(criteria.ContractNo + "%"));
            // Each bound of the two date ranges is optional and inclusive, so a range with only
            // BeginValue gives an open-ended lower bound.
            if (criteria.StartPlanDate.BeginValue != null)
                query.Where(p => p.StartPlanDate >= criteria.StartPlanDate.BeginValue);
            if (criteria.StartPlanDate.EndValue != null)
                query.Where(p => p.StartPlanDate <= criteria.StartPlanDate.EndValue);
            if (criteria.EndPlanDate.BeginValue != null)
                query.Where(p => p.EndPlanDate >= criteria.EndPlanDate.BeginValue);
            if (criteria.EndPlanDate.EndValue != null)
                query.Where(p => p.EndPlanDate <= criteria.EndPlanDate.EndValue);

            var loadOption = new EagerLoadOptions();
            loadOption.LoadWithViewProperty();
            EntityList<SchedulingBase> list;
            // Three processes get fixed multi-field sort keys; any other process, or no Process at
            // all, uses the caller's OrderInfoList. Every branch loads with the same paging info
            // and view-property eager loading, and the enrichment below works only on the rows
            // returned here.
            if (criteria.Process == SchedulingProcess.GrassSilk)
            {

                list = query.OrderBy(t => new
                {
                    Machine = t.Machine,
                    StartPlanDate = t.StartPlanDate,
                    EndPlanDate = t.EndPlanDate,
                    SortIndex = t.SortIndex,
                    ContractNo = t.ContractNo,
                    ContractLineNo = t.ContractLineNo
                }).ToList(criteria.PagingInfo, loadOption);
            }
            else if (criteria.Process == SchedulingProcess.Tufting)
            {
                list = query.OrderBy(t => new
                {
                    Machine = t.Machine,
                    StartPlanDate = t.StartPlanDate,
                    EndPlanDate = t.EndPlanDate,
                    SortIndex = t.SortIndex,
                    OrderState = t.OrderState
                }).ToList(criteria.PagingInfo, loadOption);
            }
            else if (criteria.Process == SchedulingProcess.SupermarketGrass)
            {
                list = query.OrderBy(t => new
                {
                    StartPlanDate = t.StartPlanDate,
                    SortIndex = t.SortIndex,
                    ContractNo = t.ContractNo,
                    OrderState = t.OrderState
                }).ToList(criteria.PagingInfo, loadOption);
            }
            else
            {
                list = query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, loadOption);
            }

            if (criteria.Process == SchedulingProcess.GrassSilk)
            {
                //关联植绒中起止时间、备注
                var contractNos = list.Select(p => p.ContractNo).ToList();
                var twistingNos = list.Select(p => p.TwistingNo).ToList();
                // && binds tighter than ||, so this one query loads Tufting rows that share a
                // contract with the loaded rows plus Twisting rows whose No equals one of their
                // TwistingNo values.
                var beforeList =
                        Query<SchedulingBase>().Where(p => p.Process == SchedulingProcess.Tufting && contractNos.Contains(p.ContractNo) || p.Process == SchedulingProcess.Twisting && twistingNos.Contains(p.No)).ToList();
                foreach (var item in list)
                {
                    // Only Tufting records that share the contract and line are matched.
                    // The first match in list order wins.
                    var firstOrDefault = beforeList.FirstOrDefault(p => p.Process == SchedulingProcess.Tufting && p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo);
                    if (firstOrDefault != null)
                    {
                        item.TuftedStartDate = firstOrDefault.StartPlanDate;
                        item.TuftedEndDate = firstOrDefault.EndPlanDate;
                    }

                    // NanjingRemark is cleared only for rows that carry a TwistingNo, then set to
                    // the OrderNo of the first beforeList row whose No equals it; that match
                    // checks No alone, not Process. Rows without a TwistingNo keep their loaded
                    // remark.
                    if (item.TwistingNo.IsNotEmpty())
                    {
                        item.NanjingRemark = "";
                        var order = beforeList.FirstOrDefault(p => p.No == item.TwistingNo);
                        if (order != null)
                        {
                            item.NanjingRemark = order.OrderNo;
                        }
                    }
                }
            }
            if (criteria.Process == SchedulingProcess.Twisting)
            {
                //关联计划所在的家纺中心数据。
                var schIds = list.Select(p => p.Id).ToList();
                // Plans for all loaded ids are fetched at once with view properties loaded, so
                // order.Scheduling can be read in the loop below.
                var exp = Query<AssociatedPlan>().Where(p => schIds.Contains(p.AssociatedId))
                    .ToList(null, new EagerLoadOptions()
                        .LoadWithViewProperty());

                foreach (var item in list)
                {
                    // A row with no associated plan ends with an empty remark, while a plan whose
                    // Scheduling is null leaves the remark null through the ?. operator.
                    item.NanjingRemark = "";
                    var order = exp.FirstOrDefault(p => p.AssociatedId == item.Id);
                    if (order != null)
                    {
                        item.NanjingRemark = order.Scheduling?.Machine;
                    }
                }
            }

            if (criteria.Process == SchedulingProcess.KDK)
            {
                var contractNos = list.Select(p => p.ContractNo).ToList();
                var processCodes = new List<ProcessNameEnum>() { ProcessNameEnum.KDK, ProcessNameEnum.Tufting };
                var processIds = Query<CYVIVO.Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList().Select(p => p?.Id).ToList();
                // Only KDK-process rows with a start date and a KDK or Tufting MES process are
                // loaded; the loop tells the two kinds apart by MesProcess.PrimaryName.
                var firstList = Query<SchedulingBase>().Where(p => p.Process == SchedulingProcess.KDK && contractNos.Contains(p.ContractNo) && p.StartPlanDate != null && processIds.Contains(p.MesProcessId)).ToList();
                foreach (var item in list)
                {
                    // All four dates are cleared before matching, so a row without a counterpart
                    // shows nulls rather than loaded values. Matching uses contract and line: the
                    // Tufting-type row supplies the tufted dates, and the KDK-type row supplies
                    // ExpectedDate from its start and TuftingDate from its end.
                    item.TuftedStartDate = null;
                    item.TuftedEndDate = null;
                    item.ExpectedDate = null;
                    item.TuftingDate = null;
                    var tuftScheduling = firstList.FirstOrDefault(p => p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo && p.MesProcess.PrimaryName == ProcessNameEnum.Tufting);
                    if (tuftScheduling != null)
                    {
                        item.TuftedStartDate = tuftScheduling.StartPlanDate;
                        item.TuftedEndDate = tuftScheduling.EndPlanDate;
                    }
                    var kdkScheduling = firstList.FirstOrDefault(p => p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo && p.MesProcess.PrimaryName == ProcessNameEnum.KDK);
                    if (kdkScheduling != null)
                    {
                        item.ExpectedDate = kdkScheduling.StartPlanDate;
                        item.TuftingDate = kdkScheduling.EndPlanDate;
                    }
                }
            }
            if (criteria.Process == SchedulingProcess.Tufting)
            {
                //成品报工数据处理
                var workOrderIds = list.Select(p => p.WorkOrderId).Distinct().ToList();
                Dictionary<double, List<WoReportedModel>> reportList = new Dictionary<double, List<WoReportedModel>>();

                // The reporting service is called once for all distinct work order ids of the
                // loaded rows, and its results are grouped into a dictionary keyed by work order
                // id; grouping first keeps the keys unique for ToDictionary.
                reportList = AppRuntime.Service.Resolve<IWoReporting>().GetReported(workOrderIds.ToList())
                    .GroupBy(p => p.WorkOrderId)
                   .ToDictionary(p => p.Key, p => p.ToList());
                List<WoReportedModel> wrds;
                // Rows without a work order, or without any reports, keep their loaded totals.
                // Example: reports with PrimaryName 0 and ReportQty 50 and 30, plus one with
                // PrimaryName 1, OkQty 40 and NgQty 5, give SchedulingTotal 80, BackingPass 40 and
                // BackingUnPass 5; a PrimaryName with no rows sums to 0.
                foreach (var item in list.Where(p => p.WorkOrderId != null))
                {
                    if (!reportList.TryGetValue(item.WorkOrderId.Value, out wrds))
                        continue;
                    item.SchedulingTotal = wrds.Where(p => p.PrimaryName == 0).Sum(p => p.ReportQty);
                    item.BackingPass = wrds.Where(p => p.PrimaryName == 1).Sum(p => p.OkQty);
                    item.BackingUnPass = wrds.Where(p => p.PrimaryName == 1).Sum(p => p.NgQty);
                }
            }
            // The button flag is only ever set to false here, when any of Machine, StartMachine or
            // EndMachine equals "E2565"; every other row keeps the value it was loaded with.
            list.ForEach(p =>
            {
                //E2565簇绒超市生产线特殊要求
                if (p.Machine == "E2565" || p.StartMachine == "E2565" || p.EndMachine == "E2565")
                {
                    p.TransactBtnIsEnable = false;
                }
            });
            return list;
        }
    }
}
