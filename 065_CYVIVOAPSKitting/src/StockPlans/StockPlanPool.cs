/*
 * Holds the stock plans used in MRP and turns them into demand headers and details. Load must run
 * first: it fills StockPlanList from StockPlanDao and gives every plan a property info list. When
 * no ItemPropertyValuePool is passed, Load builds one from the plans' item ids. Either transform
 * method then walks StockPlanList and emits DemandInfo records, each with one matching
 * DemandDetailInfo, taking new ids from the caller's generator. MinStockTransformDemands makes one
 * demand per plan; SafeStockTransformDemands makes one per plan plus one per plan detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.StockPlans.Models;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.StockPlans
{
    /// <summary>
    /// Registered as transient with itself as fallback, so each resolve gives a fresh pool with its
    /// own StockPlanList. The members are virtual, so a registered subclass can replace them.
    /// </summary>
    [Service(FallbackType = typeof(StockPlanPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class StockPlanPool
    {
        /// <summary>
        /// Starts empty, so calling a transform before Load produces empty output lists rather than
        /// failing.
        /// </summary>
        public List<StockPlanInfo> StockPlanList { get; set; } = new List<StockPlanInfo>();
        /// <summary>
        /// Resolved once, when the pool is constructed.
        /// </summary>
        protected StockPlanDao _stockPlanDao { get; set; } = AppRuntime.Service.Resolve<StockPlanDao>();

        public virtual void Load(ItemPropertyValuePool pvPool)
        {
            // Replaces any previous list, so calling Load twice does not accumulate plans.
            StockPlanList = _stockPlanDao.GetStockPlanInfos();

            // 设置物料扩展属性vpPool
            if (pvPool == null)
            {
                // The fallback pool covers just the items of the loaded plans.
                var itemIdList = StockPlanList.Select(p => p.ItemId).ToList();
                pvPool = new ItemPropertyValuePool();
                pvPool.Load(itemIdList);
            }
            foreach (var info in StockPlanList)
            {
                // First parses the plan's extension property string into a list for its item, then
                // replaces it with the list returned by SetPropertyGroup; the second assignment
                // depends on the first.
                info.PropertyInfoList = info.ItemExtProp.ItemExtPropToList(info.ItemId);
                info.PropertyInfoList = pvPool.SetPropertyGroup(info.PropertyInfoList);
            }
        }

        /// <summary>
        /// 将库计划转为需求
        ///   安全库存与最小库存之间的差值作为需求数量
        /// </summary>
        /// <param name="demands"></param>
        /// <param name="demandDetails"></param>
        /// <param name="generateIdHelper"></param>
        public virtual void SafeStockTransformDemands(out List<DemandInfo> demands, out List<DemandDetailInfo> demandDetails, QuickGenerateIdHelper generateIdHelper)
        {
            // The out lists are always created, so callers get empty lists when StockPlanList is
            // empty. For each plan, the first demand asks for SafetyStock minus MinStock today,
            // for example 100 - 30 = 70. Each plan detail then adds a demand dated at its
            // StartDate for PlanAmount minus MinStock, for example 120 - 30 = 90.
            demands = new List<DemandInfo>();
            demandDetails = new List<DemandDetailInfo>();
            //每个库存计划及其每条明细各生成一个需求，需求数量扣除最小库存
            foreach (var stockPlan in StockPlanList)
            {
                //生成需求头
                DemandInfo demand = new DemandInfo();
                // The header id doubles as OrderID, and the detail's DemandId points back to it,
                // so each header-detail pair shares this id.
                demand.Id = generateIdHelper.GetNewId<MrpAssignDemand>();
                // The plan's item fills both the product and the item fields, so the demand is its
                // own product and carries the same property info list.
                demand.ProductId = stockPlan.ItemId;
                demand.ProductExtProp = stockPlan.ItemExtProp;
                demand.ProductExtPropName = stockPlan.ItemExtPropName;
                demand.ProductPropertyInfoList = stockPlan.PropertyInfoList;

                demand.ItemId = stockPlan.ItemId;
                demand.ItemExtProp = stockPlan.ItemExtProp;
                demand.ItemExtPropName = stockPlan.ItemExtPropName;
                demand.ItemPropertyInfoList = stockPlan.PropertyInfoList;
                demand.OrderID = demand.Id;
                demand.PlanAmount = stockPlan.SafetyStock - stockPlan.MinStock;
                // Today's date at midnight is used for both start and end, so the whole demand
                // falls on one day.
                demand.RequireStartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                demand.RequireEndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                demand.DemandType = DemandSourceType.StockPlan;
                demand.AssignMarking = false;
                demands.Add(demand);

                //生成需求单身
                var detail = new DemandDetailInfo();
                detail.Id = generateIdHelper.GetNewId<MrpAssignDemandDetail>();
                detail.DemandId = demand.Id;
                detail.DemandType = demand.DemandType;
                detail.ItemId = demand.ItemId;
                detail.ItemExtProp = demand.ItemExtProp;
                detail.ItemExtPropName = demand.ItemExtPropName;
                detail.RequireStartDate = demand.RequireStartDate;
                // UnitQty 1, LossRate 0 and RequireQty copied from PlanAmount keep the detail's
                // quantity equal to its header's.
                detail.UnitQty = 1;
                detail.LossRate = 0;
                detail.RequireQty = demand.PlanAmount;
                
                //补全指派物料扩展属性需要
                detail.PropertyInfoList = demand.ItemPropertyInfoList;
                // Starts unassigned: zero assigned quantity and marking false.
                detail.AssignQty = 0;
                detail.AssignMarking = false;
                demandDetails.Add(detail);

                // The demand and detail variables are reused here; the previous objects are
                // already in the output lists, so reassigning does not lose them.
                foreach (var planDetail in stockPlan.DetailList)
                {
                    //生成需求头
                    demand = new DemandInfo();
                    demand.Id = generateIdHelper.GetNewId<MrpAssignDemand>();
                    demand.ProductId = stockPlan.ItemId;
                    demand.ProductExtProp = stockPlan.ItemExtProp;
                    demand.ProductExtPropName = stockPlan.ItemExtPropName;
                    demand.ProductPropertyInfoList = stockPlan.PropertyInfoList;

                    demand.ItemId = stockPlan.ItemId;
                    demand.ItemExtProp = stockPlan.ItemExtProp;
                    demand.ItemExtPropName = stockPlan.ItemExtPropName;
                    demand.ItemPropertyInfoList = stockPlan.PropertyInfoList;
                    demand.OrderID = demand.Id;
                    demand.PlanAmount = planDetail.PlanAmount - stockPlan.MinStock;
                    // .Date drops any time of day, so detail demands line up with the midnight
                    // dates used for the plan-level demand.
                    demand.RequireStartDate = planDetail.StartDate.Date;
                    demand.RequireEndDate = planDetail.StartDate.Date;
                    demand.DemandType = DemandSourceType.StockPlan;
                    demand.AssignMarking = false;
                    demands.Add(demand);

                    //生成需求单身
                    detail = new DemandDetailInfo();
                    detail.Id = generateIdHelper.GetNewId<MrpAssignDemandDetail>();
                    detail.DemandId = demand.Id;
                    detail.DemandType = demand.DemandType;
                    detail.ItemId = demand.ItemId;
                    detail.ItemExtProp = demand.ItemExtProp;
                    detail.ItemExtPropName = demand.ItemExtPropName;
                    detail.RequireStartDate = demand.RequireStartDate;
                    detail.UnitQty = 1;
                    detail.LossRate = 0;
                    detail.RequireQty = demand.PlanAmount;

                    //补全指派物料扩展属性需要
                    detail.PropertyInfoList = demand.ItemPropertyInfoList;
                    detail.AssignQty = 0;
                    detail.AssignMarking = false;
                    demandDetails.Add(detail);

                }
            }
        }

        /// <summary>
        /// 将库计划转为需求
        ///   最小库存作为需求数量
        /// </summary>
        /// <param name="demands"></param>
        /// <param name="demandDetails"></param>
        /// <param name="generateIdHelper"></param>
        public virtual void MinStockTransformDemands(out List<DemandInfo> demands, out List<DemandDetailInfo> demandDetails, QuickGenerateIdHelper generateIdHelper)
        {
            // Same header and detail shape as SafeStockTransformDemands, but with one pair per
            // plan and no walk over plan details. For example, a plan with MinStock 30 yields a
            // demand and a detail of 30, due today.
            demands = new List<DemandInfo>();
            demandDetails = new List<DemandDetailInfo>();

            foreach (var stockPlan in StockPlanList)
            {
                //生成需求头
                DemandInfo demand = new DemandInfo();
                demand.Id = generateIdHelper.GetNewId<MrpAssignDemand>();
                demand.ProductId = stockPlan.ItemId;
                demand.ProductExtProp = stockPlan.ItemExtProp;
                demand.ProductExtPropName = stockPlan.ItemExtPropName;
                demand.ProductPropertyInfoList = stockPlan.PropertyInfoList;

                demand.ItemId = stockPlan.ItemId;
                demand.ItemExtProp = stockPlan.ItemExtProp;
                demand.ItemExtPropName = stockPlan.ItemExtPropName;
                demand.ItemPropertyInfoList = stockPlan.PropertyInfoList;
                demand.OrderID = demand.Id;
                demand.PlanAmount = stockPlan.MinStock;
                // Unlike the safety-stock path, Delivery is also set here, to today.
                demand.Delivery = DateTime.Today;
                demand.RequireStartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                demand.RequireEndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                // Typed MinStock, while the safety-stock path uses StockPlan.
                demand.DemandType = DemandSourceType.MinStock;
                demand.AssignMarking = false;
                demands.Add(demand);

                //生成需求单身
                var detail = new DemandDetailInfo();
                detail.Id = generateIdHelper.GetNewId<MrpAssignDemandDetail>();
                detail.DemandId = demand.Id;
                detail.DemandType = demand.DemandType;
                detail.ItemId = demand.ItemId;
                detail.ItemExtProp = demand.ItemExtProp;
                detail.ItemExtPropName = demand.ItemExtPropName;
                detail.RequireStartDate = demand.RequireStartDate;
                detail.UnitQty = 1;
                detail.LossRate = 0;
                detail.RequireQty = demand.PlanAmount;

                //补全指派物料扩展属性需要
                detail.PropertyInfoList = demand.ItemPropertyInfoList;
                detail.AssignQty = 0;
                detail.AssignMarking = false;
                demandDetails.Add(detail);
            }
        }
    }
}
