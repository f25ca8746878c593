/*
 * Builds the production scheduling list query from a SchedulingCriteria, then fills in
 * display-only fields on the rows of the returned page. Each criterion that is set adds one more
 * Where condition to a single query. Comma-separated criteria are parsed into enum lists, and
 * process-name filters are first turned into process ids by a separate query on
 * Tech.Processs.Process. The sort order depends on the scheduling process, and paging and eager
 * loading of view properties are applied when the list is fetched. After that, process-specific
 * passes look up related plans, associated plans or work-order report totals for the page's rows.
 * Every row then gets its unproduced quantity, and each OrgProcess id is mapped to its master
 * process id.
 */
using ProcessServiceFactory = CYVIVO.Core.Processs.ProcessServiceFactory;
using CYVIVO.Services;
using CYVIVO.EventMessages.MES.ProductReport;
using CYVIVO.EventMessages.MES.ProductReport.Models;
using CYVIVO.Domain;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.ProductionSchedulings
{
    #region SchedulingController

    /// <summary>
    /// 生产排程聚合根控制器
    /// </summary>
    public partial class SchedulingController : DomainController
    {
        #region 查询方法

        /// <summary>
        /// 查询排程控制器
        /// </summary>
        /// <param name="criteria">排程查询器</param>
        /// <returns>生产排程列表</returns>
        public virtual EntityList<SchedulingBase> GetSchedulings(SchedulingCriteria criteria)
        {
            // Each following block narrows this same builder, and no Where result is reassigned,
            // so the conditions accumulate on it.
            IEntityQueryer<SchedulingBase> query = Query<SchedulingBase>();

            // The number criterion has "%" appended before it goes to Contains, and so do the
            // customer, order, machine and contract filters below; item name and model get "%" on
            // both sides.
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No + "%"));

            // The process filter also gates the grass-silk summary rules below, which run only
            // when Process is GrassSilk and IsGrassilkSum is set.
            if (criteria.Process.HasValue)
            {
                query.Where(p => p.Process == criteria.Process);
                //草料生产计划 - 分组汇总,需过滤：科德考生产计划、母粒&色母类型的计划
                if (criteria.Process == SchedulingProcess.GrassSilk && criteria.IsGrassilkSum)
                {
                    //科德考生产计划
                    if (criteria.IsKdkscheduling)
                        query.Where(p => p.IsKdkscheduling == false);

                    #region 母粒&色母类型的计划
                    //选中母粒或者色母
                    if ((criteria.IsColorMasterbatch) || (criteria.IsMasterbatch))
                    {
                        //查询出加捻工序
                        var processCodes = new List<ProcessNameEnum> { ProcessNameEnum.加捻, ProcessNameEnum.簇绒 };
                        // The twisting and tufting process names are resolved to process ids
                        // first, because schedulings are matched by MesProcessId rather than by
                        // name.
                        var processIds = Query<Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList(p => p?.Id);
                        // When either masterbatch flag is set, only twisting or tufting plans that
                        // are not cancelled or order-cancelled remain; the flag-specific checks
                        // that follow then drop the plans marked as masterbatch, color masterbatch
                        // or both.
                        query.Where(p => processIds.Contains(p.MesProcessId) && p.BillState!= BillState.Cancelled && p.BillState != BillState.OrderCancel);
                    }
                    //仅选中母粒
                    if (criteria.IsMasterbatch && !criteria.IsColorMasterbatch)
                        query.Where(p => p.IsMasterbatch == false);
                    //仅选中色母
                    if (criteria.IsColorMasterbatch && !criteria.IsMasterbatch)
                        query.Where(p => p.IsColorMasterbatch == false);
                    //都选中了
                    if (criteria.IsColorMasterbatch && criteria.IsMasterbatch)
                        query.Where(p => p.IsColorMasterbatch == false && p.IsMasterbatch == false);

                    #endregion

                    #region 加捻类型的计划
                    if (criteria.IsTwisting)
                    {
                        //查询出加捻工序
                        var processCodes = new List<ProcessNameEnum> { ProcessNameEnum.加捻, ProcessNameEnum.簇绒 };
                        // This repeats the id lookup from the masterbatch block so that this block
                        // also works when no masterbatch flag is set.
                        var processIds = Query<Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList(p => p?.Id);
                        // The twisting flag keeps plans that are not marked as twisting and have a
                        // positive TwistingItemId, an order number, a BillState whose integer
                        // value is 11 and a twisting or tufting process; these conditions stack
                        // with the masterbatch ones when both flags are set.
                        query.Where(p => p.IsTwisting == false && p.TwistingItemId > 0
                        && p.OrderNo != null
                        && (int)p.BillState == 11
                        && processIds.Contains(p.MesProcessId));
                    }
                    #endregion

                }
            }

            if (criteria.MesProcess.IsNotEmpty())
            {
                var processCodes = new List<ProcessNameEnum>();
                // MesProcess holds ProcessNameEnum integer values separated by commas, so "3,5"
                // becomes two enum values; a non-numeric or empty segment makes Convert.ToInt32
                // throw FormatException.
                var split = criteria.MesProcess.Split(',').ToList();
                processCodes = split.Select(p => (ProcessNameEnum)System.Convert.ToInt32(p)).ToList();
                // The parsed names are mapped to process ids, as in the summary filters, before
                // MesProcessId is matched.
                var processIds = Query<Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList(p => p?.Id);
                query.Where(p => processIds.Contains(p.MesProcessId));
            }

            if (criteria.BillState.IsNotEmpty())
            {
                var enumList = new List<BillState>();
                var split = criteria.BillState.Split(',').ToList();
                // BillState is parsed the same way; the cast does not check that the integer is a
                // defined enum member, so an undefined value is passed through unchanged.
                enumList = split.Select(p => (BillState)System.Convert.ToInt32(p)).ToList();
                query.Where(p => enumList.Contains(p.BillState));
            }

            if (criteria.State.HasValue)
                query.Where(p => p.State == criteria.State);

            if (criteria.OrderState.IsNotEmpty())
            {
                var enumList = new List<WorkOrderState>();
                var split = criteria.OrderState.Split(',').ToList();
                // This condition reads the state through the WorkOrder navigation, so it tests the
                // linked work order's state and not the scheduling's own State.
                enumList = split.Select(p => (WorkOrderState)System.Convert.ToInt32(p)).ToList();
                query.Where(p => enumList.Contains(p.WorkOrder.State));
            }

            if (criteria.CustName.IsNotEmpty())
                query.Where(p => p.CustName.Contains(criteria.CustName + "%"));
            // An ItemId of zero or less is treated as unset.
            if (criteria.ItemId.HasValue && criteria.ItemId.Value > 0)
                query.Where(p => p.ItemId == criteria.ItemId);

            if (criteria.OrderNo.IsNotEmpty())
                query.Where(p => p.OrderNo.Contains(criteria.OrderNo + "%"));

            if (criteria.ItemName.IsNotEmpty())
                query.Where(p => p.Item.Name.Contains("%" + criteria.ItemName + "%"));

            if (criteria.ProductModel.IsNotEmpty())
                query.Where(p => p.Item.SpecificationModel.Contains("%" + criteria.ProductModel + "%"));

            if (criteria.Machine.IsNotEmpty())
            {
                query.Where(p => p.WipResource.Code.Contains(criteria.Machine + "%"));
            }

            if (criteria.Factory.HasValue)
            {
                // The factory enum's integer value is compared as code text, so a value of 2
                // matches the code "2"; ReqFactory below uses the same conversion.
                var factoryCode = ((int)criteria.Factory).ToString();
                query.Where(p => p.Factory.Code == factoryCode);
            }

            if (criteria.ReqFactory.HasValue)
            {
                var factoryCode = ((int)criteria.ReqFactory).ToString();
                query.Where(p => p.ReqFactory.Code == factoryCode);
            }

            if (criteria.TwistingOrderNo.IsNotEmpty())
            {
                // ToFuzzyQuery builds the pattern for the twisting order number, instead of the
                // inline "%" appends used elsewhere.
                query.Where(p => p.TwistingOrderNo.Contains(CYVIVO.Core.Lib.Extent.Extension_Number.ToFuzzyQuery(criteria.TwistingOrderNo)));
            }

            //染色单号查询
            if (criteria.ContractNo.IsNotEmpty())
                query.Where(p => p.ContractNo.Contains(criteria.ContractNo + "%"));

            // Each date bound is optional and applied on its own, so a range with only BeginValue
            // is open-ended; both bounds are inclusive.
            if (criteria.StartPlanDate.BeginValue != null)
                query.Where(p => p.StartPlanDate >= criteria.StartPlanDate.BeginValue);

            if (criteria.StartPlanDate.EndValue != null)
                query.Where(p => p.StartPlanDate <= criteria.StartPlanDate.EndValue);

            if (criteria.EndPlanDate.BeginValue != null)
                query.Where(p => p.EndPlanDate >= criteria.EndPlanDate.BeginValue);

            if (criteria.EndPlanDate.EndValue != null)
                query.Where(p => p.EndPlanDate <= criteria.EndPlanDate.EndValue);

            if (criteria.PreparationDate.BeginValue != null)
                query.Where(p => p.PreparationDate >= criteria.PreparationDate.BeginValue);

            if (criteria.PreparationDate.EndValue != null)
                query.Where(p => p.PreparationDate <= criteria.PreparationDate.EndValue);


            var eager = new EagerLoadOptions();
            eager.LoadWithViewProperty();
            EntityList<SchedulingBase> rep;
            // GrassSilk, Tufting, SupermarketGrass and the masterbatch processes use a fixed order
            // and ignore criteria.OrderInfoList. Paging happens at fetch, so every pass after this
            // block sees only the current page's rows.
            if (criteria.Process == SchedulingProcess.GrassSilk)
            {
                rep = query.OrderBy(t => new
                {
                    Machine = t.Machine,
                    StartPlanDate = t.StartPlanDate,
                    EndPlanDate = t.EndPlanDate,
                    SortIndex = t.SortIndex,
                    ContractNo = t.ContractNo,
                    ContractLineNo = t.ContractLineNo
                }).ToList(criteria.PagingInfo, eager);
            }
            else if (criteria.Process == SchedulingProcess.Tufting)
            {
                //排序
                rep = query.OrderBy(t => new
                {
                    Machine = t.Machine,
                    StartPlanDate = t.StartPlanDate,
                    EndPlanDate = t.EndPlanDate,
                    SortIndex = t.SortIndex,
                    State = t.WorkOrder.State    //根据排程单状态排序
                }).ToList(criteria.PagingInfo, eager);
            }
            else if (criteria.Process == SchedulingProcess.SupermarketGrass)
            {
                //排序
                rep = query.OrderBy(t => new
                {
                    StartPlanDate = t.StartPlanDate,
                    SortIndex = t.SortIndex,
                    ContractNo = t.ContractNo,
                    State = t.WorkOrder.State    //根据排程单状态排序
                }).ToList(criteria.PagingInfo, eager);
            }
            else if (criteria.Process == SchedulingProcess.ColorMasterbatch || criteria.Process == SchedulingProcess.Masterbatch)
            {
                // Masterbatch and color masterbatch plans share one ordering: machine, then sort
                // index, then item.
                rep = query.OrderBy(t => new
                {
                    Machine = t.Machine,
                    SortIndex = t.SortIndex,
                    ItemId = t.ItemId,
                }).ToList(criteria.PagingInfo, eager);
            }
            else
            {
                // Any other process, or no process at all, uses the caller's sort settings.
                rep = query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, eager);
            }
            //草料-添加簇绒计划开始时间
            if (criteria.Process == SchedulingProcess.GrassSilk)
            {
                // The page's contract numbers and twisting numbers let one query load both the
                // tufting plans for those contracts and the twisting plans the rows refer to,
                // rather than one query per row.
                var contractNos = rep.Select(p => p.ContractNo).ToList();
                var twistingNos = rep.Select(p => p.TwistingNo).ToList();
                var tufting = Query<SchedulingBase>().Where(p => (p.Process == SchedulingProcess.Tufting && contractNos.Contains(p.ContractNo))
                    ||(p.Process == SchedulingProcess.Twisting && twistingNos.Contains(p.No)))
                    .ToList();      
                foreach (var item in rep)
                {
                    // NanjingRemark is cleared first so that a row without a matching twisting
                    // plan shows nothing; when a match exists it is set to that plan's OrderNo.
                    item.NanjingRemark = "";
                    // A tufting plan matches on contract number and contract line; if several
                    // match, the first one in the fetched list is used.
                    var exp = tufting.FirstOrDefault(p => p.Process == SchedulingProcess.Tufting && p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo);
                    if (exp != null)
                    {
                        item.TuftedStartDate = exp.StartPlanDate;
                        item.TuftedEndDate = exp.EndPlanDate;
                    }
                    if (item.TwistingNo.IsNotEmpty())
                    {
                        // This looks up the plan number in the combined list; if nothing matches,
                        // the remark stays empty.
                        var ids = tufting.FirstOrDefault(p => p.No == item.TwistingNo);
                        if (ids != null)
                        {
                            item.NanjingRemark = ids.OrderNo;
                        }
                    }
                }
            }
            //加捻计划添加簇绒机台
            if (criteria.Process == SchedulingProcess.Twisting)
            {
                var schIds = rep.Select(p => p.Id).ToList();
                // AssociatedPlan rows link each twisting scheduling, through AssociatedId, to a
                // Scheduling whose Machine is copied into NanjingRemark. If there are several
                // links the first one is taken, and a null Scheduling sets the remark to null.
                var lot = Query<AssociatedPlan>().Where(p => schIds.Contains(p.AssociatedId)).ToList(property: new EagerLoadOptions().LoadWithViewProperty());
                foreach (var item in rep)
                {
                    item.NanjingRemark = "";
                    var ltd = lot.FirstOrDefault(p => p.AssociatedId == item.Id);
                    if (ltd != null)
                    {
                        item.NanjingRemark = ltd.Scheduling?.Machine;
                    }
                }
            }
            //科德考-添加簇绒、印花计划开始时间
            if (criteria.Process == SchedulingProcess.KDK)
            {
                var contractNos = rep.Select(p => p.ContractNo).ToList();
                var processCodes = new List<ProcessNameEnum> { ProcessNameEnum.Printing, ProcessNameEnum.簇绒 };
                // The printing and tufting process ids limit the related KDK plans to those two
                // steps, and only plans that already have a start date are loaded.
                var processIds = Query<Tech.Processs.Process>().Where(p => processCodes.Contains(p.PrimaryName)).ToList(p => p?.Id);
                var list = Query<SchedulingBase>().Where(p => p.Process == SchedulingProcess.KDK && contractNos.Contains(p.ContractNo) && p.StartPlanDate != null && processIds.Contains(p.MesProcessId)).ToList();
                foreach (var item in rep)
                {
                    // All four dates are reset so that a row with no related tufting or printing
                    // plan shows no dates instead of stored values.
                    item.TuftedStartDate = null;
                    item.TuftedEndDate = null;
                    item.ExpectedDate = null;
                    item.TuftingDate = null;
                    var exp = list.FirstOrDefault(p => p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo && p.MesProcess.PrimaryName == ProcessNameEnum.簇绒);
                    if (exp != null)
                    {
                        item.TuftedStartDate = exp.StartPlanDate;
                        item.TuftedEndDate = exp.EndPlanDate;
                    }
                    // The printing plan's start and end dates are written to ExpectedDate and
                    // TuftingDate.
                    var expt = list.FirstOrDefault(p => p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo && p.MesProcess.PrimaryName == ProcessNameEnum.Printing);
                    if (expt != null)
                    {
                        item.ExpectedDate = expt.StartPlanDate;
                        item.TuftingDate = expt.EndPlanDate;
                    }
                }
            }
            //簇绒-根据工单投产状态给排程编辑状态赋值
            if (criteria.Process == SchedulingProcess.Tufting) {
                // Reported totals are fetched once for all distinct work orders on the page, and
                // the id list can contain null.
                var workOrderIds = rep.Select(p=>p.WorkOrderId).Distinct().ToList();
                //调用工单投产数量服务
                var woReported = AppRuntime.Service.Resolve<IWoReporting>().GetReported(workOrderIds);
                // Grouping by WorkOrderId gives each work order its report records, so each row's
                // lookup is a single dictionary hit.
                var dic = woReported.GroupBy(p => p.WorkOrderId).ToDictionary(p => p.Key, p => p.ToList());
                List<WoReportedModel> lot;
                foreach (var item in rep) {
                    // A row with no work order, or with no report records, keeps its quantity
                    // fields unchanged.
                    if (item.WorkOrderId == null) continue;
                    if (!dic.TryGetValue(item.WorkOrderId.Value, out lot)) continue;
                    //排程投产数量
                    item.SchedulingTotal = lot.Where(p => p.PrimaryName == ProductReportType.Producted).Sum(p => p.ReportQty);
                    //背毛投产数量
                    item.BackingPass = lot.Where(p => p.PrimaryName == ProductReportType.Inspected).Sum(p => p.OkQty); 
                    //待检投产数量
                    item.BackingUnPass = lot.Where(p => p.PrimaryName == ProductReportType.Inspected).Sum(p => p.NgQty);
                }
            }
            //根据生产订单数量 - 投产数量 得到排程待排数量
            foreach (var item in rep)
            {
                // Unproduced quantity is the order quantity minus the finished quantity, clamped
                // at zero. For example, 100 ordered and 120 finished gives -20, which is stored as
                // 0. This runs for every process.
                decimal qty = item.OrderQty - item.FinishQty;
                if (qty < 0)
                    qty = 0;
                item.UnproducedQty = qty;
            }

            rep.ForEach(p =>
            {
                // The OrgProcess id is replaced by the master process id that the service for its
                // ProcessCode returns; rows without an OrgProcess are skipped.
                if (p.OrgProcess!=null)
                p.OrgProcess.OrgProcessId = ProcessServiceFactory.GetService(p.OrgProcess.ProcessCode).GetMasterProcessId(p.OrgProcess.OrgProcessId);
            });
            // The result is the paged entity list with its fields set in memory, and nothing in
            // this method saves those changes.
            return rep;
        }


        #endregion

    }
    #endregion
}
