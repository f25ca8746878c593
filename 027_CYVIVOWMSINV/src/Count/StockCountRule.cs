/*
 * Defines the stock count rule as a root data entity. Every field is a managed property: a static
 * descriptor is registered through P<StockCountRule>, and the instance accessor reads and writes
 * through GetProperty/SetProperty with that descriptor instead of a backing field. Validation
 * comes from attributes on the descriptors: Code and Name are Required and NotDuplicate, and
 * Priority is bounded 1 to 9. Queries on this entity take StockCountRuleCriteria. The range child
 * list is loaded lazily.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点规则
    /// </summary>
    [RootEntity]
    [System.SerializableAttribute]
    [ConditionQueryType(typeof(StockCountRuleCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [Label("盘点规则")]
    public class StockCountRule : DataEntity, IStateEntity
    {
        #region 属性

        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [Label("编码")]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<StockCountRule>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // The value lives in the managed-property store under CodeProperty, so renaming or
            // removing the descriptor breaks both the accessor and the Required/NotDuplicate rules
            // attached to it.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [Label("名称")]
        [NotDuplicate]
        public static readonly Property<string> NameProperty = P<StockCountRule>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Name is bound by the same Required and NotDuplicate attributes as Code.
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescProperty = P<StockCountRule>.Register(e => e.Desc);

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc
        {
            get { return this.GetProperty(DescProperty); }
            set { this.SetProperty(DescProperty, value); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Required]
        [Label("执行优先级")]
        [MaxValue(9)]
        [MinValue(1)]
        public static readonly Property<int> PriorityProperty = P<StockCountRule>.Register(e => e.Priority);

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority
        {
            // The 1 to 9 bounds come from the MinValue/MaxValue attributes on PriorityProperty;
            // this setter passes any int straight to SetProperty.
            get { return this.GetProperty(PriorityProperty); }
            set { this.SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 上次盘点编码
        /// </summary>
        [Label("上次盘点单号")]
        public static readonly Property<string> LastStockCountNoProperty = P<StockCountRule>.Register(e => e.LastStockCountNo);

        /// <summary>
        /// 上次盘点编码
        /// </summary>
        public string LastStockCountNo
        {
            // Stored as a plain string, with no format or existence check in this class.
            get { return this.GetProperty(LastStockCountNoProperty); }
            set { this.SetProperty(LastStockCountNoProperty, value); }
        }

        /// <summary>
        /// 当前盘点计划号
        /// </summary>
        [Label("当前盘点计划号")]
        public static readonly Property<string> StockCountPlanNoProperty = P<StockCountRule>.Register(e => e.StockCountPlanNo);

        /// <summary>
        /// 当前盘点计划号
        /// </summary>
        public string StockCountPlanNo
        {
            get { return this.GetProperty(StockCountPlanNoProperty); }
            set { this.SetProperty(StockCountPlanNoProperty, value); }
        }

        /// <summary>
        /// 运行时间
        /// </summary>
        [Label("上次运行时间")]
        public static readonly Property<DateTime?> LastTimeProperty = P<StockCountRule>.Register(e => e.LastTime);

        /// <summary>
        /// 运行时间
        /// </summary>
        public DateTime? LastTime
        {
            // Nullable, so null means no run time has been stored.
            get { return this.GetProperty(LastTimeProperty); }
            set { this.SetProperty(LastTimeProperty, value); }
        }

        /// <summary>
        /// 盘点规则范围
        /// </summary>
        public static readonly ListProperty<EntityList<StockCountRuleRange>> StockCountRuleRangeListProperty = P<StockCountRule>.RegisterList(e => e.StockCountRuleRangeList);

        /// <summary>
        /// 盘点规则范围
        /// </summary>
        public EntityList<StockCountRuleRange> StockCountRuleRangeList
        {
            // There is no setter: GetLazyList hands back the list tied to
            // StockCountRuleRangeListProperty, so callers change ranges through the returned list
            // rather than by replacing it.
            get { return this.GetLazyList(StockCountRuleRangeListProperty); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<StockCountRule>.Register(e => e.OrderType);

        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 上次操作
        /// </summary>
        [Label("上次操作")]
        public static readonly Property<LastOperate?> LastOperateProperty = P<StockCountRule>.Register(e => e.LastOperate);

        /// <summary>
        /// 上次操作
        /// </summary>
        public LastOperate? LastOperate
        {
            // Nullable enum, so null means no last operation has been recorded.
            get { return this.GetProperty(LastOperateProperty); }
            set { this.SetProperty(LastOperateProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<Domain.State> StateProperty = P<StockCountRule>.Register(e => e.State);

        /// <summary>
        /// 状态
        /// </summary>
        public Domain.State State
        {
            // Domain.State is written with its namespace because the property itself is named
            // State.
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        #endregion
    }
}
