/*
 * Defines the replenishment rule as a root entity. Every value lives in a statically registered
 * property descriptor, and each instance accessor only reads or writes through GetProperty,
 * SetProperty or the reference helpers rather than keeping its own field. A rule points to one
 * warehouse through an id paired with a reference-entity property, and it owns a child list of
 * replenishment items. Criteria queries use ReplenishRuleCriteria, and the table mapping for this
 * type is set up in ReplenishRuleConfig.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.ShipPlan;
using CYVIVO.WMS;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    ///补货规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ReplenishRuleCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [Label("补货规则")]
    public class ReplenishRule : DataEntity, IStateEntity
    {
        /// <summary>
        ///编码
        /// </summary>	
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ReplenishRule>.Register(e => e.Code);
        /// <summary>
        /// The attributes on CodeProperty mark the code as required and not duplicated, so every
        /// rule must have a code of its own.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///名称
        /// </summary>	
        [Required]
        [NotDuplicate]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ReplenishRule>.Register(e => e.Name);
        /// <summary>
        /// Name carries the same Required and NotDuplicate marks as Code, so uniqueness applies to
        /// names separately from codes.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///描述
        /// </summary>	
        [Label("描述")]
        public static readonly Property<string> DescProperty = P<ReplenishRule>.Register(e => e.Desc);
        public string Desc
        {
            get { return GetProperty(DescProperty); }
            set { this.SetProperty(DescProperty, value); }
        }

        /// <summary>
        ///执行优先级
        /// </summary>	
        [Required]
        [MaxValue(9)]
        [MinValue(1)]
        [Label("执行优先级")]
        public static readonly Property<int> PriorityProperty = P<ReplenishRule>.Register(e => e.Priority);
        /// <summary>
        /// MinValue(1) and MaxValue(9) on PriorityProperty bound the priority to 1 through 9
        /// inclusive, so a value such as 0 or 10 is out of range.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { this.SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        ///是否自动运行
        /// </summary>	
        [Label("是否自动运行")]
        public static readonly Property<bool> IsAutoRunProperty = P<ReplenishRule>.Register(e => e.IsAutoRun);
        public bool IsAutoRun
        {
            get { return GetProperty(IsAutoRunProperty); }
            set { SetProperty(IsAutoRunProperty, value); }
        }

        /// <summary>
        ///上次补货时间
        /// </summary>	
        [Label("上次补货时间")]
        public static readonly Property<DateTime?> LastTimeProperty = P<ReplenishRule>.Register(e => e.LastTime);
        /// <summary>
        /// Because the type is nullable, null can stand for a rule that has no recorded last
        /// replenishment time.
        /// </summary>
        public DateTime? LastTime
        {
            get { return GetProperty(LastTimeProperty); }
            set { this.SetProperty(LastTimeProperty, value); }
        }

        /// <summary>
        ///仓库
        /// </summary>	
        public static readonly IRefIdProperty WarehouseIdProperty = P<ReplenishRule>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// This holds the raw key of the linked warehouse as a double. WarehouseProperty is
        /// registered against this id, so changing either one describes the same link.
        /// </summary>
        public double WarehouseId
        {
            get { return GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Passing WarehouseIdProperty here binds this reference to that id instead of a separate
        /// key.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ReplenishRule>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        ///补货明细
        /// </summary>	
        public static readonly ListProperty<EntityList<ReplenishItem>> ReplenishItemListProperty = P<ReplenishRule>.RegisterList(e => e.ReplenishItemList);
        public EntityList<ReplenishItem> ReplenishItemList
        {
            // There is no setter, so callers change the returned list in place rather than
            // replacing it. It is obtained through GetLazyList when accessed.
            get { return GetLazyList(ReplenishItemListProperty); }
        }

        /// <summary>
        ///状态
        /// </summary>	
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ReplenishRule>.Register(e => e.State);
        /// <summary>
        /// Stored through StateProperty, this is the State member that the class exposes as an
        /// IStateEntity.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

    }
}
