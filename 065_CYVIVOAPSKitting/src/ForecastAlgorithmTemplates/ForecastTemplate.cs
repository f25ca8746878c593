/*
 * Drives one forecast kitting run. It holds the shared pools and settings, fills them in a fixed
 * order, then matches demands to supplies one BOM level at a time. RegisterForecastProject stores
 * the offset and date settings. InitData builds the item dictionary, the lead-day pool and the
 * demand, supply, supply–demand and BOM pools. Analysis walks the low-level codes and hands each
 * level's demands, with the per-item supply lists, to the configured execute handles. The
 * extraction managers receive the template itself and read its pools, so the order of steps in
 * InitData matters. LinkSemaphore is called between the long steps so that a started heartbeat is
 * kept linked.
 */
using CYVIVO.APS.Common.ResourceCompetes;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Relations;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.ForecastProjects;
using CYVIVO.APS.Kitting.ForecastProjects.Enums;
using CYVIVO.APS.Kitting.LoadingAssignRules;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates
{
    /// <summary>
    /// For serialization to succeed, the pools and managers it references must be serializable too;
    /// the supply classes shown carry the same attribute.
    /// </summary>
    [Serializable]
    public class ForecastTemplate
    {
        #region 属性字段
        /// <summary>
        /// 需求分析管理器
        /// </summary>
        public ForecastDemandExtractionManager DemandExtractionManager { get; set; }

        /// <summary>
        /// 供应查找管理器
        /// </summary>
        public ForecastSupplyExtractionManager SupplyExtractionManager { get; set; }

        /// <summary>
        /// 需求池
        /// </summary>
        public ForecastDemandPool DemandPool { get; protected set; }

        /// <summary>
        /// 供应池
        /// </summary>
        public ForecastSupplyPool SupplyPool { get; protected set; }

        /// <summary>
        /// 供需关系池
        /// </summary>
        public ForecastSupplyDemandPool SupplyDemandPool { get; protected set; }

        /// <summary>
        /// 产品BOM池；存储物料的BOM信息；本次算法过程计算期间存储已处理的物料的BOM，同一物料在计算期间无需重复查找BOM
        /// </summary>
        public ProductBomPool BomPool { get; protected set; }

        /// <summary>
        /// 本次算法过程的产品的时效数据；存储订单数据一并或其他数据源过程产品的时效数据
        /// </summary>
        public ProductLeadDayPool ProductLeadDayPool { get; set; }

        /// <summary>
        /// 当前步骤的预测项目对象
        /// </summary>
        public ForecastProject ForecastProject { get; protected set; }

        /// <summary>
        /// 接口配置管理器
        /// </summary>
        public ForeInterfaceConfigManager InterConfigManager { get; protected set; }

        /// <summary>
        /// 快速生成ID对象
        /// </summary>
        public QuickGenerateIdHelper GenerateIdHelper { get; protected set; }

        /// <summary>
        /// 物料基础数据
        /// </summary>
        protected ItemController ItemCtrl { get; set; }

        /// <summary>
        /// 物料基础信息字典；Key-物料ID；Value-物料时效信息
        /// </summary>
        public Dictionary<double, ItemProductLeadDay> DicItemInfo { get; protected set; }

        /// <summary>
        /// 需求查找供应时的前偏移天数，为空则不限制前偏移数量
        /// </summary>
        public int? ForwardOffsets { get; protected set; }

        /// <summary>
        /// 需求查找供应时的后偏移天数，为空则不限制后偏移数量
        /// </summary>
        public int? BackwardOffsets { get; protected set; }

        /// <summary>
        /// 偏移量计量单位
        /// </summary>
        public OffsetUnit OffsetUnit { get; protected set; }

        /// <summary>
        /// 是否分析ATO
        /// </summary>
        public bool IsAto { get; protected set; }

        /// <summary>
        /// 分析的需求日期范围开始
        /// </summary>
        public DateTime DateRangeBeginValue { get; protected set; }

        /// <summary>
        /// 分析的需求日期范围结束
        /// </summary>
        public DateTime DateRangeEndValue { get; protected set; }

        /// <summary>
        /// 本次算法过程的资源竞争心跳辅助对象
        /// </summary>
        protected MrpHeartbeatAssistant heartbeatAssistant { get; set; }

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ForecastTemplate()
        {
            // The interface configuration exists from construction onward; Analysis relies on it
            // to generate and supply the pre-process, sorting, execute and output handles.
            this.InterConfigManager = new ForeInterfaceConfigManager();
            // The item controller is resolved from the service container once per template;
            // InitData uses it to load the full item lead-day list.
            this.ItemCtrl = AppRuntime.Service.Resolve<ItemController>();
        }
        #endregion

        #region 心跳控制开始/结束
        /// <summary>
        /// 启动心跳
        /// </summary>
        public virtual void StartUpHeartbeat()
        {
            // Each start builds a fresh compete record, marked as a running forecast compete for
            // the current user.
            ResourceCompete compete = new ResourceCompete();
            compete.UserId = AppRuntime.Identity.UserId;
            // A new GUID on every start gives each run its own batch identifier.
            compete.Batch = Guid.NewGuid().ToString();
            compete.CompeteType = ResourceCompeteType.ForecastCompete;
            compete.IsOnlyType = true;
            compete.IsRunning = true;
            compete.LastSynchro = DateTime.Now;

            this.heartbeatAssistant = new MrpHeartbeatAssistant(30); //构造函数传入超时秒数，此处默认设为30秒
            // StopHeartbeat and LinkSemaphore act only on the assistant created here.
            this.heartbeatAssistant.Start(compete);
        }

        /// <summary>
        /// 终止心跳
        /// </summary>
        public virtual void StopHeartbeat()
        {
            // The assistant stays null until StartUpHeartbeat has run, so stopping before starting
            // does nothing.
            if (this.heartbeatAssistant != null)
            {
                this.heartbeatAssistant.Stop();
            }
        }

        /// <summary>
        /// 连接心跳信号灯
        /// </summary>
        public void LinkSemaphore()
        {
            // Without a started heartbeat this does nothing, so InitData and Analysis can call it
            // whether or not a heartbeat was started.
            if (this.heartbeatAssistant != null)
            {
                this.heartbeatAssistant.LinkSemaphore();
            }
        }
        #endregion

        #region 注册预测项目信息
        /// <summary>
        /// 注册预测项目信息
        /// </summary>
        /// <param name="forwardOffsets"></param>
        /// <param name="backwardOffsets"></param>
        /// <param name="dateRangeBeginValue"></param>
        /// <param name="dateRangeEndValue"></param>
        /// <param name="isAto"></param>
        /// <param name="offsetUnit"></param>
        public virtual void RegisterForecastProject(int? forwardOffsets, int? backwardOffsets, DateTime dateRangeBeginValue, DateTime dateRangeEndValue, bool isAto, OffsetUnit offsetUnit)
        {
            // The values are stored as given, with no checks; a begin date later than the end date
            // is accepted unchanged.
            this.ForwardOffsets = forwardOffsets;
            this.BackwardOffsets = backwardOffsets;
            this.OffsetUnit = offsetUnit;
            this.DateRangeBeginValue = dateRangeBeginValue;
            this.DateRangeEndValue = dateRangeEndValue;
            this.IsAto = isAto;
        }
        #endregion

        #region 初始化数据源
        /// <summary>
        /// 初始化数据源
        /// </summary>
        public virtual void InitData()
        {
            // The BOM pool and ID helper are created first because the supply extraction manager,
            // run a few steps later, loads supply-item BOMs into this same pool.
            this.BomPool = new ProductBomPool();

            this.GenerateIdHelper = new QuickGenerateIdHelper();

            // ToDictionary throws if two entries share an ItemId. The resulting dictionary feeds
            // the lead-day pool and the supply extraction manager, and through SetItemInfo it
            // reaches the demands and supplies.
            List<ItemProductLeadDay> lstItem = this.ItemCtrl.GetItemProductLeadDay();
            this.DicItemInfo = lstItem.ToDictionary(p => p.ItemId);

            //初始化产品时效数据
            this.InitProductLeadDayPool();

            this.LinkSemaphore();

            // Demand extraction must come before InitProductBomPool, which loads BOMs for the
            // demand products found here.
            this.InitDemandData();

            this.LinkSemaphore();

            // Supply extraction adds the BOMs of supply items to the BomPool created above and
            // sets the item code and name on each new supply.
            this.InitSupplyData();

            this.InitSupplyDemandPool();   //初始化供需关系池；必须要在需求匹配供应资源前完成初始化

            this.LinkSemaphore();

            this.InitProductBomPool();

            // Item info is applied again to every demand and supply in the pools once all
            // extraction has finished.
            this.DemandPool.SetItemInfo(this.DicItemInfo);
            this.SupplyPool.SetItemInfo(this.DicItemInfo);
        }

        /// <summary>
        /// 初始化产品时效数据
        /// </summary>
        protected virtual void InitProductLeadDayPool()
        {
            // The pool comes from the service container and is loaded with every item's lead-day
            // record from DicItemInfo, so DicItemInfo must be built first.
            this.ProductLeadDayPool = AppRuntime.Service.Resolve<ProductLeadDayPool>();
            this.ProductLeadDayPool.Load(this.DicItemInfo.Values.ToList());
        }

        /// <summary>
        /// 初始化需求数据
        /// </summary>
        protected virtual void InitDemandData()
        {
            this.DemandPool = new ForecastDemandPool();
            // The manager receives the template itself; DemandPool is created just before, so it
            // exists when extraction runs.
            this.DemandExtractionManager = new ForecastDemandExtractionManager(this);
            List<string> demandRanges = new List<string>() { "需求管理" };
            this.DemandExtractionManager.ExtractDemandsByRange(demandRanges);
        }

        /// <summary>
        /// 初始化供应数据
        /// </summary>
        protected virtual void InitSupplyData()
        {
            this.SupplyPool = new ForecastSupplyPool();
            // The pool is created before the manager because ExtractSupplysByRange ends by adding
            // its results to ForecastTemplate.SupplyPool.
            this.SupplyExtractionManager = new ForecastSupplyExtractionManager(this);
            // The label is matched against the first item of each registered extraction point; it
            // is also the default the manager adds when given an empty list.
            List<string> supplyRanges = new List<string>() { "预测订单" };
            this.SupplyExtractionManager.ExtractSupplysByRange(supplyRanges);
        }

        /// <summary>
        /// 初始化供需关系池
        /// </summary>
        protected virtual void InitSupplyDemandPool()
        {
            // Each InitData call gets a fresh, empty pool, so relations from an earlier run on the
            // same template are not carried over.
            this.SupplyDemandPool = new ForecastSupplyDemandPool();
        }

        /// <summary>
        /// 初始化BOM数据
        /// </summary>
        protected virtual void InitProductBomPool()
        {
            //加载BOM；一次性缓存所有需求物料的BOM数据
            List<double> demandItemIds = this.DemandPool.GetAllDemandProductIds();
            // Duplicates are removed because several demands can share one product.
            demandItemIds = demandItemIds.Distinct().ToList();
            // These are the same two BOM source types used for the supply-side load.
            List<ItemSourceType> sourceTypes = new List<ItemSourceType>() { ItemSourceType.BBOMWB, ItemSourceType.PBOM };
            this.BomPool.LoadData(demandItemIds, sourceTypes);
            this.BomPool.Validate();
            // Only demands that carry a ProductBomId contribute, each ID once; for example,
            // demands with BOM IDs 5, 5 and none yield the list [5].
            this.BomPool.InitDicBomIdDetailList(this.DemandPool.GetDemandInfos().Where(p => p.ProductBomId.HasValue).Select(p => p.ProductBomId.Value).Distinct().ToList());
        }
        #endregion

        #region 算法入口
        /// <summary>
        /// 算法入口
        /// </summary>
        public virtual void Analysis()
        {
            // An empty demand pool stops the run with a validation error before any handle is
            // generated.
            if (!this.DemandPool.HasDemand())
            {
                throw new ValidationException("当前没有可分配的需求数据".L10N());
            }

            //初始化监控接口句柄；给各现实算法的接口分配监控接口的“爪子”
            this.InterConfigManager.GenerateInitMonitorHandle();

            //该监控处理接口从这里开始
            Dictionary<int, List<ItemUniqueInfo>> dicLLC = this.BomPool.DicLLC.Values.SelectMany(p => p).GroupBy(p => p.Item2).ToDictionary(p => p.Key, p => p.Select(a => a.Item1).ToList());
            // The line above regroups BomPool.DicLLC's item/level pairs into a level-to-items map,
            // e.g. (A,0), (B,1), (C,1) gives {0:[A], 1:[B,C]}. If it is empty, both bounds stay 0
            // and the loop below runs once, finds no level 0 and does nothing.
            int minlvl = 0;
            int maxlvl = 0;
            if (dicLLC.Count > 0)
            {
                // Levels between the minimum and maximum need not all exist; the loop skips the
                // missing ones.
                minlvl = dicLLC.Min(p => p.Key);
                maxlvl = dicLLC.Max(p => p.Key);
            }

            // Pre-processing runs after GenerateInitMonitorHandle and receives the whole template;
            // the sorting, execute and output handles are used only after GenerateMonitorHandle
            // below.
            this.InterConfigManager.PreProcessHandle.PreProcess(this);

            //生成分析流程的监控处理接口
            this.InterConfigManager.GenerateMonitorHandle();

            //获取供应排序句柄的处理结果
            List<ForeSupplyInfo> supplys = this.SupplyPool.GetSupplyInfos();
            // Supplies with nothing left are dropped before sorting; for example, ForecastQty 50
            // with AssignQty 50 gives 0 and is excluded. The sorted list is grouped by item once,
            // and that dictionary is reused for every level.
            supplys = supplys.Where(p => p.RemainSupplyQty > 0).ToList();
            supplys = this.InterConfigManager.SupplySortingHandle.GetSortedData(supplys);
            //构建供应池按物料分组Dictionary
            Dictionary<double, List<ForeSupplyInfo>> dicSupply = supplys.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());

            // Levels run from the lowest code to the highest, so all demands of lower-level items
            // reach the handles before any demand of a higher-level item.
            for (int Lvl = minlvl; Lvl <= maxlvl; Lvl++)
            {
                List<ItemUniqueInfo> lstItemUnqInfo = null;
                if (!dicLLC.TryGetValue(Lvl, out lstItemUnqInfo))
                {
                    continue;
                }

                // 获取需求数据
                List<ForeDemandInfo> demandData = this.DemandPool.GetDemandInfos();
                //筛选未保留资源分配的需求
                demandData = demandData.Where(p => p.AssignMarking == false).ToList();
                //获取需求排序句柄的处理结果
                demandData = this.InterConfigManager.DemandSortingHandle.GetSortedData(demandData);

                // 构建需求数据池按物料分组Dictionary
                Dictionary<double, List<ForeDemandInfo>> dicDemandInfo = demandData.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());

                // Demands are re-read, filtered to AssignMarking false and re-sorted on every
                // level, so a demand marked by then is left out. This list keeps the level's item
                // order and, within each item, the sorted order.
                List<ForeDemandInfo> lstDemandInfo = new List<ForeDemandInfo>();
                foreach (ItemUniqueInfo uniqueInfo in lstItemUnqInfo)
                {
                    List<ForeDemandInfo> lstValue = null;
                    // Items at this level with no open demand are skipped.
                    if (!dicDemandInfo.TryGetValue(uniqueInfo.ItemId, out lstValue))
                    {
                        continue;
                    }

                    lstDemandInfo.AddRange(lstValue);
                }
                // Every execute handle receives the same demand list, the shared supply dictionary
                // and the template, in list order; an empty demand list is still passed.
                foreach (IForecastExecute item in this.InterConfigManager.ExecuteHandleList)
                {
                    item.ExecuteData(lstDemandInfo, dicSupply, this);
                }
            }

            this.LinkSemaphore();

            //调用接口句柄对算法过程产生的无效的需求执行单数据和无效的具体的供需关系匹配结果数据进行清理，例如：需求满足数量为0的执行单等
            this.InterConfigManager.OutputHandle.TrimOutput(this);
        }
        #endregion
    }
}
