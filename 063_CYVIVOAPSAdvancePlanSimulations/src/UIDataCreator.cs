/*
 * Builds the data behind the advance plan simulation chart, which sets capacity against loading
 * for each factory group and date cycle. LoadSettings fixes Settings and the date window.
 * LoadingFacility fills FaPool. LoadingBasePool builds the calendar, capacity and loading pools
 * from those dates and facilities. LoadBaseData fills the lookup dictionaries and default menu
 * flags. GeneratePillarContainerRow stores FacilityGroupList, which FilterPillarContainerRow later
 * walks. Each row holds one container per cycle with a capacity pillar and a loading pillar, and
 * the Settings display flags decide which buckets those pillars show. LoadingPool holds the
 * editable per-order data that HasChanged and SaveChanged read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common;
using CYVIVO.Services;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Items.ProductModels;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.ProcessTechOrders.ViewModels;
using CYVIVO.APS.ProductionOrders.ViewModels;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.AdvancePlan.Simulations.VersionCompares;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.CSM.Customers;
using CYVIVO.APS.AdvancePlan.Simulations.OrderPlans;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.KpiParamSettings.Models;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// Holds state across the loading steps, so callers must run them in order before generating
    /// rows; the virtual members let a derived class change how groups, pillars and base data are
    /// produced.
    /// </summary>
    public class UIDataCreator
    {
        #region 常量及属性
        /// <summary>
        /// Key looked up in the menu config by HasResourceGroup; a true value under it adds the
        /// resource group level to headers, grouping and pool queries.
        /// </summary>
        public static string ResGroup { get { return "资源组"; } }
        /// <summary>
        /// 当前服务器时间
        /// </summary>
        public DateTime DateNow { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 模拟设置
        /// </summary>
        public ApSetting Settings { get; set; }
        /// <summary>
        /// 字典中存放类型
        /// </summary>
        public Dictionary<double, ProcessTechType> DicProcessTechType { get; set; }
        /// <summary>
        /// 字典的客户
        /// </summary>
        public Dictionary<double, SimpleCustomerViewModel> DicCustomer { get; set; }
        /// <summary>
        /// 字典中存放组织
        /// </summary>
        public Dictionary<double, Enterprise> DicEnterprise { get; set; }
        /// <summary>
        /// 字典中存放型号
        /// </summary>
        public Dictionary<double, ProductModel> DicProductModel { get; set; }
        /// <summary>
        /// 工厂分组数据集合
        /// </summary>
        protected List<FacilityGroup> FacilityGroupList { get; set; }

        /// <summary>
        /// 字典款式
        /// </summary>
        public Dictionary<double, SimpleItemInfo> DicSimpleItemInfo { get; set; }
        /// <summary>
        /// 制程
        /// </summary>
        public Dictionary<double, ProcessTechInfo> DicProcessTechInfo { get; set; }
        /// <summary>
        /// Kpi参数配置信息
        /// </summary>
        public List<KpiParamSettingInfo> KpiParamSettingInfos { get; set; }
        /// <summary>
        /// 改变状态
        /// </summary>
        public bool HasChanged { get { return this.LoadingPool.DicPoData.Values.Any(p => p.OperateType != DBOperateType.None); } }
        /// <summary>
        /// 数据变化前历史备份
        /// </summary>
        public VersionManager VersionManage { get; set; }
        /// <summary>
        /// Created in the constructor, unlike the other pools, because LoadingFacility fills it
        /// before any dates or calendars are needed.
        /// </summary>
        public FacilityPool FaPool { get; set; }
        /// <summary>
        /// Built in LoadingBasePool for StartDate..EndDate; the capacity and loading pools are
        /// constructed on it.
        /// </summary>
        public CalendarPool CalPool { get; set; }
        /// <summary>
        /// Null until LoadingBasePool runs; GetData here supplies the capacity details for each
        /// cycle and group.
        /// </summary>
        public CapacityPool CapacityPool { get; set; }
        /// <summary>
        /// Null until LoadingBasePool runs; its DicPoData entries carry the OperateType marks that
        /// HasChanged and SaveChanged read.
        /// </summary>
        public LoadingPool LoadingPool { get; set; }
        /// <summary>
        /// Loaded per distinct factory id in LoadingBasePool.
        /// </summary>
        public OffsetRulePool OffsetRulePool { get; set; }
        /// <summary>
        /// Loaded per distinct factory id in LoadingBasePool, alongside OffsetRulePool.
        /// </summary>
        public CapacityQuotaPool CapacityQuotaPool { get; set; }

        #endregion
        #region 构造函数

        /// <summary>
        /// Only Settings and FaPool exist after construction; every other pool and dictionary stays
        /// null until the load methods run.
        /// </summary>
        public UIDataCreator()
        {
            this.Settings = new ApSetting();
            this.FaPool = new FacilityPool();
        }

        #endregion
        #region 方法
        /// <summary>
        /// 加载系统设置
        /// </summary>
        public void LoadSettings()
        {
            // Must come first, because the week offsets and the menu config read below and by
            // later steps come from the loaded settings.
            this.Settings.Load();
            // Uses the host's clock, cut to the date, so the window does not depend on the
            // client's time of day.
            this.DateNow = AppRuntime.Service.Resolve<DataPortal.HostController>().GetHostTime().Date;
            // Both ends of the window are measured from the week start that GetWeekFirstDay
            // returns for today.
            DateTime begin = this.DateNow.GetWeekFirstDay();
            // Whole-week offset; with StartOffsetWeek = -1 the window starts 7 days before begin.
            this.StartDate = begin.AddDays(this.Settings.StartOffsetWeek * 7);
            // Ends on the last day of the offset week: with EndOffsetWeek = 2 this is begin +
            // (3*7-1) = begin + 20, so offsets -1 and 2 give a 28-day inclusive window.
            this.EndDate = begin.AddDays((this.Settings.EndOffsetWeek + 1) * 7 - 1);
        }
        /// <summary>
        /// 获取工厂List
        /// </summary>
        public void LoadingFacility()
        {
            // Fills FaPool.DicAllFacility, which the hide/show pass below and LoadingBasePool both
            // read.
            FaPool.LoadingFacility(null);
            // Keys join a factory id and a group id with ApSetting.KeySeparate; the value says
            // whether that group is shown.
            Dictionary<string, bool> hideGroupDic = this.Settings.GetHideResourceGroupDic();
            #region 更改xml中的隐藏资源组的显示。
            hideGroupDic.ForEach(p =>
            {
                int index = p.Key.IndexOf(ApSetting.KeySeparate);
                double faId = Convert.ToDouble(p.Key.Substring(0, index));
                double groupId = Convert.ToDouble(p.Key.Substring(index + ApSetting.KeySeparate.Length));
                // Matches every facility of that factory and group; when none match, the entry
                // changes nothing.
                List<Facility> temp = FaPool.DicAllFacility.Values.Where(q => q.FactoryID == faId && q.GroupID == groupId).ToList();
                // Shown groups get view-only permission and hidden ones lose permission,
                // overriding whatever FaPool loaded for those facilities.
                if (p.Value)
                {
                    temp.ForEach(f =>
                    {
                        f.Visible = true;
                        f.Authorized = PermissionType.View;
                    });
                }
                else
                {
                    temp.ForEach(f =>
                    {
                        f.Visible = false;
                        f.Authorized = PermissionType.None;
                    });
                }
            });
            #endregion
        }

        /// <summary>
        /// Needs LoadSettings (dates) and LoadingFacility (facilities) to have run; it replaces all
        /// pools, so a second call discards earlier edits held in LoadingPool.
        /// </summary>
        public void LoadingBasePool()
        {
            // Distinct factory ids, so the rule and quota pools load once per factory rather than
            // once per facility.
            List<double> faIdList = this.FaPool.DicAllFacility.Values.Select(x => x.FactoryID).Distinct().ToList();
            this.OffsetRulePool = new OffsetRulePool();
            this.OffsetRulePool.Load(faIdList);
            this.CapacityQuotaPool = new CapacityQuotaPool();
            this.CapacityQuotaPool.Load(faIdList);

            // Calendar must be loaded before the capacity and loading pools, which are constructed
            // on it.
            this.CalPool = new CalendarPool(this.StartDate, this.EndDate);
            this.CalPool.Load();
            this.CapacityPool = new CapacityPool(this.CalPool);
            // The scheduling and standard-unit flags are fixed into the loading pool here, so
            // changing them in Settings later needs this method to run again.
            this.LoadingPool = new LoadingPool(this.CalPool, this.Settings.IsSchedulingCalculation, this.Settings.IsStandardUnitCalculation);
            this.CapacityPool.Load(this.StartDate, this.EndDate, this.FaPool.DicAllFacility.Values);
            this.LoadingPool.Load(this.StartDate, this.EndDate, this.FaPool.DicAllFacility.Values);

            // Loaded last, after all pools exist.
            this.LoadKpiParamSettingInfo();
        }
        /// <summary>
        /// 加载kpi参数配置信息
        /// </summary>
        public virtual void LoadKpiParamSettingInfo()
        {
            // Settings saved for the current identity come first.
            this.KpiParamSettingInfos = AppRuntime.Service.Resolve<KpiParamSettingController>().GetKpiParamSettingInfos(AppRuntime.IdentityId, KpiParamType.APKpi);
            // When none are saved, the list falls back to every KPI defined by attributes on the
            // APKpi calculator interface.
            if (this.KpiParamSettingInfos.IsNullOrEmpty())
            {
                //获取该版本下所有kpi定义的方法
                this.KpiParamSettingInfos = KpiQuotaAttribute.GetKpiQuotaList(typeof(KpiParamSettings.IAPKpiCalculator), KpiParamType.APKpi);
            }
        }

        /// <summary>
        /// 加载基础信息
        /// </summary>
        public virtual void LoadBaseData()
        {
            //获得类型
            EntityList<ProcessTechType> listProcessTechType = AppRuntime.Service.Resolve<ProcessTechTypeController>().GetProcessTechType();
            // ToDictionary throws ArgumentException on a duplicate Id; the same holds for each
            // dictionary built below.
            this.DicProcessTechType = listProcessTechType.ToDictionary(p => p.Id);

            // Customers come from the production order controller.
            var listCustomer = AppRuntime.Service.Resolve<ProductOrderController>().GetAllCustomer();
            this.DicCustomer = listCustomer.ToDictionary(p => p.Id);
            //获得组织
            EntityList<Enterprise> listEnterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises();
            this.DicEnterprise = listEnterprise.ToDictionary(p => p.Id);

            //获得型号
            EntityList<ProductModel> listProductModel = AppRuntime.Service.Resolve<ProductModelController>().GetProductModels();
            this.DicProductModel = listProductModel.ToDictionary(p => p.Id);

            //获得款式
            List<SimpleItemInfo> listProductStyle = AppRuntime.Service.Resolve<ProductOrderController>().GetSimpleItemInfos(DateTime.Now.AddYears(-1));
            // Keyed by ItemId, not by a row Id.
            this.DicSimpleItemInfo = listProductStyle.ToDictionary(p => p.ItemId);
            //获得制程
            List<ProcessTechInfo> processTechInfos = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechInfos();
            // Keyed by ProcessTechId.
            this.DicProcessTechInfo = processTechInfos.ToDictionary(p => p.ProcessTechId);

            //未配置的制程类型默认显示
            Dictionary<string, bool> menuConfig = this.Settings.GetAllMenuConfigValue();
            // Any process tech type with no menu entry is switched on, so new types show by
            // default; entries already set, including false ones, are left as they are.
            foreach (ProcessTechType pt in listProcessTechType)
            {
                if (!menuConfig.ContainsKey(pt.Name))
                {
                    this.Settings.SetMenuConfigValue(pt.Name, true);
                }
            }
        }
        /// <summary>
        /// 加载版本信息
        /// </summary>
        public virtual void LoadVersionInfo(bool isCreateVersion=true)
        {
            // The manager is created only once and only when asked; SaveChanged passes false so it
            // never creates one.
            if (this.VersionManage == null && isCreateVersion) this.VersionManage = new VersionManager(this);

            // Backs up the current state whenever a manager exists, giving version compares a
            // fresh baseline.
            if (this.VersionManage != null) this.VersionManage.BackUpCurrentVersionInof();
        }

        /// <summary>
        /// 生成日期行
        /// </summary>
        /// <returns></returns>
        public List<DateCycle> GenerateSections()
        {
            // Splits StartDate..EndDate into display cycles of the configured length; the result
            // is the column list for the row builders.
            var sections = DateCycle.CreateSections(this.StartDate, this.EndDate, this.Settings.Cycle);

            return sections;
        }

        /// <summary>
        /// 生成第二行PillarContainer集合
        /// </summary>
        /// <param name="cycleList"></param>
        /// <returns></returns>
        public List<PillarContainerRow> GeneratePillarContainerRow(List<DateCycle> cycleList)
        {
            // Factory order for the final sort; factories missing from it sort last.
            Dictionary<double, int> dicFacotrySeq = FaPool.GetFactorySeqDic();
            Dictionary<double, string> dicFaName = FaPool.GetFactoryNameDic(true);
            List<PillarContainerRow> pRowList = new List<PillarContainerRow>();
            // Rebuilds and stores FacilityGroupList; FilterPillarContainerRow relies on this same
            // list and its group objects.
            this.GenerateFacilityGroup();
            bool isHasRescourceGroup = this.HasResourceGroup();

            foreach (FacilityGroup faGroup in this.FacilityGroupList)
            {
                // A factory id with no name falls back to the undefined-group label.
                string faName = dicFaName.ContainsKey(faGroup.FactoryId) ? dicFaName[faGroup.FactoryId] : FacilityPool.UnDefineResGroupName;
                string resGroupName = FacilityPool.UnDefineResGroupName;
                if (faGroup.ResourceGroupID != null && faGroup.ResourceGroupID > 0)
                {
                    // The group name comes from the group's first facility, so every facility in a
                    // group with a positive id is expected to share it.
                    resGroupName = faGroup.GroupDetailList[0].GroupName;
                }
                string ptTypeName = this.GetProcessTechType(faGroup.ProcessTechTypeId);

                PillarContainerRow pRow = new PillarContainerRow();
                pRow.Tag = faGroup;
                pRow.RowHeader.Add(faName);
                //设置ID
                pRow.RowIdHeader.Add(faGroup.FactoryId);

                // The id is always recorded, but the name only when the id is positive or resource
                // groups are shown. With groups hidden and id 0, RowHeader is [factory, type]
                // while RowIdHeader is [factory, 0, type].
                if (faGroup.ResourceGroupID != null)
                {
                    if (faGroup.ResourceGroupID > 0 || isHasRescourceGroup) pRow.RowHeader.Add(resGroupName);
                    pRow.RowIdHeader.Add(faGroup.ResourceGroupID.Value);
                }

                pRow.RowHeader.Add(ptTypeName);
                //设置ID
                pRow.RowIdHeader.Add(faGroup.ProcessTechTypeId);
                // One container per cycle, in cycleList order.
                foreach (DateCycle cycle in cycleList)
                {
                    List<PillarItemDetail> capacityDetailList = new List<PillarItemDetail>();
                    if (!isHasRescourceGroup)
                    {
                        // Clearing the id on the shared FacilityGroup makes the pools sum over all
                        // groups of the factory; the change persists on the object in
                        // FacilityGroupList and pRow.Tag, so later FilterPillarContainerRow
                        // queries also use null.
                        faGroup.ResourceGroupID = null;
                    }
                    capacityDetailList = this.CapacityPool.GetData(cycle, faGroup.ProcessTechTypeId, faGroup.FactoryId, faGroup.ResourceGroupID);
                    List<PillarItemDetail> loadingDetailList = this.LoadingPool.GetData(cycle, faGroup.ProcessTechTypeId, faGroup.FactoryId, faGroup.ResourceGroupID);

                    PillarContainer container = new PillarContainer();
                    // On refresh only loading is read again from LoadingPool; capacity reuses the
                    // details captured at build time. Each foreach iteration captures its own
                    // cycle and faGroup.
                    container.OnDataForceRefresh += (data) =>
                    {
                        data.Clear();
                        List<PillarItemDetail> loadingList = this.LoadingPool.GetData(cycle, faGroup.ProcessTechTypeId, faGroup.FactoryId, faGroup.ResourceGroupID);
                        var pillar1 = CreateCapacityPillar(capacityDetailList);
                        var pillar2 = CreateLoadingPillar(loadingList);
                        data.AddItem(pillar1);
                        data.AddItem(pillar2);
                    };
                    container.DateSection = cycle;
                    var capacityPillar = CreateCapacityPillar(capacityDetailList);
                    var loadingPillar = CreateLoadingPillar(loadingDetailList);
                    container.AddItem(capacityPillar);
                    container.AddItem(loadingPillar);

                    pRow.AddItem(container);
                }
                //添加至行中
                if (pRow.Items.Max(x => x.MaxValue) > 0)
                    pRowList.Add(pRow);

            }
            //排序
            var pRowListR = pRowList.OrderBy(p =>
            {
                int seq = 0;
                if (!dicFacotrySeq.TryGetValue(p.Tag.FactoryId, out seq)) seq = 999;
                return seq;

            }).ToList();

            return pRowListR;
        }

        /// <summary>
        /// Breaks one factory group into one row per facility, with the facility name as the only
        /// header. Every row shares the same Tag, so the final sort keeps facility order.
        /// </summary>
        public List<PillarContainerRow> GenerateFacilityPillarContainerRow(List<DateCycle> cycleList, FacilityGroup faGroup)
        {
            Dictionary<double, int> dicFacotrySeq = FaPool.GetFactorySeqDic();
            List<PillarContainerRow> pRowList = new List<PillarContainerRow>();
            // Facilities appear in the group's GroupDetailList order.
            foreach (Facility fa in faGroup.GroupDetailList)
            {

                PillarContainerRow pRow = new PillarContainerRow();
                pRow.Tag = faGroup;
                pRow.RowHeader.Add(fa.FacilityName);

                foreach (DateCycle cycle in cycleList)
                {
                    List<PillarItemDetail> capacityDetailList = new List<PillarItemDetail>();

                    capacityDetailList = this.CapacityPool.GetData(cycle, faGroup.ProcessTechTypeId, faGroup.FactoryId, faGroup.ResourceGroupID);
                    // The group-level capacity is narrowed to this facility's details by
                    // Facility.ID.
                    capacityDetailList = capacityDetailList.Where(x => x.Facility.ID == fa.ID).ToList();

                    // Queried with the group's ResourceGroupID as it stands now; after
                    // GeneratePillarContainerRow with groups hidden, this is null.
                    List<PillarItemDetail> loadingDetailList = this.LoadingPool.GetData(cycle, faGroup.ProcessTechTypeId, faGroup.FactoryId, faGroup.ResourceGroupID);
                    // The per-facility view keeps every loading detail of this facility;
                    // CreateLoadingPillar then sorts them into the buckets of the display options.
                    loadingDetailList = loadingDetailList.Where(x => x.Facility.ID == fa.ID).ToList();
                    PillarContainer container = new PillarContainer();
                    // Here too only loading is re-read on refresh. The refreshed loading data is
                    // filtered by facility the same way the initial build is.
                    container.OnDataForceRefresh += (data) =>
                    {
                        data.Clear();
                        List<PillarItemDetail> loadingDetail = this.LoadingPool.GetData(cycle, faGroup.ProcessTechTypeId, faGroup.FactoryId, faGroup.ResourceGroupID);
                        loadingDetail = loadingDetail.Where(x => x.Facility.ID == fa.ID).ToList();
                        var pillar1 = CreateCapacityPillar(capacityDetailList);
                        var pillar2 = CreateLoadingPillar(loadingDetail);
                        data.AddItem(pillar1);
                        data.AddItem(pillar2);
                    };
                    container.DateSection = cycle;
                    var capacityPillar = CreateCapacityPillar(capacityDetailList);
                    var loadingPillar = CreateLoadingPillar(loadingDetailList);
                    container.AddItem(capacityPillar);
                    container.AddItem(loadingPillar);

                    pRow.AddItem(container);
                }
                //添加至行中
                if (pRow.Items.Max(x => x.MaxValue) > 0)
                    pRowList.Add(pRow);

            }
            //排序
            var pRowListR = pRowList.OrderBy(p =>
            {
                int seq = 0;
                if (!dicFacotrySeq.TryGetValue(p.Tag.FactoryId, out seq)) seq = 999;
                return seq;

            }).ToList();

            return pRowListR;
        }

        /// <summary>
        /// 生成表头
        /// </summary>
        /// <returns></returns>
        public List<string> GenerateTableHeader()
        {
            // Column titles line up with the row headers built in GeneratePillarContainerRow:
            // three when resource groups are shown, otherwise two.
            bool isHasRescourceGroup = this.HasResourceGroup();
            if (isHasRescourceGroup)
            {
                return new List<string>() { "工厂", "资源组", "制程类型" };
            }
            else return new List<string>() { "工厂", "制程类型" };
        }

        /// <summary>
        /// 生成工厂分组
        /// </summary>
        /// <returns></returns>
        protected virtual List<FacilityGroup> GenerateFacilityGroup()
        {
            // Groups are split by resource group only when that level is shown, and are limited to
            // the process tech types switched on in the menu config.
            bool isHasRescourceGroup = this.HasResourceGroup();
            List<double> ptIds = this.GetVisibleProcessTechType();
            this.FacilityGroupList = FaPool.GetFacilityGroup(isHasRescourceGroup, ptIds);
            return this.FacilityGroupList;
        }

        /// <summary>
        /// 创建产能柱
        /// </summary>
        /// <param name="detailList"></param>
        /// <returns></returns>
        protected virtual Pillar CreateCapacityPillar(List<PillarItemDetail> detailList)
        {
            // An empty or null list gives a capacity pillar with no items.
            Pillar capacityPillar = new Pillar();
            capacityPillar.PillarType = PillarType.Capacity;

            if (detailList == null || detailList.Count == 0)
            {
                return capacityPillar;
            }
            double sumA = 0.0;
            double sumO = 0.0;
            double sumOutM = 0.0;

            // Writes Value onto the detail objects themselves. Utilization mode uses
            // AvailabilityResult as is; otherwise it is divided back by Availability, so 6 at 0.75
            // becomes 8, and an Availability of 0 gives infinity or NaN. Cast throws if a detail
            // is not a CapacityDetail.
            if (Settings.InCapacityUtilizationRate) detailList.Cast<CapacityDetail>().ForEach(x => x.Value = x.AvailabilityResult);
            else detailList.Cast<CapacityDetail>().ForEach(x => x.Value = x.AvailabilityResult / x.Availability);
            // Standard capacity is always added, even when its sum is 0; overtime and outsourced
            // capacity are added only when their flags are on.
            List<CapacityDetail> availabilityResultList = detailList.OfType<CapacityDetail>().Where(p => p.DetailType == PillarItemType.标准产能).ToList();
            sumA = availabilityResultList.Sum(p => p.Value);
            // Tooltips show sums rounded to two decimals; the full detail lists go into
            // DataDetails.
            PillarItem capacityAItemy = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("标准产能：{0}", Math.Round(sumA, 2)), ItemType = PillarItemType.标准产能, Settings = Settings };
            capacityAItemy.DataDetails.AddRange(availabilityResultList);
            capacityPillar.AddItem(capacityAItemy);

            if (Settings.InCapacityOT)
            {
                List<CapacityDetail> capacityOByOTList = detailList.OfType<CapacityDetail>().Where(p => p.DetailType == PillarItemType.加班产能).ToList();
                sumO = capacityOByOTList.Sum(p => p.Value);
                PillarItem capacityOItemy = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("加班产能：{0}", Math.Round(sumO, 2)), ItemType = PillarItemType.加班产能, Settings = Settings };
                capacityOItemy.DataDetails.AddRange(capacityOByOTList);
                capacityPillar.AddItem(capacityOItemy);
            }

            if (Settings.InCapacityOutMade)
            {

                List<CapacityDetail> capacityOutMByOutMadeList = detailList.OfType<CapacityDetail>().Where(p => p.DetailType == PillarItemType.外协产能).ToList();
                sumOutM = capacityOutMByOutMadeList.Sum(p => p.Value);
                PillarItem capacityOutMItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("外协产能：{0}", Math.Round(sumOutM, 2)), ItemType = PillarItemType.外协产能, Settings = Settings };
                capacityOutMItem.DataDetails.AddRange(capacityOutMByOutMadeList);
                capacityPillar.AddItem(capacityOutMItem);
            }

            return capacityPillar;
        }

        /// <summary>
        /// 创建负载柱
        /// </summary>
        /// <param name="detailList"></param>
        /// <returns></returns>
        protected virtual Pillar CreateLoadingPillar(List<PillarItemDetail> detailList)
        {
            Pillar loadingPillar = new Pillar();
            loadingPillar.PillarType = PillarType.Loading;

            // InLocked replaces the review-status buckets with a two-way locked/unlocked split.
            if (detailList == null || detailList.Count == 0) return loadingPillar;

            else if (Settings.InLocked) return CreateInLockedLoadingPillarItem(detailList, loadingPillar);

            else return CreateOtherLoadingPillarItem(detailList, loadingPillar);
        }

        private Pillar CreateInLockedLoadingPillarItem(List<PillarItemDetail> detailList, Pillar loadingPillar)
        {
            // Planned or locked details go here and all others to the second item, so each
            // LoadingDetail lands in exactly one; items that are not LoadingDetail are dropped.
            List<LoadingDetail> loadingPlanerdAndLockedList = detailList.OfType<LoadingDetail>().Where(p => p.IsLocked || p.IsPlan).ToList();
            PillarItem loadingOItemy = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("已锁定负载：{0}", Math.Round(loadingPlanerdAndLockedList.Sum(x => x.Value), 2)), ItemType = PillarItemType.已锁定负载, Settings = Settings, IsLocked = true };
            loadingOItemy.DataDetails.AddRange(loadingPlanerdAndLockedList);
            loadingPillar.AddItem(loadingOItemy);

            List<LoadingDetail> loadingNotPlanerdList = detailList.OfType<LoadingDetail>().Where(p => !p.IsLocked && !p.IsPlan).ToList();
            PillarItem loadingOItemn = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("未锁定负载：{0}", Math.Round(loadingNotPlanerdList.Sum(x => x.Value), 2)), ItemType = PillarItemType.未锁定负载, Settings = Settings, IsLocked = false };
            loadingOItemn.DataDetails.AddRange(loadingNotPlanerdList);
            loadingPillar.AddItem(loadingOItemn);

            return loadingPillar;
        }

        private Pillar CreateOtherLoadingPillarItem(List<PillarItemDetail> detailList, Pillar loadingPillar)
        {
            // Types not named in these filters, such as outsourced load when InLoadingOutMade is
            // off, appear in no item.
            List<LoadingDetail> loadingNotReviewList = detailList.OfType<LoadingDetail>().Where(p => (int)p.DetailType == (int)PillarItemType.工单负载).ToList();
            List<LoadingDetail> loadingPrList = detailList.OfType<LoadingDetail>().Where(p => p.DetailType == PillarItemType.实单负载).ToList();
            // Scheduled load whose suggested end is missing or on/after the detail's date counts
            // as on time.
            List<LoadingDetail> loadingPlanerdList = detailList.OfType<LoadingDetail>().Where(p => p.DetailType == PillarItemType.已排负载 && (p.ProcessSuggestEnd == null || p.ProcessSuggestEnd.Value >= p.Date)).ToList();
            // The rest of the scheduled load counts as delayed, e.g. a detail dated two days after
            // its suggested end; with 493 this covers each scheduled detail exactly once.
            List<LoadingDetail> loadingDelayList = detailList.OfType<LoadingDetail>().Where(p => p.DetailType == PillarItemType.已排负载 && p.ProcessSuggestEnd.HasValue && p.ProcessSuggestEnd.Value < p.Date).ToList();
            List<LoadingDetail> loadingNotPlanerdList = detailList.OfType<LoadingDetail>().Where(p => p.DetailType == PillarItemType.已评审未排负载).ToList();
            double sumNotReviewed = loadingNotReviewList.Sum(p => p.Value);
            double sumPR = loadingPrList.Sum(p => p.Value);
            double sumPlaned = loadingPlanerdList.Sum(p => p.Value);
            double sumDelayed = loadingDelayList.Sum(p => p.Value);
            double sumNoePlaned = loadingNotPlanerdList.Sum(p => p.Value);

            PillarItem loadingPillarItem;
            // The arrange flag splits reviewed load into scheduled, delayed and unscheduled items;
            // otherwise one reviewed item carries all three lists and their summed tooltip.
            if (Settings.InLoadingArrange)
            {
                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("已评审已排负载：{0}", Math.Round(sumPlaned, 2)), ItemType = PillarItemType.已排负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingPlanerdList);
                loadingPillar.AddItem(loadingPillarItem);

                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("已评审已排延期负载：{0}", Math.Round(sumDelayed, 2)), ItemType = PillarItemType.已排延期负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingDelayList);
                loadingPillar.AddItem(loadingPillarItem);

                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("已评审未排负载：{0}", Math.Round(sumNoePlaned, 2)), ItemType = PillarItemType.已评审未排负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingNotPlanerdList);
                loadingPillar.AddItem(loadingPillarItem);


            }
            else
            {
                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("已评审负载：{0}", Math.Round(sumNoePlaned + sumPlaned + sumDelayed, 2)), ItemType = PillarItemType.已评审负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingNotPlanerdList);
                loadingPillarItem.DataDetails.AddRange(loadingPlanerdList);
                loadingPillarItem.DataDetails.AddRange(loadingDelayList);
                loadingPillar.AddItem(loadingPillarItem);
            }
            // The real-order flag shows real orders and other unreviewed orders apart; otherwise
            // one item combines them.
            if (Settings.InLoadingReal)
            {
                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("未评审实单：{0}", Math.Round(sumPR, 2)), ItemType = PillarItemType.实单负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingPrList);
                loadingPillar.AddItem(loadingPillarItem);

                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("未评审非实单：{0}", Math.Round(sumNotReviewed, 2)), ItemType = PillarItemType.工单负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingNotReviewList);
                loadingPillar.AddItem(loadingPillarItem);
            }
            else
            {
                // The combined item's ItemType ORs both type values together.
                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("未评审负载：{0}", Math.Round(sumPR + sumNotReviewed, 2)), ItemType = PillarItemType.工单负载 | PillarItemType.实单负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingPrList);
                loadingPillarItem.DataDetails.AddRange(loadingNotReviewList);
                loadingPillar.AddItem(loadingPillarItem);
            }
            // Outsourced load is only filtered and summed when its item is shown.
            if (Settings.InLoadingOutMade)
            {
                List<LoadingDetail> loadingOutMadeList = detailList.OfType<LoadingDetail>().Where(p => (int)p.DetailType == (int)PillarItemType.外协负载).ToList();
                double sumOutM = loadingOutMadeList.Sum(p => p.Value);
                loadingPillarItem = new PillarItem() { ToolTipStr = StringExtension.L10nFormat("外协负载：{0}", Math.Round(sumOutM, 2)), ItemType = PillarItemType.外协负载, Settings = Settings };
                loadingPillarItem.DataDetails.AddRange(loadingOutMadeList);
                loadingPillar.AddItem(loadingPillarItem);
            }

            return loadingPillar;
        }

        /// <summary>
        /// 按工厂分组重新生成各周期的产能柱和负载柱
        /// </summary>
        public void FilterPillarContainerRow(List<PillarContainerRow> pRowList, List<DateCycle> dateCycleList)
        {
            // Keyed by each row's Tag; ToDictionary throws if two rows share one, so this fits
            // rows from GeneratePillarContainerRow, not the per-facility rows, which all share a
            // Tag.
            Dictionary<FacilityGroup, PillarContainerRow> pRowDict = pRowList.ToDictionary(p => p.Tag);
            // Walks the stored FacilityGroupList, so groups whose row was dropped as empty stay
            // absent and no new rows are added.
            foreach (FacilityGroup facGroup in this.FacilityGroupList)
            {
                PillarContainerRow pRow = null;
                if (pRowDict.TryGetValue(facGroup, out pRow) && pRow != null)
                {
                    foreach (DateCycle cycle in dateCycleList)
                    {
                        // A cycle with no matching container in the row is skipped.
                        PillarContainer pContainer = pRow.Items.FirstOrDefault(p => p.DateSection == cycle);
                        if (pContainer == null) continue;
                        List<PillarItemDetail> capacityDetailList = this.CapacityPool.GetData(cycle, facGroup.ProcessTechTypeId, facGroup.FactoryId, facGroup.ResourceGroupID);
                        List<PillarItemDetail> loadingDetailList = this.LoadingPool.GetData(cycle, facGroup.ProcessTechTypeId, facGroup.FactoryId, facGroup.ResourceGroupID);
                        // Unlike the refresh handlers, this re-reads capacity as well as loading
                        // and rebuilds both pillars under the current display flags.
                        pContainer.Clear();
                        pContainer.DateSection = cycle;
                        var capacityPillar = CreateCapacityPillar(capacityDetailList);
                        var loadingPillar = CreateLoadingPillar(loadingDetailList);
                        pContainer.AddItem(capacityPillar);
                        pContainer.AddItem(loadingPillar);
                    }
                }
            }
        }

        /// <summary>
        /// 是否有资源组
        /// </summary>
        /// <returns></returns>
        public bool HasResourceGroup()
        {
            Dictionary<string, bool> allRowHeaderShow = this.Settings.GetAllMenuConfigValue();
            bool hasResourceGroup = false;
            // A missing key counts as hidden.
            if (allRowHeaderShow.TryGetValue(UIDataCreator.ResGroup, out hasResourceGroup))
            {
                return hasResourceGroup;
            }
            return false;
        }
        /// <summary>
        /// 获取显示的制程类型
        /// </summary>
        public List<double> GetVisibleProcessTechType()
        {
            List<double> ptIds = new List<double>();
            Dictionary<string, bool> d = this.Settings.GetAllMenuConfigValue();
            // Sorted by Sequence so the ids come back in display order; needs LoadBaseData to have
            // filled DicProcessTechType.
            var pts = DicProcessTechType.Values.OrderBy(x => x.Sequence).ToList();
            bool isSee = false;//是否显示
            foreach (ProcessTechType pt in pts)
            {
                isSee = false;
                // Only types with a true entry are returned; a missing entry counts as hidden
                // here, though LoadBaseData adds true entries for new types.
                if (d.TryGetValue(pt.Name, out isSee) && isSee)
                {
                    ptIds.Add(pt.Id);
                }
            }
            return ptIds;
        }

        /// <summary>
        /// 保存修改过的数据
        /// </summary>
        public virtual void SaveChanged()
        {
            // Every pool entry marked added, modified or otherwise changed is saved.
            var changedData = this.LoadingPool.DicPoData.Values.Where(p => p.OperateType != DBOperateType.None).ToList();
            // Loading details are sent only for added or modified bottleneck entries that have
            // details.
            var changedDetails = changedData.Where(p => (p.OperateType == DBOperateType.Added || p.OperateType == DBOperateType.Modified) && p.LoadingDetails != null && p.IsBottleneck).SelectMany(p => p.LoadingDetails).ToList();
            Dictionary<double, ApProductOrderInfo> dicAllPo = new Dictionary<double, ApProductOrderInfo>();
            List<ApProcessTechOrderInfo> processTechOrders = new List<ApProcessTechOrderInfo>();
            foreach (var item in changedData)
            {
                ApProcessTechOrderInfo apProcessTechOrderInfo = new ApProcessTechOrderInfo()
                {
                    Id = item.ProcessTechOrderId,
                    SuggestStart = item.ProcessSuggestStart,
                    SuggestEnd = item.ProcessSuggestEnd,
                    ResourceGroupId = (item.ResourceGroupId == -1) ? (double?)null : item.ResourceGroupId,
                    IsLocked = item.IsLocked
                };
                processTechOrders.Add(apProcessTechOrderInfo);
                ApProductOrderInfo tempPo = null;
                // One product order record per ProductOrderId; when several changed entries share
                // an order, the first one's fields are used.
                if (!dicAllPo.TryGetValue(item.ProductOrderId, out tempPo))
                {
                    tempPo = new ApProductOrderInfo()
                    {
                        Id = item.ProductOrderId,
                        FactoryId = item.FacotryId,
                        AppointFactoryId = item.AppointFactoryId,
                        ReviewStatus = item.ReviewStatus,
                        SuggestStart = item.SuggestStart,
                        SuggestEnd = item.SuggestEnd,
                        AssignBasis = item.AssignBasis,
                        AssignDate = DateTime.Now,
                        AssignUserId = AppRuntime.Identity.UserId,
                        ArrivalDate=item.ArrivalDate,
                        IsLocked=item.IsLocked,                        
                        PromiseDelivery = item.PromiseDelivery
                    };
                    dicAllPo[tempPo.Id] = tempPo;
                }
            }

            // All product orders, process tech orders and details go to the server in one call.
            AppRuntime.Service.Resolve<UIDataCreatorController>().SaveAdvancePlanAdjust(dicAllPo.Values.ToList(), processTechOrders,changedDetails);

            foreach (var item in changedData)
            {
                item.IsImport = false; //导入数据保存后状态改为没有导入
                // The new initial loading is taken from the pool before the pending details are
                // cleared.
                item.InitLoadingDetail = this.LoadingPool.GetData(item);
                if (item.LoadingDetails != null)
                {
                    item.LoadingDetails.Clear();
                }
                item.MarkSaved();
            }
            // Refreshes the version backup after the save, without creating a manager if none
            // exists.
            this.LoadVersionInfo(false);
        }

        public string GetProcessTechType(double processTechTypeId)
        {
            ProcessTechType pt = null;
            // An unknown id gives an empty string, so that row shows a blank type header.
            if (this.DicProcessTechType.TryGetValue(processTechTypeId, out pt))
            {
                return pt.Name;
            }
            return string.Empty;
        }
        #endregion
    }
}
