/*
 * Runs one material-requirements allocation pass. A project is registered first. Demand, supply,
 * BOM, replacement and forbid-expand data is then loaded into pools. Finally demands are matched
 * to supplies level by level, detail by detail. RegisterKittingProject must run before InitData,
 * and InitData before Analysis, because Analysis reads the project, the pools and the working
 * lists that InitData creates. Filtering, sorting, choosing, executing, updating and output are
 * done by handlers held in InterConfigManager, whose types are named by assembly-qualified strings
 * on the project and its details; this class only sequences them around paired log entries.
 */
namespace CYVIVO.APS.Kitting.AlgorithmTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.APS.Common.Expressions;
    using CYVIVO.APS.Common.ResourceCompetes;
    using CYVIVO.APS.Common.Tools;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.Impl;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.Relations;
    using CYVIVO.APS.Kitting.CombinationReplaces;
    using CYVIVO.APS.Kitting.ForbidExpands;
    using CYVIVO.APS.Kitting.ForbidItemReplaces;
    using CYVIVO.APS.Kitting.ItemBatchSettings;
    using CYVIVO.APS.Kitting.ItemBatchSettings.Models;
    using CYVIVO.APS.Kitting.ItemKittingConfigs;
    using CYVIVO.APS.Kitting.ItemReplaces;
    using CYVIVO.APS.Kitting.LoadingAssignRules;
    using CYVIVO.APS.Kitting.MrpAssignLogs;
    using CYVIVO.APS.Kitting.MrpAssignLogs.Services;
    using CYVIVO.APS.Kitting.MrpAssignProjects;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items;
    using CYVIVO.Items.ProductBoms;
    using CYVIVO.Items.ProductBoms.Models;

    [Serializable]
    public class MrpTemplate
    {
        /// <summary>
        /// Stamps AssignTime with local time, creates the log handle and handler manager, and
        /// resolves the item and batch-setting controllers from the service container; every pool
        /// stays null until InitData runs.
        /// </summary>
        public MrpTemplate()
        {
            this.AssignTime = DateTime.Now;
            this.LogHandle = new MrpAssignLogHandle();
            this.InterConfigManager = new InterfaceConfigManager();
            this.ItemCtrl = AppRuntime.Service.Resolve<ItemController>();
            this.BatchSettingCtrl = AppRuntime.Service.Resolve<ItemBatchSettingController>();
        }

        public MrpDemandExtractionManager DemandExtractionManager { get; set; }

        public MrpSupplyExtractionManager SupplyExtractionManager { get; set; }

        /// <summary>
        /// Created in InitDemandData; Analysis dereferences it first, so calling Analysis before
        /// InitData fails here.
        /// </summary>
        public MrpDemandPool DemandPool { get; protected set; }

        public MrpSupplyPool SupplyPool { get; protected set; }

        public MrpSupplyDemandPool SupplyDemandPool { get; protected set; }

        public List<IDemandExtraction> MemoryDemandList { get; set; }

        public MrpDemandMaterialPool DemandMaterialPool { get; protected set; }

        public ProductBomPool BomPool { get; protected set; }

        public MrpForbidExpandPool ForbidExpandPool { get; protected set; }

        public ItemPropertyValuePool ItemPropertyValuePool { get; protected set; }

        public MrpItemReplacePool ItemReplacePool { get; protected set; }

        public MrpCombinationReplacePool ComReplacePool { get; protected set; }

        public ItemKittingConfigPool KittingConfigPool { get; protected set; }

        public ProductLeadDayPool ProductLeadDayPool { get; set; }

        public MrpAssignProject MrpAssignProject { get; protected set; }

        public DateTime DeadLine { get; set; }

        public bool IsSyncData { get; set; }

        /// <summary>
        /// Keyed by ItemId from LoadData and handed to the demand, demand-material and supply pools
        /// at the end of InitData.
        /// </summary>
        public Dictionary<double, ItemProductLeadDay> DicItemInfo { get; protected set; }

        public Dictionary<double, ItemBatchSettingInfo> DicBatchSettingInfo { get; protected set; }

        public BatchSettingConfigValue BatchSettingConfig { get; protected set; }

        /// <summary>
        /// Demands of the current low-level code still waiting for assignment; Analysis replaces it
        /// per level and removes demands once the result handler reports them assigned.
        /// </summary>
        public List<DemandDetailInfo> CurrUnDemandInfoList { get; protected set; }

        /// <summary>
        /// Demands assigned during one Analysis call, across all details and levels; only its first
        /// entry is passed to the choose handler.
        /// </summary>
        public List<DemandDetailInfo> CurrDemandInfoList { get; protected set; }

        /// <summary>
        /// The detail currently being processed, readable by handlers that receive this template.
        /// </summary>
        public MrpAssignProjectDetail CurrMrpAssignProjectDetail { get; protected set; }

        public InterfaceConfigManager InterConfigManager { get; protected set; }

        public MrpAssignLogHandle LogHandle { get; set; }

        public DateTime AssignTime { get; protected set; }

        public QuickGenerateIdHelper GenerateIdHelper { get; protected set; }

        protected ItemController ItemCtrl { get; set; }

        protected ItemBatchSettingController BatchSettingCtrl { get; set; }

        protected MrpHeartbeatAssistant heartbeatAssistant { get; set; }

        /// <summary>
        /// Builds a running MRP compete record for the current user with a fresh GUID batch, marked
        /// IsOnlyType, and starts a heartbeat assistant constructed with 30.
        /// </summary>
        public virtual void StartUpHeartbeat()
        {
            var status = new ResourceCompete();
            status.UserId = AppRuntime.Identity.UserId;
            status.Batch = Guid.NewGuid().ToString();
            status.CompeteType = ResourceCompeteType.MrpCompete;
            status.IsOnlyType = true;
            status.IsRunning = true;
            status.LastSynchro = DateTime.Now;
            this.heartbeatAssistant = new MrpHeartbeatAssistant(30);
            this.heartbeatAssistant.Start(status);
        }

        /// <summary>
        /// Does nothing when no heartbeat was started.
        /// </summary>
        public virtual void StopHeartbeat()
        {
            if (this.heartbeatAssistant != null)
            {
                this.heartbeatAssistant.Stop();
            }
        }

        /// <summary>
        /// The null guard lets InitData and Analysis call this between phases even when no
        /// heartbeat is running.
        /// </summary>
        public void LinkSemaphore()
        {
            if (this.heartbeatAssistant != null)
            {
                this.heartbeatAssistant.LinkSemaphore();
            }
        }

        /// <summary>
        /// Stores the project, deadline and sync flag, and writes default handler type names into
        /// the passed project and its details wherever they are empty, so the caller's object is
        /// changed. The project must not be null.
        /// </summary>
        public virtual void RegisterKittingProject(MrpAssignProject mrpAssignProject, DateTime deadLine, bool isSyncData)
        {
            this.MrpAssignProject = mrpAssignProject;
            this.DeadLine = deadLine;
            this.IsSyncData = isSyncData;
            // An empty or null pre-process name falls back to PriorAssignPreProcess; output falls
            // back to DefaultOutput the same way.
            if (string.IsNullOrEmpty(this.MrpAssignProject.PreProcessFullCode))
            {
                this.MrpAssignProject.PreProcessFullCode = typeof(PriorAssignPreProcess).AssemblyQualifiedName;
            }

            if (string.IsNullOrEmpty(this.MrpAssignProject.OutputFullCode))
            {
                this.MrpAssignProject.OutputFullCode = typeof(DefaultOutput).AssemblyQualifiedName;
            }

            foreach (var detail in this.MrpAssignProject.MrpAssignProjectDetailList)
            {
                // Only a detail with no demand sort rules gets the default: RequireStartDate
                // ascending, priority 100. Rules that are already present are left as they are.
                if (detail.DemandSortList.IsNullOrEmpty())
                {
                    var sort = new MrpDemandSort();
                    sort.Property = "RequireStartDate";
                    sort.PropertyName = "需求日期".L10N();
                    sort.OrderByType = OrderType.Asc;
                    sort.Priority = 100;
                    detail.DemandSortList.Add(sort);
                }

                // Same default for supplies, ordered by SupplyDate ascending.
                if (detail.SupplySortList.IsNullOrEmpty())
                {
                    var sort = new MrpSupplySort();
                    sort.Property = "SupplyDate";
                    sort.PropertyName = "供应日期".L10N();
                    sort.OrderByType = OrderType.Asc;
                    sort.Priority = 100;
                    detail.SupplySortList.Add(sort);
                }

                // Each per-detail handler name left empty falls back to its Default
                // implementation, so every detail ends up with all four names set.
                if (string.IsNullOrEmpty(detail.AdjustSeqFullCode))
                {
                    detail.AdjustSeqFullCode = typeof(DefaultAdjusting).AssemblyQualifiedName;
                }

                if (string.IsNullOrEmpty(detail.ChooseAssignFullCode))
                {
                    detail.ChooseAssignFullCode = typeof(DefaultChoose).AssemblyQualifiedName;
                }

                if (string.IsNullOrEmpty(detail.ChooseResultFullCode))
                {
                    detail.ChooseResultFullCode = typeof(DefaultChooseResult).AssemblyQualifiedName;
                }

                if (string.IsNullOrEmpty(detail.UpdateDataFullCode))
                {
                    detail.UpdateDataFullCode = typeof(DefaultUpdating).AssemblyQualifiedName;
                }
            }
        }

        /// <summary>
        /// 加载全量数据【需求、供应、Bom、替代、禁止替代、用量、禁止用量】
        /// </summary>
        public virtual void InitData()
        {
            // Each phase log is opened and closed by two calls with the same type and empty text.
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.DemandExtraction, "");
            this.BomPool = new ProductBomPool();
            this.GenerateIdHelper = new QuickGenerateIdHelper();
            // LoadData must come first, because the lead-day pool and the final SetItemInfo calls
            // both read DicItemInfo.
            this.LoadData();
            this.InitItemPropertyValue();
            this.InitProductLeadDayPool();
            this.InitKittingConfigPool();
            this.LinkSemaphore();
            // Demands must be loaded before the BOM, since InitProductBomPool and InitReplacePool
            // take their item ids from the demand pools.
            this.InitDemandData();  // 加载需求
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.DemandExtraction, "");

            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.SupplyExtraction, "");
            this.LinkSemaphore();
            this.InitSupplyData(); // 加载供应
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.SupplyExtraction, "");
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.BaseData, "");
            this.InitSupplyDemandPool();

            this.LinkSemaphore();
            // Order matters: the BOM needs demand item ids, and InitReplacePool needs
            // BomPool.DicLLC filled by this call.
            this.InitProductBomPool(); // 加载BOM
            this.InitReplacePool(); // 加载Replace【Item Combination】
            this.InitForbidExpandPool(); // 加载禁止Item用量
            // Analysis only clears these lists and never creates them, so it relies on InitData
            // having run.
            this.CurrUnDemandInfoList = new List<DemandDetailInfo>();
            this.CurrDemandInfoList = new List<DemandDetailInfo>();

            this.DemandPool.SetItemInfo(this.DicItemInfo, null);
            this.DemandMaterialPool.SetItemInfo(this.DicItemInfo, null);
            this.SupplyPool.SetItemInfo(this.DicItemInfo, null);
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.BaseData, "");
        }

        /// <summary>
        /// Duplicate ItemId values in either list make ToDictionary throw, so each item may appear
        /// once per source.
        /// </summary>
        protected virtual void LoadData()
        {
            var lst = this.ItemCtrl.GetItemProductLeadDay();
            this.DicItemInfo = lst.ToDictionary(p => p.ItemId);
            var lstBatchSetting = this.BatchSettingCtrl.GetItemBatchSettingInfos();
            this.DicBatchSettingInfo = lstBatchSetting.ToDictionary(p => p.ItemId);
            this.BatchSettingConfig = this.BatchSettingCtrl.GetBatchSettingConfig();
        }

        protected virtual void InitItemPropertyValue()
        {
            this.ItemPropertyValuePool = new ItemPropertyValuePool();
            // The cast selects the List<double> overload of Load for the null argument.
            this.ItemPropertyValuePool.Load((List<double>)null);
        }

        protected virtual void InitProductLeadDayPool()
        {
            // Taken from the service container rather than constructed here, then loaded with
            // every lead-day record from DicItemInfo.
            this.ProductLeadDayPool = AppRuntime.Service.Resolve<ProductLeadDayPool>();
            this.ProductLeadDayPool.Load(this.DicItemInfo.Values.ToList());
        }

        protected virtual void InitKittingConfigPool()
        {
            this.KittingConfigPool = AppRuntime.Service.Resolve<ItemKittingConfigPool>();
            this.KittingConfigPool.Load();
        }

        /// <summary>
        /// Merges the comma-separated DemandRange of every detail into one distinct list, so each
        /// range is extracted once. Example: "A,B" and "B,C" give A, B, C. Entries are not trimmed,
        /// so "A, B" yields "A" and " B".
        /// </summary>
        protected virtual void InitDemandData()
        {
            this.DemandPool = new MrpDemandPool();
            this.DemandMaterialPool = new MrpDemandMaterialPool();
            this.DemandExtractionManager = new MrpDemandExtractionManager(this);
            var lstRange = new List<string>();
            var lstAllRange = this.MrpAssignProject.MrpAssignProjectDetailList.Select(p => p.DemandRange).ToList();
            foreach (var a in lstAllRange)
            {
                lstRange.AddRange(a.Split(','));
            }

            lstRange = lstRange.Distinct().ToList();
            this.DemandExtractionManager.ExtractDemandsByRange(lstRange);
        }

        /// <summary>
        /// Same merge over SupplyRange, feeding one supply extraction for all details.
        /// </summary>
        protected virtual void InitSupplyData()
        {
            this.SupplyPool = new MrpSupplyPool();
            this.SupplyExtractionManager = new MrpSupplyExtractionManager(this);
            var lstRange = new List<string>();
            var lstAllRange = this.MrpAssignProject.MrpAssignProjectDetailList.Select(p => p.SupplyRange).ToList();
            foreach (var a in lstAllRange)
            {
                lstRange.AddRange(a.Split(','));
            }

            lstRange = lstRange.Distinct().ToList();
            this.SupplyExtractionManager.ExtractSupplysByRange(lstRange);
        }

        protected virtual void InitSupplyDemandPool()
        {
            this.SupplyDemandPool = new MrpSupplyDemandPool();
        }

        /// <summary>
        /// Loads BOMs only for items that appear in either demand pool, de-duplicated, for the
        /// sale-out-store, produce and all source types, then validates the loaded pool.
        /// </summary>
        protected virtual void InitProductBomPool()
        {
            var lstId = this.DemandPool.GetAllDemandItemIds();
            lstId.AddRange(this.DemandMaterialPool.GetAllDemandItemIds());
            lstId = lstId.Distinct().ToList();
            var lstSource = new List<ItemSourceType>
                {
                    ItemSourceType.SaleOutStore,
                    ItemSourceType.Produce,
                    ItemSourceType.All,
                };
            this.BomPool.LoadData(lstId, lstSource, this.ItemPropertyValuePool);
            this.BomPool.Validate();
        }

        /// <summary>
        /// Widens the id set with every key of BomPool.DicLLC. One forbid-replace pool is loaded
        /// once and shared by the item and combination replace pools.
        /// </summary>
        protected virtual void InitReplacePool()
        {
            var lstDicId = this.DemandPool.GetAllDemandItemIds();
            lstDicId.AddRange(this.DemandMaterialPool.GetAllDemandItemIds());
            lstDicId.AddRange(this.BomPool.DicLLC.Select(p => p.Key).ToList());
            lstDicId = lstDicId.Distinct().ToList();
            var forbidPool = new ForbidItemReplacePool();
            forbidPool.Load(lstDicId, this.ItemPropertyValuePool);
            this.ItemReplacePool = new MrpItemReplacePool();
            this.ItemReplacePool.Load(lstDicId, this.ItemPropertyValuePool, forbidPool);
            this.ComReplacePool = new MrpCombinationReplacePool();
            this.ComReplacePool.Load(lstDicId, this.ItemPropertyValuePool, forbidPool);
        }

        protected virtual void InitForbidExpandPool()
        {
            this.ForbidExpandPool = new MrpForbidExpandPool();
            this.ForbidExpandPool.Load(this.ItemPropertyValuePool);
        }

        /// <summary>
        /// Returns whatever the output handler produces. It throws when no project is registered or
        /// the demand pool holds nothing.
        /// </summary>
        public virtual double Analysis()
        {
            if (this.MrpAssignProject == null || !this.DemandPool.HasDemand())
            {
                throw new ValidationException("当前没有可分配的需求数据".L10N());
            }

            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.PreProcess, "");
            this.InterConfigManager.GenerateInitMonitorHandle(this.MrpAssignProject.PreProcessFullCode, this.MrpAssignProject.OutputFullCode);
            this.CurrUnDemandInfoList.Clear();
            this.CurrDemandInfoList.Clear();
            var lstDetail = this.MrpAssignProject.MrpAssignProjectDetailList.ToList();
            // Regroups every (Item1, Item2) pair in DicLLC values by its level Item2. Example:
            // {(X,0),(Y,1)} and {(Z,1)} become {0:[X], 1:[Y,Z]}.
            var dicLLC = this.BomPool.DicLLC.Values.SelectMany(p => p).GroupBy(p => p.Item2)
                .ToDictionary(p => p.Key, p => p.Select(a => a.Item1).ToList());
            var iMinLlc = 0;
            var iMaxLlc = 0;
            // With no levels, min and max stay 0, so the level loop makes one pass and skips it.
            if (dicLLC.Count > 0)
            {
                iMinLlc = dicLLC.Min(p => p.Key);
                iMaxLlc = dicLLC.Max(p => p.Key);
            }

            // Pre-processing runs once, before any detail, with handlers built from the project's
            // type names.
            this.InterConfigManager.PreProcessHandle.PreProcess(this);
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.PreProcess, "");

            // 方案明细循环
            foreach (var detail in lstDetail)
            {
                // Details run in list order, and each one sees assignments made by the details
                // before it.
                var strLog = "方案明细【{0}】物料分配,运算开始...".L10nFormat(detail.ExecuteNo);
                this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.ItemAssign, strLog);
                this.CurrMrpAssignProjectDetail = detail;
                // Handlers are regenerated per detail so that detail's type names and rules apply.
                this.InterConfigManager.GenerateMonitorHandle(detail);

                var lstFilter = detail.DemandWhereList.ToDefineList<MrpDemandWhere, MrpWhere>();
                var lstSortRule = detail.DemandSortList.ToDefineList<MrpDemandSort, MrpSort>();
                var lstFilterSupply = detail.SupplyWhereList.ToDefineList<MrpSupplyWhere, MrpWhere>();
                var lstSortRuleSupply = detail.SupplySortList.ToDefineList<MrpSupplySort, MrpSort>();
                // Per detail, supplies are filtered by its conditions, those with no remaining
                // quantity are dropped, the rest are marked in range, sorted, and grouped by
                // ItemId. LINQ GroupBy keeps the sorted order inside each group.
                var lstSupplyInfo = this.InterConfigManager.SupplyFilterHandle.GetFilteredData(this.SupplyPool.GetSupplyInfos(), lstFilterSupply);
                lstSupplyInfo = lstSupplyInfo.Where(p => p.RemainSupplyQty > 0).ToList();
                lstSupplyInfo.ForEach(p => p.IsFilterRange = true);
                lstSupplyInfo = this.InterConfigManager.SupplySortingHandle.GetSortedData(lstSupplyInfo, lstSortRuleSupply);
                var dicSupplyInfo = lstSupplyInfo.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());

                // 按LLC循环需求
                for (var iLlc = iMinLlc; iLlc <= iMaxLlc; iLlc++)
                {
                    // Levels are visited in ascending order from min to max; a level with no items
                    // is skipped.
                    this.LinkSemaphore();
                    List<ItemUniqueInfo> lstItemId;
                    if (!dicLLC.TryGetValue(iLlc, out lstItemId))
                    {
                        continue;
                    }

                    // Filtered again from the whole material pool at each level, so demands whose
                    // AssignMarking was set at an earlier level or detail are excluded.
                    var lstDemandMaterialInfo = this.InterConfigManager.DemandFilterHandle.GetFilteredData(this.DemandMaterialPool.GetAllDemandDetailInfos(), lstFilter);
                    lstDemandMaterialInfo = lstDemandMaterialInfo.Where(p => !p.AssignMarking).ToList();
                    lstDemandMaterialInfo.ForEach(a => a.IsFilterRange = true);
                    lstDemandMaterialInfo = this.InterConfigManager.DemandSortingHandle.GetSortedData(lstDemandMaterialInfo, lstSortRule);
                    // The adjusting handler receives the sorted list plus this template and may
                    // return a different list.
                    lstDemandMaterialInfo = this.InterConfigManager.DemandAdjustingHandle.GetAdjustedData(lstDemandMaterialInfo, this);
                    var dicDemandMaterialInfo = lstDemandMaterialInfo.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
                    var lstAllDemandInfo = new List<DemandDetailInfo>();
                    foreach (var itemInfo in lstItemId)
                    {
                        List<DemandDetailInfo> lstDemand;
                        if (!dicDemandMaterialInfo.TryGetValue(itemInfo.ItemId, out lstDemand))
                        {
                            continue;
                        }

                        // Keeps an item's demands only when their property info intersects that
                        // item's property group at this level.
                        lstAllDemandInfo.AddRange(lstDemand.Where(p => p.PropertyInfoList.IntersectPropertyGroup(itemInfo.ItemPropertyInfoList)));
                    }

                    // The loop guard allows twice the initial demand count. Example: 5 demands
                    // allow 10 rounds, and the 11th round throws.
                    var iMaxLoop = lstAllDemandInfo.Count * 2;
                    var iCurrLoop = 0;
                    this.CurrUnDemandInfoList = lstAllDemandInfo.ToList();
                    while (this.CurrUnDemandInfoList.Count > 0)
                    {
                        iCurrLoop++;
                        if (iCurrLoop > iMaxLoop)
                        {
                            throw new ValidationException("逻辑存在死循环的情况，请检查相关逻辑");
                        }

                        // The choose handler picks the next batch from the unassigned demands; the
                        // hint is null until something has been assigned.
                        var lstCurrDemand = this.InterConfigManager.DemandChooseHandle.GetChoosedData(this.CurrUnDemandInfoList, this.CurrDemandInfoList.FirstOrDefault(), this);
                        foreach (var execRule in this.InterConfigManager.ExecuteHandleList)
                        {
                            // Every execute handler runs in list order on the same batch and the
                            // per-item supply dictionary.
                            execRule.ExecuteData(lstCurrDemand, dicSupplyInfo, this);
                        }

                        // The updating handler runs whether or not the batch was assigned. An
                        // unassigned batch stays in the waiting list, and only the loop guard
                        // stops a repeat.
                        var isAssign = this.InterConfigManager.DemandChooseResultHandle.ChooseResult(lstCurrDemand, dicSupplyInfo, this);
                        this.InterConfigManager.DemandUpdatingHandle.UpdateData(lstCurrDemand, this);
                        if (isAssign)
                        {
                            lstCurrDemand.ForEach(p => this.CurrUnDemandInfoList.Remove(p));
                            lstCurrDemand.ForEach(p => this.CurrDemandInfoList.Add(p));
                        }
                    }
                }

                strLog = "方案明细【{0}】物料分配,运算结束...".L10nFormat(detail.ExecuteNo);
                this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.ItemAssign, strLog);
            }

            // Throws when no material demand was ever marked in range, meaning no detail's filter
            // matched any unassigned demand at a visited level.
            if (this.DemandMaterialPool.GetAllDemandDetailInfos().All(p => !p.IsFilterRange))
            {
                throw new ValidationException("当前没有可分配的需求数据".L10N());
            }

            this.LinkSemaphore();
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.OutPut, "");
            // The output handler's return value becomes the result of Analysis.
            var ret = this.InterConfigManager.OutputHandle.TrimOutput(this);
            this.LogHandle.CreateAssignLogDetail(MrpAssignLogType.OutPut, "");
            return ret;
        }
    }
}
