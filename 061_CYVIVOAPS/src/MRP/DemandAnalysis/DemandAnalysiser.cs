/*
 * Runs demand analysis for one assignment program. Init loads the assignment details and then the
 * demand, production BOM, supply, material, relation and route pools and a calendar. It grows the
 * item id set with BOM items before supplies and routes are loaded. Analysis walks each assignment
 * detail through the LLC levels in ascending order, matching each item's filtered, sorted demands
 * to its supplies through the supplier, assigner and expander. Demands produced by expansion go
 * back into the demand pool. System-created orders without a code then get production order
 * numbers, so Init must run before Analysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.DemandAnalysis;
using CYVIVO.APS.MRP.DemandAnalysis.Impl;
using CYVIVO.APS.MRP.DemandAnalysis.Rules;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.Kitting.DemandMaterials;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.APS.ProductionOrders;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
    /// <summary>
    /// 需求分析
    /// </summary>
    [Service(FallbackType = typeof(DemandAnalysiser), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class DemandAnalysiser
    {
        /// <summary>
        /// 需求拆解器
        /// </summary>
        public IDataRestructuring DataRestructurer { get; protected set; }

        /// <summary>
        /// 需求扩展器
        /// </summary>
        public IDataExpanding DataExpander { get; protected set; }

        /// <summary>
        /// 供给提供器
        /// </summary>
        public IDataSupplying DataSupplier { get; protected set; }

        /// <summary>
        /// 分配供应订单
        /// </summary>
        public IDataAssigning DataAssigner { get; protected set; }

        /// <summary>
        /// Bom物料扩展
        /// </summary>
        public IBomCalculate BomCalculate { get; set; }

        /// <summary>
        /// 需求分析明细
        /// </summary>
        public EntityList<DemandAssignDetail> AssignDetailList { get; protected set; }

        /// <summary>
        /// 需求池
        /// </summary>
        public DemandDataPool DemandPool { get; protected set; }

        /// <summary>
        /// 供应池
        /// </summary>
        public SupplyDataPool SupplyPool { get; protected set; }

        /// <summary>
        /// 关系池
        /// </summary>
        public DemandSupplyRelationPool RelationPool { get; protected set; }

        /// <summary>
        /// BOM池
        /// </summary>
        public ProductBomPool BomPool { get; protected set; }

        /// <summary>
        /// 需求物料
        /// </summary>
        public DemandMaterialPool MaterialPool { get; protected set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public QuickGenerateIdHelper GenerateIdHelper { get; protected set; }

        /// <summary>
        /// 日历服务
        /// </summary>
        public CalendarPool CalPool { get; set; }

        /// <summary>
        /// 工艺路线
        /// </summary>
        public ProcessRoutePool RouteCal { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Init(double assignProjectId)
        {
            // A fresh id helper per Init, so ids from an earlier run are not carried over.
            GenerateIdHelper = new QuickGenerateIdHelper();
            AssignDetailList = AppRuntime.Service.Resolve<DemandAssignProgramController>().GetDemandAssignDetail(assignProjectId);
            // Without assignment details Analysis would have no rules to iterate, so the run is
            // rejected with a localized validation error.
            if (AssignDetailList.Count == 0) throw new Domain.Validation.ValidationException("请选择具有分配明细的分配方案".L10N());

            //加载需求池
            DemandPool = (DemandDataPool)AppRuntime.Service.Resolve(typeof(DemandDataPool));
            DemandPool.LoadData();

            // Demand items, without duplicates; this list is extended below and reused to scope
            // the supply, route and BOM loads.
            var itemIds = DemandPool.GetAllItemIds();
            // With no demand items the later pools stay unset; Analysis then has nothing to
            // process and returns without using them.
            if (itemIds.Count == 0) return;

            //加载生产类BOM
            BomPool = (ProductBomPool)AppRuntime.Service.Resolve(typeof(ProductBomPool));
            // Only BOMs of items with the Make source type are loaded.
            BomPool.LoadData(itemIds, new List<ItemSourceType> { ItemSourceType.Make }, null);
            BomPool.Validate();
            // Keys of the LLC dictionary are added so supplies and routes also cover BOM items
            // that have no direct demand; Distinct then drops items already present.
            itemIds.AddRange(BomPool.DicLLC.Select(p => p.Key).ToList());
            itemIds = itemIds.Distinct().ToList();

            //加载供应池
            SupplyPool = (SupplyDataPool)AppRuntime.Service.Resolve(typeof(SupplyDataPool));
            SupplyPool.LoadData(itemIds);

            //获取扩展器、提供器
            DataSupplier = (DemandDataSupplying)AppRuntime.Service.Resolve(typeof(DemandDataSupplying));
            DataAssigner = (SupplyOrderAssigning)AppRuntime.Service.Resolve(typeof(SupplyOrderAssigning));
            // Each role is resolved to a concrete type and cast, so a registration of another type
            // fails here with an invalid cast.
            DataExpander = (SupplyOrderExpanding)AppRuntime.Service.Resolve(typeof(SupplyOrderExpanding));

            //需求物料
            MaterialPool = (DemandMaterialPool)AppRuntime.Service.Resolve(typeof(DemandMaterialPool));
            MaterialPool.Load();

            //关系池初始化
            RelationPool = (DemandSupplyRelationPool)AppRuntime.Service.Resolve(typeof(DemandSupplyRelationPool));
            // Built from the demand and supply pools, so both must be loaded before this call.
            RelationPool.LoadData(DemandPool, SupplyPool);

            //初始化工艺路线
            RouteCal = (ProcessRoutePool)AppRuntime.Service.Resolve(typeof(ProcessRoutePool));
            RouteCal.Load(itemIds, true);

            // Demands exist here because itemIds was non-empty. The calendar window spans three
            // months either side: earliest delivery in month 4 and latest in month 6 give a window
            // from month 1 to month 9.
            var dateStart = DemandPool.DemandDataList.Min(p => p.Delivery).AddMonths(-3);
            var dateEnd = DemandPool.DemandDataList.Max(p => p.Delivery).AddMonths(3);

            //加载日历接口
            CalPool = new CalendarPool(dateStart, dateEnd);
            CalPool.Load();
        }

        /// <summary>
        /// 分析
        /// </summary>
        public virtual void Analysis()
        {
            // Both pools stay null when Init returned early for lack of demand items.
            if (BomPool == null || SupplyPool == null) return;

            foreach (var assignDetail in AssignDetailList)
            {
                // Groups items by the Item2 of the first tuple in each LLC entry, giving level to
                // item ids; it is rebuilt for each detail from the same BOM pool.
                var itemDic = BomPool.DicLLC
                    .GroupBy(p => p.Value.First().Item2)
                    .ToDictionary(p => p.Key, p => p.Select(q => q.Key).ToList());

                int llcMin = 0;
                int llcMax = 0;

                // With no BOM levels both bounds stay 0, so the level loop runs once and finds
                // nothing.
                if (itemDic.Count > 0)
                {
                    llcMin = itemDic.Min(p => p.Key);
                    llcMax = itemDic.Max(p => p.Key);
                }

                //过滤供应类型
                var supplyDataList = SupplyPool.GetFilteredSupplyData(assignDetail);
                // Supplies are filtered and sorted once per detail, before the level loop, and the
                // same list serves every level.
                supplyDataList = SupplyPool.GetSortedSupplyData(supplyDataList, assignDetail);

                for (var i = llcMin; i <= llcMax; i++)
                {
                    List<double> ids = null;
                    if (!itemDic.TryGetValue(i, out ids)) continue;

                    //过滤需求类型
                    var demandDataList = DemandPool.GetFilteredDemandData(assignDetail);
                    // Demands are fetched again at each level, so demands added by expansion at an
                    // earlier level are included; fully assigned demands are left out by the
                    // filter.
                    demandDataList = DemandPool.GetSortedDemandData(demandDataList, assignDetail);

                    // GroupBy keeps the sorted order within each item's group, so demands of one
                    // item are handled in priority order.
                    var dicDemands = demandDataList.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
                    foreach (var id in ids)
                    {
                        List<DemandData> demands = null;
                        if (!dicDemands.TryGetValue(id, out demands)) continue;

                        //需求处理
                        var suppliesById = supplyDataList.Where(p => p.ItemId == id).ToList();
                        // Iterates a snapshot list; AddDemand appends to the pool's own list, so
                        // new demands don't change this loop.
                        for (var j = 0; j < demands.Count; j++)
                        {
                            var demand = demands[j];

                            //分析一种
                            DataSupplier.GetSuppliedData(demand, suppliesById, this);
                            // The order matters: supplies are first attached to the demand, then
                            // assigned into relations, and only then are relations expanded into
                            // new demands.
                            var relations = DataAssigner.GetAssignedData(demand, this);
                            var list = DataExpander.GetExpandedData(relations, this);
                            list.ForEach(p => DemandPool.AddDemand(p));
                        }
                    }
                }
            }

            //生成新的订单号，并放于分配关系中
            GenerateNewCode();
        }

        /// <summary>
        /// 生成订单
        /// </summary>
        protected virtual void GenerateNewCode()
        {
            var relations = GetBaseDataRelations();
            // Only Order-type supplies created by the system that still have no order code receive
            // a number.
            var supplies = relations.Where(p => p.SupplyData != null
                && string.IsNullOrEmpty(p.SupplyData.OrderCode)
                && p.SupplyData.SupplyType == DemandSupplyType.Order
                && p.SupplyData.CreateType == CreateType.System).Select(p => p.SupplyData).ToList();
            if (supplies.Count == 0) return;

            // Fetches exactly as many numbers as there are supplies and assigns them by index;
            // three supplies get codes[0], codes[1] and codes[2].
            var codes = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderNos(supplies.Count);
            for (var i = 0; i < supplies.Count; i++)
            {
                supplies[i].OrderCode = codes[i];
            }
        }

        /// <summary>
        /// 取满足条件的需求与供应配比
        /// </summary>
        /// <returns></returns>
        public virtual List<BaseDataRelation> GetBaseDataRelations()
        {
            // RelationPool is null when Init returned early, so callers get an empty list instead
            // of an error.
            if (RelationPool == null) return new List<BaseDataRelation>();
            return RelationPool.GetBaseDataRelations();
        }

    }
}
