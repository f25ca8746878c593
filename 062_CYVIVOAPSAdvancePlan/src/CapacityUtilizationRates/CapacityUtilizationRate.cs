/*
 * Stores capacity rules that give utilization, yield and operation percentages for a start–end
 * time window. Each rule is tied to a required process tech type and, optionally, to a factory and
 * a resource group. The config class maps the entity to the APS_CAPACITY_EFF_RULE table. The
 * controller lists rules by search criteria or by overlap with a time window. It also checks a
 * rule for an overlapping rule with the same scope, and checks whether any rule refers to a
 * resource group.
 */
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.APS.AdvancePlan.CapacityUtilizationRates
{
    /// <summary>
    /// 产能计算规则实体
    /// </summary>
    [Label("产能计算规则维护")]
    [RootEntity, Serializable]
    [MetaModel.ConditionQueryType(typeof(CapacityUtilizationRateCriteria))]
    public class CapacityUtilizationRate : DataEntity
    {
        /// <summary>
        /// New rules get the current runtime identity and local time as both creator and updater,
        /// so the two pairs match until something later changes the update fields.
        /// </summary>
        public CapacityUtilizationRate()
        {
            this.CreateBy = CYVIVO.AppRuntime.IdentityId;
            this.CreateDate = DateTime.Now;
            this.UpdateBy = CYVIVO.AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }

        /// <summary>
        /// 利用率(%)
        /// </summary>
        [Label("利用率(%)")]
        public static readonly Property<decimal> UtilizationRateProperty =
            P<CapacityUtilizationRate>.Register(e => e.UtilizationRate);
        /// <summary>
        /// No range check is made here, so a value outside 0–100 is stored as given; the same holds
        /// for YieldRate and OperationRate.
        /// </summary>
        public decimal UtilizationRate
        {
            get { return this.GetProperty(UtilizationRateProperty); }
            set { this.SetProperty(UtilizationRateProperty, value); }
        }

        /// <summary>
        /// 良品率(%)
        /// </summary>
        [Label("良品率(%)")]
        public static readonly Property<decimal> YieldRateProperty =
             P<CapacityUtilizationRate>.Register(e => e.YieldRate);
        public decimal YieldRate
        {
            get { return this.GetProperty(YieldRateProperty); }
            set { this.SetProperty(YieldRateProperty, value); }
        }

        /// <summary>
        /// 稼动率(%)
        /// </summary>
        [Label("稼动率(%)")]
        public static readonly Property<decimal> OperationRateProperty =
             P<CapacityUtilizationRate>.Register(e => e.OperationRate);
        public decimal OperationRate
        {
            get { return this.GetProperty(OperationRateProperty); }
            set { this.SetProperty(OperationRateProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> StartTimeProperty =
             P<CapacityUtilizationRate>.Register(e => e.StartTime);
        public DateTime StartTime
        {
            get { return this.GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty =
             P<CapacityUtilizationRate>.Register(e => e.EndTime);
        public DateTime EndTime
        {
            get { return this.GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 制程工艺类型Id
        /// </summary>
        [Label("制程工艺类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<CapacityUtilizationRate>.RegisterRefId<double>(e => e.ProcessTechTypeId);
        /// <summary>
        /// Unlike the factory and resource group ids, this id is a non-nullable double read with
        /// GetRefId, so every rule must carry a process tech type.
        /// </summary>
        public double ProcessTechTypeId
        {
            get { return (double)this.GetRefId(ProcessTechTypeIdProperty); }
            set { this.SetRefId(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// 制程工艺类型
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<CapacityUtilizationRate>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        public ProcessTechType ProcessTechType
        {
            get { return this.GetRefEntity(ProcessTechTypeProperty); }
            set { this.SetRefEntity(ProcessTechTypeProperty, value); }
        }

        /// <summary>
        /// 工厂Id
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<CapacityUtilizationRate>.RegisterRefId<double>(e => e.FactoryId);
        /// <summary>
        /// A null factory id leaves the rule unbound to any factory; the criteria query below keeps
        /// such rows for whatever factory is searched.
        /// </summary>
        public double? FactoryId
        {
            get { return (double?)this.GetRefNullableId(FactoryIdProperty); }
            set { this.SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<CapacityUtilizationRate>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            get { return this.GetRefEntity(FactoryProperty); }
            set { this.SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 资源组Id
        /// </summary>
        [Label("资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<CapacityUtilizationRate>.RegisterRefId<double>(e => e.ResourceGroupId);
        /// <summary>
        /// Nullable like FactoryId; a null value means the rule is not tied to a resource group,
        /// and the criteria query treats it as matching any requested group.
        /// </summary>
        public double? ResourceGroupId
        {
            get { return (double?)this.GetRefNullableId(ResourceGroupIdProperty); }
            set { this.SetRefNullableId(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// 资源组
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty =
            P<CapacityUtilizationRate>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        public ResourceGroup ResourceGroup
        {
            get { return this.GetRefEntity(ResourceGroupProperty); }
            set { this.SetRefEntity(ResourceGroupProperty, value); }
        }
    }

    /// <summary>
    /// 实体配置
    /// </summary>
    class CapacityUtilizationRateConfig : EntityConfig<CapacityUtilizationRate>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property above onto the table rather than
            // listing columns one by one.
            this.Meta.MapTable("APS_CAPACITY_EFF_RULE").MapAllProperties().EnablePhantoms();
        }
    }

    /// <summary>
    /// 产能计算规则维护Controller
    /// </summary>
    public class CapacityUtilizationRateController : DomainController
    {
        /// <summary>
        /// 根据查询条件获取产能计算维护列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<CapacityUtilizationRate> GetCapacityUtilizationRateList(CapacityUtilizationRateCriteria criteria)
        {
            // A filter is added below only for each criterion that is set; with no criteria set,
            // every rule is listed, subject to paging.
            var query = this.Query<CapacityUtilizationRate>();
            if (criteria.FactoryId != null)
            {
                // The condition keeps rules for the requested factory and also rules with no
                // factory, so general rules appear beside factory-specific ones.
                query.Where(p => p.FactoryId == criteria.FactoryId || p.FactoryId == null);
            }
            if (criteria.ResourceGroupId != null)
            {
                // Same pattern as the factory filter: rules bound to the requested group or to no
                // group are kept.
                query.Where(p => p.ResourceGroupId == criteria.ResourceGroupId || p.ResourceGroupId == null);
            }
            if (criteria.ProcessTechTypeId != null)
                query.Where(p => p.ProcessTechTypeId == criteria.ProcessTechTypeId);
            // Either bound can be given alone and both are inclusive; for example, begin 08:00
            // with no end keeps every rule starting at 08:00 or later.
            if (criteria.StartTime.BeginValue != null || criteria.StartTime.EndValue != null)
            {
                query.WhereIf(criteria.StartTime.BeginValue != null, p => p.StartTime >= criteria.StartTime.BeginValue)
                .WhereIf(criteria.StartTime.EndValue != null, p => p.StartTime <= criteria.StartTime.EndValue);
            }

            // The same optional inclusive bounds, applied to the rule's end time instead of its
            // start time.
            if (criteria.EndTime.BeginValue != null || criteria.EndTime.EndValue != null)
            {
                query.WhereIf(criteria.EndTime.BeginValue != null, p => p.EndTime >= criteria.EndTime.BeginValue)
                .WhereIf(criteria.EndTime.EndValue != null, p => p.EndTime <= criteria.EndTime.EndValue);
            }

            // Results are paged by criteria.PagingInfo, and view properties are eager-loaded with
            // the list.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据时间范围获取产能计算规则维护
        /// </summary>
        /// <param name="fromTime"></param>
        /// <param name="toTime"></param>
        /// <returns></returns>
        public virtual EntityList<CapacityUtilizationRate> GetCapacityUtilizationRateList(DateTime fromTime, DateTime toTime)
        {
            // Overlap uses strict comparisons, so rules that only touch the window are left out: a
            // rule 08:00–12:00 against a window 12:00–14:00 fails EndTime > fromTime, because
            // 12:00 > 12:00 is false.
            return this.Query<CapacityUtilizationRate>()
                .Where(p => p.StartTime < toTime && p.EndTime > fromTime)
                .ToList();
        }

        /// <summary>
        /// 判断是否存在数据范围重叠
        /// </summary>
        /// <param name="capacityRate"></param>
        /// <returns></returns>
        public virtual bool ExistsCapacityUtilizationRate(CapacityUtilizationRate capacityRate)
        {
            // A null rule is reported as having no overlap instead of raising an error.
            if (capacityRate == null) return false;
            // The rule's own Id is excluded, so saving an edited rule does not clash with its
            // stored copy. Scope matches only when factory, resource group and process tech type
            // are all equal. Overlap is strict, as in the time-window query: 08:00–12:00 and
            // 12:00–16:00 do not overlap, but 08:00–12:01 and 12:00–16:00 do.
            return this.Query<CapacityUtilizationRate>()
                .Where(p => p.Id != capacityRate.Id && p.FactoryId == capacityRate.FactoryId && p.ResourceGroupId == capacityRate.ResourceGroupId && p.ProcessTechTypeId == capacityRate.ProcessTechTypeId
                && p.StartTime < capacityRate.EndTime && p.EndTime > capacityRate.StartTime)
                .Count() > 0;
        }

        /// <summary>
        /// 判断是否存在资源组
        /// </summary>
        /// <param name="resGroupId">资源组ID</param>
        /// <returns></returns>
        public virtual bool ExistsResourceGroup(double resGroupId)
        {
            // True when at least one rule refers to the group, whatever its time window.
            return this.Query<CapacityUtilizationRate>().Where(p => p.ResourceGroupId == resGroupId).Count() > 0;
        }
    }
}
