using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Scheduling.ProduceScheduleReports.ViewModels;
using CYVIVO.Domain;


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
            // A new helper is made on each call and the table building is left to it; this
            // controller only passes criteria and top through unchanged.
            var helper = new ProduceScheduleReportHelper();
            var dataTable = helper.GetPSReportTable(criteria, top);
            return dataTable;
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
           // Rows are ordered by plan task start time before projection, so report rows come out
           // in chronological order of the tasks. The select lambda takes eleven joined sources in
           // the order set up by the query, so changing the joins in the queryer means matching
           // positions here; a shift silently maps columns to the wrong source. Product code,
           // name, extension property and item name are filled with empty strings, and the
           // not-completed quantity and production cycle are fixed at 0, so the report shows
           // blanks and zeros for these columns whatever the data. Factory and workshop columns
           // take the resource's ids, not names, and the item code takes the process tech item id.
           // Transfer and transport times are in seconds, as the column captions state. The result
           // is read into ProduceScheduleDataInfo by matching property names, so renaming a member
           // on either side drops that value.
           return query.OrderBy((ptd, pt) => pt.StartTime).Select((ptd, pt, wr, f, pto, po, prt, ptt, cu, ptr, cri) =>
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
