/*
 * Keeps a cache of BOM lines for each production task detail, filled from one of two sources
 * chosen by BomValueType. With PlanBom, LoadProductionTaskBomDetail fetches plan task detail BOMs
 * and their supplies by task id through LoadPlanTaskBomDetail and CreateProductionTaskBomDetail.
 * With PtOrderBom, it fetches the demand BOMs of the process tech orders behind each active detail
 * and builds entries with CreatePtOrderBomDetail. Two sets record which task ids and order ids
 * have already been fetched, so repeated loads only query new ones. GetTaskBomDetails reads the
 * cache, and ClearMemoryData resets the cache and both sets so the next load fetches everything
 * again.
 */
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using MyEnums = CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.APS.Scheduling.PlanTasks;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// Registered as a singleton, so every caller shares the same cache until ClearMemoryData runs.
    /// </summary>
    [Service(FallbackType = typeof(ProductionTaskBomDetailPool), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ProductionTaskBomDetailPool
    {
        /// <summary>
        /// Keyed by task detail id. In the PlanBom path this is the PlanTaskDetailId of the fetched
        /// rows.
        /// </summary>
        protected Dictionary<string, List<ProductionTaskBomDetail>> DicTaskBomDetails { get; set; }
        public MyEnums.BomValueType BomValueType { get; set; }
        /// <summary>
        /// Task ids already passed to LoadPlanTaskBomDetail. They are not fetched again, even if
        /// they returned no rows.
        /// </summary>
        protected HashSet<string> LoadedTaskIds { get; set; }
        /// <summary>
        /// Process tech order ids already fetched in the PtOrderBom path.
        /// </summary>
        protected HashSet<double> LoadedPtOrderIds { get; set; }
        public ProductionTaskBomDetailPool()
        {
            DicTaskBomDetails = new Dictionary<string, List<ProductionTaskBomDetail>>();
            LoadedTaskIds = new HashSet<string>();
            LoadedPtOrderIds = new HashSet<double>();
        }

        /// <summary>
        /// A detail with no entry gets a new empty list, and that list is not stored in the cache.
        /// </summary>
        public virtual List<ProductionTaskBomDetail> GetTaskBomDetails(string detailId)
        {
           
            List<ProductionTaskBomDetail> details = null;
            if (DicTaskBomDetails.TryGetValue(detailId, out details))
            {
                return details;
            }
            return new List<ProductionTaskBomDetail>();
        }
        /// <summary>
        /// Set BomValueType before calling this. Any value other than PlanBom or PtOrderBom loads
        /// nothing.
        /// </summary>
        public virtual void LoadProductionTaskBomDetail(List<ProductionTask> taskList)
        {
            if (BomValueType == MyEnums.BomValueType.PlanBom)
            {
                var taskIds = taskList.Select(p => p.ID).ToList();
                taskIds = taskIds.Where(p => !LoadedTaskIds.Contains(p)).ToList();
                if (taskIds.IsNotEmpty())
                {
                    LoadPlanTaskBomDetail(taskIds);
                    // Task ids are marked as loaded only after the fetch, and each one is marked
                    // whether or not it returned rows.
                    taskIds.ForEach(p => LoadedTaskIds.Add(p));
                }
         
            }
            else if (BomValueType == MyEnums.BomValueType.PtOrderBom)
            {
                var ptOrderBomController = AppRuntime.Service.Resolve<ProcessTechOrderBomController>();
                // Collects the distinct order ids over the active details of all tasks, then drops
                // those fetched earlier.
                var ptOrderIds = taskList.SelectMany(p => p.ActiveDetails.Select(a => a.ProcessTechOrderID)).Distinct().ToList();
                ptOrderIds = ptOrderIds.Where(p => !LoadedPtOrderIds.Contains(p)).ToList();
                if (ptOrderIds.IsNotEmpty())
                {
                    var ptOrderBoms = ptOrderBomController.GetDemandPtOrderBomsByPtOrderIds(ptOrderIds);
                    // An order BOM whose ProcessTechOrderId is null is grouped under 0.
                    var dicPtOrderBoms = ptOrderBoms.GroupBy(p => p.ProcessTechOrderId.GetValueOrDefault()).ToDictionary(p => p.Key, p => p.ToList());
                    // Walks every task, not only new ones. dicPtOrderBoms holds only the orders
                    // fetched in this call, so only details that point at those orders get
                    // entries. Details that are already cached are left as they are.
                    foreach (var task in taskList)
                    {
                        foreach (var detail in task.ActiveDetails)
                        {
                            List<ProcessTechOrderBom> ptBoms = null;
                            if (!DicTaskBomDetails.ContainsKey(detail.ID) && dicPtOrderBoms.TryGetValue(detail.ProcessTechOrderID, out ptBoms))
                            {
                                var taskBomDetails = CreatePtOrderBomDetail(detail.ID, ptBoms);
                                DicTaskBomDetails.Add(detail.ID, taskBomDetails);
                            }
                        }
                    }
                    // Every requested order id is marked as loaded, including ones that returned
                    // no BOM.
                    ptOrderIds.ForEach(p => LoadedPtOrderIds.Add(p));
                }
            }
        }

        /// <summary>
        /// Runs two queries: the BOM rows for the tasks, then the supplies for those rows' ids.
        /// Both results are grouped so supplies can be attached to their BOM row by id.
        /// </summary>
        public virtual void LoadPlanTaskBomDetail(List<string> taskIds)
        {

            var controller = AppRuntime.Service.Resolve<PlanTaskDetailBomController>();

            var details = controller.GetPlanTaskDetailBomViewModels(taskIds);
            var bomIds = details.Select(x => x.Id).ToList();
            var detailSupplys = controller.GetPlanTaskDetailBomSupplys(bomIds);

            Dictionary<string, List<PlanTaskDetailBomViewModel>> dicPlanTaskDetailBomVMS = details.GroupBy(x => x.PlanTaskDetailId).ToDictionary(x => x.Key, y => y.ToList());
            Dictionary<string, List<PlanTaskDetailBomSupply>> dicPlanTaskDetailBomSpplys = detailSupplys.GroupBy(x => x.PlanTaskDetailBomId).ToDictionary(x => x.Key, y => y.ToList());

            foreach (var data in dicPlanTaskDetailBomVMS)
            {
                // An existing cache entry for a detail id is kept, and the newly fetched rows for
                // it are dropped.
                if (!DicTaskBomDetails.ContainsKey(data.Key))
                {
                    var bomDetail = data.Value;
                    var taskBomDetails = CreateProductionTaskBomDetail(data.Key, bomDetail, dicPlanTaskDetailBomSpplys);
                    DicTaskBomDetails.Add(data.Key, taskBomDetails);
                }
            }
        }
        /// <summary>
        /// Copies each plan BOM row into a ProductionTaskBomDetail under detailId. Supplies are
        /// attached when their PlanTaskDetailBomId equals the row's Id.
        /// </summary>
        public virtual List<ProductionTaskBomDetail> CreateProductionTaskBomDetail(
            string detailId,
            List<PlanTaskDetailBomViewModel> taskBomDetails,
            Dictionary<string, List<PlanTaskDetailBomSupply>> dicTaskDetailBomSupply)
        {
            var detailBoms = new List<ProductionTaskBomDetail>();
            foreach (var item in taskBomDetails)
            {
                var detail = new ProductionTaskBomDetail();
                detail.IsAffectKitting = item.IsAffectKitting;
                detail.IsCritical = item.IsCritical;
                detail.ItemId = item.ItemId;
                detail.ItemCode = item.ItemCode;
                detail.ItemName = item.ItemName;
                detail.LackQty = item.LackQty;
                detail.MatchingQty = item.MatchingQty;
                detail.MatchingDate = item.MatchingDate;
                detail.PlanTaskDetailId = detailId;
                detail.ProcessTechOrderBomId = item.ProcessTechOrderBomId;
                detail.ProcessTechOrderId = item.ProcessTechOrderId;
                detail.RequireQty = item.RequireQty;
                detail.UnitQty = item.UnitQty;
                detail.Id = item.Id;
                detail.ItemExtProp = item.ItemExtProp;
                detail.ItemExtPropName = item.ItemExtPropName;
                // Rows without supplies get none attached. The lookup key is the Id copied from
                // the view model just above.
                if (dicTaskDetailBomSupply.ContainsKey(detail.Id))
                {
                    foreach (var supply in dicTaskDetailBomSupply[detail.Id])
                    {
                        var bomSupply = new ProductionTaskBomDetailSupply();
                        bomSupply.ItemCode = supply.ItemCode;
                        bomSupply.ItemName = supply.ItemName;
                        bomSupply.ItemExtProp = supply.ItemExtProp;
                        bomSupply.ItemExtPropName = supply.ItemExtPropName;
                        bomSupply.ItemId = supply.ItemId;
                        bomSupply.MatchingDate = supply.MatchingDate;
                        bomSupply.MatchingQty = supply.MatchingQty;
                        bomSupply.SupplyTypeStr = supply.SupplyTypeStr;
                        detail.ProductionTaskBomDetailSupplys.Add(bomSupply);
                    }
                }
                detailBoms.Add(detail);
            }
            return detailBoms;
        }

        /// <summary>
        /// Builds entries from order BOMs. MatchingQty is set to the full RequireQty, and unlike
        /// the plan path, no Id, kitting flags or supplies are set, while LossRate is. A null order
        /// id becomes 0.
        /// </summary>
        public virtual List<ProductionTaskBomDetail> CreatePtOrderBomDetail(string detailId, List<ProcessTechOrderBom> ptOrderBoms)
        {
            var detailBoms = new List<ProductionTaskBomDetail>();
            foreach (var item in ptOrderBoms)
            {
                var detail = new ProductionTaskBomDetail();
                detail.ItemCode = item.ItemCode;
                detail.ItemName = item.ItemName;
                detail.ItemId = item.ItemId;
                detail.MatchingQty = item.RequireQty;
                detail.UnitQty = item.UnitQty;
                detail.RequireQty = item.RequireQty;
                detail.ProcessTechOrderId = item.ProcessTechOrderId.GetValueOrDefault();
                detail.LossRate = item.LossRate;
                detail.PlanTaskDetailId = detailId;
                detail.ItemExtProp = item.ItemExtProp;
                detail.ItemExtPropName = item.ItemExtPropName;
                detailBoms.Add(detail);
            }
            return detailBoms;
        }
        /// <summary>
        /// 清除内存数据
        /// </summary>
        public virtual void ClearMemoryData()
        {
            // Each collection is cleared and then replaced with a new empty one, so later loads
            // fetch all tasks and orders again.
            if (DicTaskBomDetails != null)
                DicTaskBomDetails.Clear();
            DicTaskBomDetails = new Dictionary<string, List<ProductionTaskBomDetail>>();
            if (LoadedTaskIds != null)
                LoadedTaskIds.Clear();
            LoadedTaskIds = new HashSet<string>();
            if (LoadedPtOrderIds != null)
                LoadedPtOrderIds.Clear();
            LoadedPtOrderIds = new HashSet<double>();
        }
    }
}
