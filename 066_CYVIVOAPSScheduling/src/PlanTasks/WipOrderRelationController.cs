using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.Stocks.KitStocks;
using CYVIVO.APS.Kitting.Stocks;
using CYVIVO.APS.KitsBackflushs;
using CYVIVO.APS.KitsBackflushs.BackflushReports;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.Consignments;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.PullSignalDatas;
using CYVIVO.APS.Kitting.Reservations;
using CYVIVO.APS.Kitting.Services.KitExecutions.StockRuntimes;
using CYVIVO.APS.Kitting.Stocks.KitAvailableQuantityDetails;
using CYVIVO.APS.Kitting.Stocks.KitStockChangeDetails;
using CYVIVO.APS.Kitting.Stocks.WipStores;
using CYVIVO.APS.Kitting.WorkLists;
using CYVIVO.APS.Kitting.WorkLists.BomKits;
using CYVIVO.APS.Kitting.WorkLists.WaitKitReports;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechOrders.ReportQuantitySums.Contexts;
using CYVIVO.APS.ProductionOrders.Managements;
using CYVIVO.APS.ProductionOrders.Stocks.ProductStockChangeDetails;
using CYVIVO.APS.ProductionOrders.Stocks.WipStockChangeDetails;
using CYVIVO.Calendars;
using CYVIVO.CSM.Agile.Receiving;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.DateHelpers;
using CYVIVO.Domain;
using CYVIVO.EventMessages.APS.PlanTasks;
using CYVIVO.EventMessages.APS.ProductionOrder;
using CYVIVO.EventMessages.Kitting;
using CYVIVO.EventMessages.Kitting.AlgorithmTemplates;
using CYVIVO.EventMessages.Kitting.Stocks;
using CYVIVO.EventMessages.Kitting.WorkLists.WaitKitReport;
using CYVIVO.EventMessages.Message;
using CYVIVO.LogManager;
using CYVIVO.ObjectModelConvert;
using CYVIVO.Services;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using CYVIVO.APS.Common.AdvancePlans;
    using CYVIVO.APS.Common.CoreData;
    using CYVIVO.APS.Common.Enums;
    using CYVIVO.APS.Common.Plans;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.APS.ItemProperties.BomMaterialItems;
    using CYVIVO.APS.ItemProperties.ToolRelatedDatas;
    using CYVIVO.APS.ItemProperties.WorkPlans;
    using CYVIVO.APS.Kitting.AlgorithmTemplates;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.ProductionOrders;
    using CYVIVO.APS.Kitting.Composites;
    using CYVIVO.APS.Kitting.Information.Logs;
    using CYVIVO.APS.Kitting.Information.Statics;
    using CYVIVO.APS.Kitting.Integrations;
    using CYVIVO.APS.Kitting.KitDockings;
    using CYVIVO.APS.Kitting.PickGoods;
    using CYVIVO.APS.Kitting.PickGoods.Commons;
    using CYVIVO.APS.Kitting.PickGoods.PushingStys;
    using CYVIVO.APS.Kitting.PickGoods.Supplys;
    using CYVIVO.APS.Kitting.PickGoods.WaitPushs;
    using CYVIVO.APS.Kitting.Resources;
    using CYVIVO.APS.Kitting.KitsBackflushs;
    using CYVIVO.APS.Kitting.KitsBackflushs.BackflushReports;
    using CYVIVO.APS.Kitting.KitStates;
    using CYVIVO.APS.Kitting.Orders;
    using CYVIVO.APS.Kitting.Platform;
    using CYVIVO.APS.Kitting.Services.KitExecutions.EfficientRads;
    using CYVIVO.APS.Kitting.Services.KitExecutions.Orders;
    using CYVIVO.APS.Kitting.Stocks;
    using CYVIVO.APS.Kitting.Stocks.AggregatedDatas;
    using CYVIVO.APS.Kitting.Stocks.KitAvailableQuantityDetails;
    using CYVIVO.APS.Kitting.Stocks.KitStockChangeDetails;
    using CYVIVO.APS.Kitting.Stocks.WipStores;
    using CYVIVO.APS.Kitting.WorkLists;
    using CYVIVO.APS.Kitting.WorkLists.BomKits;
    using CYVIVO.APS.Kitting.WorkLists.WaitKitReports;
    using CYVIVO.APS.ProcessTechOrders;
    using CYVIVO.APS.ProcessTechOrders.ReportQuantitySums.Contexts;
    using CYVIVO.APS.ProductionOrders;
    using CYVIVO.APS.ProductionOrders.Managements;
    using CYVIVO.APS.ProductionOrders.Stocks.ProductStockChangeDetails;
    using CYVIVO.APS.ProductionOrders.Stocks.ProductStocks;
    using CYVIVO.Borns;
    using CYVIVO.Calendars;
    using CYVIVO.Common;
    using CYVIVO.Core.Common;
    using CYVIVO.DateHelpers;
    using CYVIVO.Domain;
    using CYVIVO.Domain.BizCodeMapping;
    using CYVIVO.Domain.BizCodeMapping.Entities;
    using CYVIVO.Domain.Query;
    using CYVIVO.EventMessages.APS.PlanTasks;
    using CYVIVO.EventMessages.APS.ProductionOrder;
    using CYVIVO.EventMessages.Kitting;
    using CYVIVO.EventMessages.Kitting.AlgorithmTemplates;
    using CYVIVO.EventMessages.Kitting.Stocks;
    using CYVIVO.EventMessages.Kitting.WorkLists.WaitKitReport;
    using CYVIVO.EventMessages.Message;
    using CYVIVO.EventMessages.Tasking;
    using CYVIVO.Items;
    using CYVIVO.Items.ProductBoms;
    using CYVIVO.Items.Resources;
    using CYVIVO.LogManager;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModelConvert;
    using CYVIVO.Processes;
    using CYVIVO.Services;

    /// <summary>
    /// 工单与生产令号关系控制器
    /// </summary>
    public class WipOrderRelationController : DomainController, IWipOrderRelation
    {
        /// <summary>
        /// 根据工单号获取对应的生产令号
        /// </summary>
        /// <param name="woNos">工单号集合</param>
        /// <returns></returns>
        public List<WipOrderInfo> GetWipOrderRelations(List<string> woNos)
        {
            // SplitContains runs the query on batches of woNos and combines the results. This
            // keeps each IN list small enough for the database. An empty list gives an empty
            // result without querying.
            var result = DataProcessEx.SplitContains<WipOrderInfo, string>(woNos, tmpNos =>
            {
                // Inner joins drop work orders that have no plan task. A work order is reached
                // through plan-task detail, process order and production order.
                var infos = Query<ProductOrder>()
                    .Join<ProcessTechOrder>((a, b) => a.Id == b.ProductOrderId)
                    .Join<ProcessTechOrder, PlanTaskDetail>((b, c) => b.Id == c.ProcessTechTaskId)
                    .Join<PlanTaskDetail, PlanTask>((c, d) => c.PlanTaskId == d.Id)
                    .Where<PlanTaskDetail>((a, c) => tmpNos.Contains(c.WorkOrder))
                    .Select<PlanTaskDetail>((a, c) => new { WoNo = c.WorkOrder, OrderCode = a.Code })
                    .Distinct()
                    .ToList<WipOrderInfo>(null)
                    .ToList();
                return infos;
            });
            return result;
        }
    }
}
