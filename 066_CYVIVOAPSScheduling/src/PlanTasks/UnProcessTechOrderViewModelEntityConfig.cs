using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 工序未开工视图模型
    /// </summary>
    internal class UnProcessTechOrderViewModelEntityConfig : EntityConfig<UnProcessTechOrderViewModel>
    {
        /// <summary>
        /// 默认配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // The view lists plan-task details joined to their process order, production order and
            // product. Each detail row becomes one view row, so a process order split over several
            // details appears once per detail.
            Meta.MapView(() => DB.Query<PlanTaskDetail>("ptd1")
                .Join<ProcessTechOrder>((ptd, pt) => ptd.ProcessTechOrderId == pt.Id)
                .Join<ProcessTechOrder, ProductOrder>((pt, prd) => pt.ProductOrderId == prd.Id)
                .Join<ProcessTechOrder, ProductItem>((pt, pi) => pt.ProductId == pi.Id)
                .Select((ptd, pt, prd, pi) => new
                {
                    PlanTaskId = ptd.PlanTaskId,
                    ProcessTechOrderId = ptd.ProcessTechOrderId,
                    Status = ptd.Status,
                    PlanStartTime = ptd.PlanStartTime,
                    PlanEndTime = ptd.PlanEndTime,
                    ProductOrderId = pt.ProductOrderId,
                    ProductOrderCode = prd.Code,
                    WorkOrderCode = pt.WorkOrderCode,
                    ProductId = pt.ProductId,
                    ProductCode = pi.Code,
                    ProductName = pi.Name,
                    ProcessId = pt.ProcessId,
                    ProcessName = pt.ProcessName,
                    ProcessCode = pt.ProcessCode,
                    PlanAmount = (decimal)pt.PlanAmount,
                    OnlineDate = pt.OnlineDate,
                    DoneQty = (decimal)pt.ProduceAmount,
                    WipResourceId = pt.RouteDetailResourceId,
                    WipResourceCode = pt.RouteDetailResourceCode,
                    Sequence = pt.Sequence
                })
                .Where(p => p.Status != TaskPlanStatus.Unfinished && p.Status != TaskPlanStatus.Started 
                && p.Status != TaskPlanStatus.Finished)).MapAllProperties();
            // GenerateStatus and GenerateMessage have no column in the view query, so they are
            // excluded from mapping and must be filled in memory.
            Meta.DontMapColumn(Meta.Property(UnProcessTechOrderViewModel.GenerateStatusProperty));
            Meta.DontMapColumn(Meta.Property(UnProcessTechOrderViewModel.GenerateMessageProperty));
            // The view is a flat list, so tree loading is turned off.
            Meta.IsTreeEntity = false;
        }
    }
}
