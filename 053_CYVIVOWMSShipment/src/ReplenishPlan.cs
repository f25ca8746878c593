/*
 * Defines the replenishment plan root entity and how it is stored. Each value is a static property
 * descriptor registered through P<ReplenishPlan>. The instance accessors have no backing fields:
 * they read and write through GetProperty/SetProperty, GetRefId/SetRefId,
 * GetRefEntity/SetRefEntity or GetLazyList. The two warehouse links and the transaction link each
 * use two properties: a numeric id, and a reference property registered against that id. Child
 * rows for assigned locations, details and SNs are exposed as lists on the plan. Read-only print
 * fields derive display text from these values, and ReplenishPlanConfig maps everything to
 * REPLENISH_PLAN except HasDetail.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 补货计划
    /// </summary>
    [Serializable, RootEntity, ConditionQueryType(typeof(ReplenishPlanCriteria)), EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [Label("补货计划")]
    public class ReplenishPlan: DataEntity
    {

        #region 属性

        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ReplenishPlan>.Register(e => e.Code);
        /// <summary>
        /// Code is marked Required and NotDuplicate, so those attributes carry the emptiness and
        /// uniqueness rules; the setter itself stores whatever value it is given.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 是否释放
        /// </summary>
        [Label("是否释放")]
        public static readonly Property<bool> IsReleaseProperty = P<ReplenishPlan>.Register(e => e.IsRelease);
        /// <summary>
        /// A plain flag stored with the plan; nothing in this entity changes it or ties it to
        /// ReplenishState.
        /// </summary>
        public bool IsRelease
        {
            get { return GetProperty(IsReleaseProperty); }
            set { SetProperty(IsReleaseProperty, value); }
        }


        /// <summary>
        /// 补货规则编码
        /// </summary>
        [Label("补货规则编码")]
        public static readonly Property<string> ReplenishRuleCodeProperty = P<ReplenishPlan>.Register(e => e.ReplenishRuleCode);
        public string ReplenishRuleCode
        {
            get { return GetProperty(ReplenishRuleCodeProperty); }
            set { SetProperty(ReplenishRuleCodeProperty, value); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<ReplenishPlan>.Register(e => e.SourceNo);
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// 补货计划指派库位
        /// </summary>
        public static readonly ListProperty<EntityList<ReplenishPlanAssign>> ReplenishPlanAssignListProperty = P<ReplenishPlan>.RegisterList(e => e.ReplenishPlanAssignList);
        /// <summary>
        /// The child list has only a getter, so callers add or remove assignments through the
        /// returned EntityList rather than replacing the list.
        /// </summary>
        public EntityList<ReplenishPlanAssign> ReplenishPlanAssignList
        {
            get { return GetLazyList(ReplenishPlanAssignListProperty); }
        }


        /// <summary>
        /// 补货计划明细
        /// </summary>
        public static readonly ListProperty<EntityList<ReplenishPlanDetail>> ReplenishPlanDetailListProperty = P<ReplenishPlan>.RegisterList(e => e.ReplenishPlanDetailList);
        /// <summary>
        /// Detail rows are reached the same way as the assignments: a get-only list read through
        /// GetLazyList.
        /// </summary>
        public EntityList<ReplenishPlanDetail> ReplenishPlanDetailList
        {
            get { return GetLazyList(ReplenishPlanDetailListProperty); }
        }


        

        /// <summary>
        /// 待补货仓库
        /// </summary>
        [Label("待补货仓库")]
        public static readonly IRefIdProperty StayWarehouseIdProperty = P<ReplenishPlan>.RegisterRefId(e => e.StayWarehouseId);
        /// <summary>
        /// The id is typed double. StayWarehouseProperty below is registered with this id property,
        /// so setting either the id or the Warehouse changes the same link.
        /// </summary>
        public double StayWarehouseId
        {
            get { return this.GetRefId(StayWarehouseIdProperty); }
            set { this.SetRefId(StayWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> StayWarehouseProperty = P<ReplenishPlan>.RegisterRef(e => e.StayWarehouse, StayWarehouseIdProperty);
        /// <summary>
        /// Reference side of the stay warehouse link, keyed by StayWarehouseIdProperty.
        /// </summary>
        public Warehouse StayWarehouse
        {
            get { return this.GetRefEntity(StayWarehouseProperty); }
            set { this.SetRefEntity(StayWarehouseProperty, value); }
        }


       

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<ReplenishSource> ReplenishSourceProperty = P<ReplenishPlan>.Register(e => e.ReplenishSource);
        public ReplenishSource ReplenishSource
        {
            get { return GetProperty(ReplenishSourceProperty); }
            set { SetProperty(ReplenishSourceProperty, value); }
        }

        /// <summary>
        /// 任务优先级
        /// </summary>
        [Label("任务优先级")]
        public static readonly Property<TaskLevel> TaskLevelProperty = P<ReplenishPlan>.Register(e => e.TaskLevel);
        public TaskLevel TaskLevel
        {
            get { return GetProperty(TaskLevelProperty); }
            set { SetProperty(TaskLevelProperty, value); }
        }

        /// <summary>
        /// 补货来源仓库
        /// </summary>
        [Label("补货来源仓库")]
        public static readonly IRefIdProperty SourceWarehouseIdProperty = P<ReplenishPlan>.RegisterRefId(e => e.SourceWarehouseId);
        public double SourceWarehouseId
        {
            get { return GetRefId(SourceWarehouseIdProperty); }
            set { SetRefId(SourceWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> SourceWarehouseProperty = P<ReplenishPlan>.RegisterRef(e => e.SourceWarehouse, SourceWarehouseIdProperty);
        /// <summary>
        /// Same id-plus-reference pairing as the stay warehouse, with SourceWarehouseIdProperty as
        /// the key.
        /// </summary>
        public Warehouse SourceWarehouse
        {
            get { return GetRefEntity(SourceWarehouseProperty); }
            set { SetRefEntity(SourceWarehouseProperty, value); }
        }


        /// <summary>
        /// WMS事务
        /// </summary>
        public static readonly IRefIdProperty TransactionIdProperty = P<ReplenishPlan>.RegisterRefId(e => e.TransactionId);
        public double TransactionId
        {
            get { return GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<ReplenishPlan>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// Transaction follows the same pattern, keyed by TransactionIdProperty. Unlike most
        /// properties here, it has no Label attribute.
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ReplenishPlan>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }


        /// <summary>
        /// 补货计划SN明细
        /// </summary>
        public static readonly ListProperty<EntityList<ReplenishSn>> ReplenishSnListProperty = P<ReplenishPlan>.RegisterList(e => e.ReplenishSnList);
        /// <summary>
        /// The SN rows form a third child list, separate from the details, and are read through
        /// GetLazyList like the others.
        /// </summary>
        public EntityList<ReplenishSn> ReplenishSnList
        {
            get { return GetLazyList(ReplenishSnListProperty); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ReplenishState> ReplenishStateProperty = P<ReplenishPlan>.Register(e => e.ReplenishState);
        /// <summary>
        /// This state enum is stored independently of IsRelease and HasDetail; no setter here keeps
        /// them in step.
        /// </summary>
        public ReplenishState ReplenishState
        {
            get { return GetProperty(ReplenishStateProperty); }
            set { SetProperty(ReplenishStateProperty, value); }
        }

        public static readonly Property<bool> HasDetailProperty = P<ReplenishPlan>.Register(e => e.HasDetail);
        /// <summary>
        /// HasDetail is registered like the other properties, but ReplenishPlanConfig excludes it
        /// from column mapping. A value set here is therefore not written to the REPLENISH_PLAN row
        /// and is not read back from it.
        /// </summary>
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        #endregion

        #region 打印字段
        // 单据打印的字段，取值与打印转换一致
        public string SourceWarehouseName => this.SourceWarehouse?.Name;
        /// <summary>
        /// Both warehouse name fields use ?. on the reference. A plan whose warehouse reference
        /// resolves to null yields a null name instead of throwing.
        /// </summary>
        public string StayWarehouseName => this.StayWarehouse?.Name;
        /// <summary>
        /// Each read asks RepositoryFactory for the ReplenishPlan repository and returns the table
        /// name from its metadata. That name comes from the MapTable call in ReplenishPlanConfig.
        /// </summary>
        public string R_TableName => RepositoryFactory.Find<ReplenishPlan>().EntityMeta.TableMeta.TableName;
        /// <summary>
        /// CreateBy and UpdateBy are turned into text with ToString, so the printed value is
        /// whatever that type's ToString produces.
        /// </summary>
        public string R_CreateBy => this.CreateBy.ToString();
        public string R_UpdateBy => this.UpdateBy.ToString();
        #endregion
    }

    /// <summary>
    /// Holds the persistence setup for ReplenishPlan in ConfigMeta, separate from the entity's
    /// property declarations.
    /// </summary>
    internal class ReplenishPlanConfig :EntityConfig<ReplenishPlan>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties of ReplenishPlan onto
            // REPLENISH_PLAN. The following calls then adjust that mapping.
            Meta.MapTable("REPLENISH_PLAN").MapAllProperties();

            // This removes HasDetail from the columns, which leaves it an in-memory value only.
            Meta.DontMapColumn(e => e.HasDetail); 
            Meta.EnablePhantoms();
            

        }
    }
}
