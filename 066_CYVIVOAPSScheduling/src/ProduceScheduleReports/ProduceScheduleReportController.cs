/*
 * Builds and runs the production-schedule report query. UpdateQuerySentences starts from plan task
 * details and joins the plan task, resource, finished amounts, process tech order, production
 * order and their lookups. It limits rows to factories the current employee is linked to and adds
 * one filter for each filled criterion. GetDatas takes that unexecuted query, sorts it by plan
 * start and projects each row into a ProduceScheduleDataInfo. GetPSReportTable is a separate path:
 * it hands the criteria and row limit to ProduceScheduleReportHelper and returns that helper's
 * DataTable.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums;
using CYVIVO.APS.Scheduling.ProduceScheduleReports.ViewModels;
using CYVIVO.Domain;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.Scheduling.DailySchedules.ViewModels;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;


namespace CYVIVO.APS.Scheduling.ProduceScheduleReports
{
    /// <summary>
    /// 生产排期报表
    /// DomainController
    /// </summary>
    public class ProduceScheduleReportController : DomainController
    {
        #region 方法

        #region GetPSReportTable
        /// <summary>
        ///  获取Report
        /// </summary>
        /// <param name="criteria">条件</param>
        /// <param name="top">上限数量</param>
        public virtual DataTable GetPSReportTable(ProduceScheduleReportCriteria criteria, int top)
        {
            // A new helper is created on every call, so no helper instance is reused between
            // report requests; top is passed through unchanged as the row cap.
            var helper = new ProduceScheduleReportHelper();
            var dataTable = helper.GetPSReportTable(criteria, top);
            return dataTable;
        }
        #endregion

        #region UpdateQuerySentences
        /// <summary>
        /// 按条件组装排期报表的查询：计划明细连接计划任务、生产资源、实绩、制程工艺单、生产订单、制程工艺、工艺类型、客户、制程路线、关键事件流程
        /// （连接的顺序即 GetDatas 中 Select 的参数顺序）
        /// </summary>
        /// <param name="criteria">条件</param>
        public virtual IEntityQueryer<PlanTaskDetail> UpdateQuerySentences(ProduceScheduleReportCriteria criteria)
        {
            // The current identity is read once and captured by the last join. That join keeps
            // only details whose resource factory appears in EmployeeEnterprise for this employee,
            // so a user linked to no factory gets no rows.
            var identityId = AppRuntime.IdentityId;
            // A plain Join drops a detail when the other side has no match, so every row has a
            // plan task, resource, process tech order, production order and process tech. LeftJoin
            // keeps the row and leaves finished amount, tech type, customer, route and event flow
            // empty when they are missing.
            var query = Query<PlanTaskDetail>()
                .Join<PlanTask>((ptd, pt) => ptd.PlanTaskId == pt.Id)
                //生产资源
                .Join<PlanTask, WipResource>((pt, wr) => pt.ResourceId == wr.Id)
                //加工任务实绩
                .LeftJoin<FinishedAmountViewModel>((ptd, f) => ptd.ProcessTechTaskId == f.ProcessTechTaskId && ptd.PlanTaskId == f.PlanTaskId)
                //制程工艺单
                .Join<ProcessTechOrder>((ptd, pto) => ptd.ProcessTechTaskId == pto.Id)
                //生产订单
                .Join<ProcessTechOrder, ProductOrder>((pto, po) => pto.ProductOrderId == po.Id)
                //制程工艺
                .Join<ProcessTechOrder, ProcessTech>((pto, prt) => pto.ProcessTechId == prt.Id)
                //制程工艺类型
                .LeftJoin<ProcessTech, ProcessTechType>((prt, ptt) => prt.ProcessTechTypeId == ptt.Id)
                //客户
                .LeftJoin<ProductOrder, Customer>((po, cu) => po.CustomerId == cu.Id)
                //制程路线
                .LeftJoin<ProcessTechOrder, ProcessTechRoute>((pto, ptr) => pto.ProcessTechRouteId == ptr.Id)
                //关键事件流程
                .LeftJoin<ProcessTechOrder, CriticalEventFlow>((pto, cri) => pto.CriticalEventFlowId == cri.Id)
                //只查可见的工厂下的生产资源
                .Join<Resources.Employees.EmployeeEnterprise>((ptd, ee) => ee.EnterpriseId == ptd.PlanTask.Resource.FactoryId && ee.EmployeeId == identityId);

            // With a status chosen, only plans with exactly that status are returned; with none,
            // every status except Canceled is returned.
            if (criteria.PlanStatus.HasValue)
                query.Where<PlanTask>((ptd, pt) => pt.Status == criteria.PlanStatus.Value);
            else
                query.Where<PlanTask>((ptd, pt) => pt.Status != PlanTaskStatus.Canceled);

            // The factory text is matched as a substring of the enterprise code or name through an
            // inner join aliased fac, and resources with a null FactoryId are dropped whenever
            // this filter is set. The distinct aliases fac and wor let the factory and workshop
            // joins use the Enterprise table at the same time.
            if (StringExtension.IsNotEmpty(criteria.Factory))
                query.Join<WipResource, Enterprise>("fac", (wr, fac) => wr.FactoryId != null && wr.FactoryId == fac.Id && (fac.Code.Contains(criteria.Factory) || fac.Name.Contains(criteria.Factory)));
            if (StringExtension.IsNotEmpty(criteria.WorkShop))
                query.Join<WipResource, Enterprise>("wor", (wr, wor) => wr.WorkShopId != null && wr.WorkShopId == wor.Id && (wor.Code.Contains(criteria.WorkShop) || wor.Name.Contains(criteria.WorkShop)));
            // Substring match on the resource code or name, e.g. "L2" matches a resource coded
            // "BL21"; empty text adds no condition.
            if (StringExtension.IsNotEmpty(criteria.WipResource))
                query.Where<WipResource>((ptd, wr) => wr.Code.Contains(criteria.WipResource) || wr.Name.Contains(criteria.WipResource));
            //产品：生产订单的物料
            if (StringExtension.IsNotEmpty(criteria.Product))
                query.Join<ProductOrder, Item>("prd", (po, prd) => po.ItemId == prd.Id && (prd.Code.Contains(criteria.Product) || prd.Name.Contains(criteria.Product)));
            //物料：制程工艺单的物料
            if (StringExtension.IsNotEmpty(criteria.Item))
                query.Join<ProcessTechOrder, Item>("itm", (pto, itm) => pto.ProcessTechItemId == itm.Id && (itm.Code.Contains(criteria.Item) || itm.Name.Contains(criteria.Item)));
            // Sale order, order code, plan number and process tech order code each use a substring
            // match on one column, and each is skipped when its text is empty.
            if (StringExtension.IsNotEmpty(criteria.SaleOrderNo))
                query.Where<ProductOrder>((ptd, po) => po.SaleNo.Contains(criteria.SaleOrderNo));
            if (StringExtension.IsNotEmpty(criteria.ProductOrderCode))
                query.Where<ProductOrder>((ptd, po) => po.Code.Contains(criteria.ProductOrderCode));
            if (StringExtension.IsNotEmpty(criteria.PlanNo))
                query.Where<PlanTask>((ptd, pt) => pt.PlanNo.Contains(criteria.PlanNo));
            if (StringExtension.IsNotEmpty(criteria.ProcessTechOrderCode))
                query.Where<ProcessTechOrder>((ptd, pto) => pto.Code.Contains(criteria.ProcessTechOrderCode));
            // The two id filters are exact matches. ProcessTechId is compared on the process tech
            // order and ProcessTechTypeId on the joined process tech, so a type filter keeps every
            // tech of that type.
            if (criteria.ProcessTechId.HasValue)
                query.Where<ProcessTechOrder>((ptd, pto) => pto.ProcessTechId == criteria.ProcessTechId.Value);
            if (criteria.ProcessTechTypeId.HasValue)
                query.Where<ProcessTech>((ptd, prt) => prt.ProcessTechTypeId == criteria.ProcessTechTypeId.Value);

            // 交期：计划日期按与范围重叠，订单交期按落在范围内
            if (criteria.DeliveryRange != null)
            {
                // Either bound may be null; a missing bound leaves that side of the range open.
                var begin = criteria.DeliveryRange.BeginValue;
                var end = criteria.DeliveryRange.EndValue;
                // A DeliveryType value with no case here adds no date condition, even when a range
                // is given.
                switch (criteria.DeliveryType)
                {
                    case DeliveryType.PlanDate:
                        // This is an overlap test: a plan is kept when it ends on or after begin
                        // and starts on or before end. For a range of day 10 to day 15, a plan
                        // from day 8 to day 11 is kept, while one from day 16 to day 18 fails
                        // StartTime <= end and is dropped.
                        if (begin.HasValue) query.Where<PlanTask>((ptd, pt) => pt.EndTime >= begin.Value);
                        if (end.HasValue) query.Where<PlanTask>((ptd, pt) => pt.StartTime <= end.Value);
                        break;
                    case DeliveryType.RequireDelivery:
                        // Order dates must fall inside the range, with both ends inclusive, unlike
                        // the overlap test used for plan dates.
                        if (begin.HasValue) query.Where<ProductOrder>((ptd, po) => po.RequireDelivery >= begin.Value);
                        if (end.HasValue) query.Where<ProductOrder>((ptd, po) => po.RequireDelivery <= end.Value);
                        break;
                    case DeliveryType.PromiseDelivery:
                        // Same inclusive test as above, applied to the promised delivery date
                        // instead of the required one.
                        if (begin.HasValue) query.Where<ProductOrder>((ptd, po) => po.PromiseDelivery >= begin.Value);
                        if (end.HasValue) query.Where<ProductOrder>((ptd, po) => po.PromiseDelivery <= end.Value);
                        break;
                }
            }
            // The query is returned without being run, so GetDatas can take it as is and add
            // ordering and projection.
            return query;
        }
        #endregion

        #region GetDatas
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public virtual List<ProduceScheduleDataInfo> GetDatas(IEntityQueryer<PlanTaskDetail> query)
        {
           // Rows are sorted by plan start, ascending. The lambda parameters must stay in step
           // with the joins, because a mismatch shifts every column. ToList maps the anonymous
           // object onto ProduceScheduleDataInfo. FactoryName, WorkshopName and ItemCode receive
           // ids, the product fields and ItemName are empty strings, and NotCompleteQty and
           // ProduceCycle are zero. Left-joined columns such as CompleteQty or CustomerName come
           // back empty when there was no match.
           return query.OrderBy<PlanTask>((ptd, pt) => pt.StartTime).Select<PlanTask, WipResource, FinishedAmountViewModel, ProcessTechOrder, ProductOrder, ProcessTech, ProcessTechType, Customer, ProcessTechRoute, CriticalEventFlow>((ptd, pt, wr, f, pto, po, prt, ptt, cu, ptr, cri) =>
                new                        
                {
                    PlanTaskId = pt.Id,                     //生产任务编码
                    WipResourceName = wr.Name,              //生产资源
                    FactoryName = wr.FactoryId,             //工厂
                    WorkshopName = wr.WorkShopId,           //车间
                    SaleOrderNo = po.SaleNo,                //销售订单
                    ProductOrderNo = po.Code,               //生产订单
                    ProcessTechOrderNo = pto.Code,          //制程工艺订单
                    PlanNo = pt.PlanNo,                     //计划单号
                    ProcessTech = prt.Name,                 //制程工艺
                    ProcessTechType = ptt.Name,             //制程工艺类型
                    TopOrderId = po.TopOrderId,             //联票生产订单
                    ProductCode =  "",                      //产品编码
                    ProductName =  "",                      //产品名称
                    ProductExtPropName =  "",               //产品扩展属性
                    ItemCode = pto.ProcessTechItemId,       //物料编码
                    ItemName =   "",                        //物料名称
                    ItemExtPropName = pto.ItemExtPropName,  //物料扩展属性
                    CustomerCode =  cu.Code,   //客户编码
                    CustomerName =  cu.Name,                //客户名称
                    ProcessTechRoute = ptr.Name,            //制程路线
                    CriticalEventFlowName = cri.Name,       //关键事件流程
                    ProcessTechOrderSam = ptd.SAM,          //工艺定额
                    RequireDelivery = po.RequireDelivery,   //客户交期
                    PlanBeginDate = pt.StartTime,           //计划开始时间
                    PlanEndDate = pt.EndTime,               //计划结束时间
                    ProcessTechOrderId = pto.Id,            //制程工艺ID「用于ProcessProvider」
                    NextSchedulingOrderId = pto.NextSchedulingOrderId,   //下个生产作业对象ID「用于ProcessProvider」
                    PromiseDelivery = po.PromiseDelivery,   //工厂交期
                    PlanState = pt.Status,                  //计划状态
                    OrderQty = ptd.OrderQty,                //订单数量
                    PlanQty = ptd.PlanAmount,               //计划数量
                    CompleteQty =  f.FinishedAmount,//已完成数
                    NotCompleteQty = 0,  //未完成数
                    BeforeEventCompleteDate = pto.CruxCompleteDate,     //产前事件完成日期
                    ProcessTechOrderRawMDate = pto.RawMaterialDate,     //制程工艺单齐料日期
                    PlanRawMDate = ptd.PlanRawMaterialDate,             //计划齐料日期
                    ProduceCycle = 0,       //生产周期(小时)
                    TransferTime = prt.TransferTime,//转款时间(秒)
                    TransportTime = pto.TransportTime,//运输时间(秒)
                }).ToList<ProduceScheduleDataInfo>(null).ToList();
        }
        #endregion
        #endregion
    }
}
