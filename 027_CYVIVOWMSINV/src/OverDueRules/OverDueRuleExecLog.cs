/*
 * Root entity that records one outcome of running an overdue rule against a stock record. Each
 * record holds when the rule ran, a result text, a failure reason and the number of any generated
 * order. It also holds the stock's dimensions: item, warehouse, storage area, location, lot, LPN,
 * storer, project, task and onhand state. Every reference, including the one to the rule, is
 * registered as Normal, so a log row is its own aggregate and is not owned by the rule. Position
 * references are kept as ids with navigation properties, while lot, LPN, storer, project and task
 * are stored as plain strings. The config maps the class to a table with all properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.OverDueRules
{
    /// <summary>
    /// 超期规则执行日志：每条库存的执行结果与生成的单号
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("超期规则执行日志")]
    public class OverDueRuleExecLog : DataEntity
    {
        /// <summary>
        /// 超期管理规则
        /// </summary>
        [Label("超期管理规则")]
        public static readonly IRefIdProperty OverDueRuleIdProperty = P<OverDueRuleExecLog>.RegisterRefId(e => e.OverDueRuleId, ReferenceType.Normal);
        /// <summary>
        /// Normal reference, unlike the Parent reference in OverDueRuleDetail, so log rows are
        /// saved and loaded independently of the rule they came from.
        /// </summary>
        public double OverDueRuleId
        {
            get { return (double)GetRefId(OverDueRuleIdProperty); }
            set { SetRefId(OverDueRuleIdProperty, value); }
        }
        /// <summary>
        /// Navigation property registered on OverDueRuleIdProperty; both describe the same rule.
        /// </summary>
        public static readonly RefEntityProperty<OverDueRule> OverDueRuleProperty = P<OverDueRuleExecLog>.RegisterRef(e => e.OverDueRule, OverDueRuleIdProperty);
        /// <summary>
        /// 超期管理规则
        /// </summary>
        public OverDueRule OverDueRule
        {
            get { return GetRefEntity(OverDueRuleProperty); }
            set { SetRefEntity(OverDueRuleProperty, value); }
        }

        /// <summary>
        /// 执行时间
        /// </summary>
        [Label("执行时间")]
        public static readonly Property<DateTime> ExecuteDateProperty = P<OverDueRuleExecLog>.Register(e => e.ExecuteDate);
        /// <summary>
        /// Non-nullable DateTime, so each log row carries an execution time value.
        /// </summary>
        public DateTime ExecuteDate
        {
            get { return GetProperty(ExecuteDateProperty); }
            set { SetProperty(ExecuteDateProperty, value); }
        }

        /// <summary>
        /// 执行结果
        /// </summary>
        [Label("执行结果")]
        public static readonly Property<string> ExecuteResultProperty = P<OverDueRuleExecLog>.Register(e => e.ExecuteResult);
        /// <summary>
        /// Free text rather than an enum, so the stored wording is whatever the code writing the
        /// log sets.
        /// </summary>
        public string ExecuteResult
        {
            get { return GetProperty(ExecuteResultProperty); }
            set { SetProperty(ExecuteResultProperty, value); }
        }

        /// <summary>
        /// 失败原因
        /// </summary>
        [Label("失败原因")]
        public static readonly Property<string> FailReasonDescProperty = P<OverDueRuleExecLog>.Register(e => e.FailReasonDesc);
        /// <summary>
        /// Kept separate from ExecuteResult so a row can hold both a result and the reason the
        /// record failed.
        /// </summary>
        public string FailReasonDesc
        {
            get { return GetProperty(FailReasonDescProperty); }
            set { SetProperty(FailReasonDescProperty, value); }
        }

        /// <summary>
        /// 生成单号
        /// </summary>
        [Label("生成单号")]
        public static readonly Property<string> OrderNoProperty = P<OverDueRuleExecLog>.Register(e => e.OrderNo);
        /// <summary>
        /// Number of the order produced for this stock record, kept as text with no reference to
        /// the order entity.
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<OverDueRuleExecLog>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// The item id is non-nullable and cast from GetRefId, as are the warehouse, storage area
        /// and location ids below; each has a navigation property registered on top of it.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<OverDueRuleExecLog>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<OverDueRuleExecLog>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Id of the warehouse that holds the logged stock, the same warehouse entity that
        /// OverDueRuleDetail uses to scope a rule.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<OverDueRuleExecLog>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<OverDueRuleExecLog>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// Together with WarehouseId and StorageLocationId this gives the position of the stock
        /// record at the time the rule ran.
        /// </summary>
        public double StorageAreaId
        {
            get { return (double)GetRefId(StorageAreaIdProperty); }
            set { SetRefId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<OverDueRuleExecLog>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        /// <summary>
        /// 库区
        /// </summary>
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<OverDueRuleExecLog>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<OverDueRuleExecLog>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<OverDueRuleExecLog>.Register(e => e.LotCode);
        /// <summary>
        /// The lot is kept as its code string, not as a reference, so the row keeps the code text
        /// exactly as it was written.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<OverDueRuleExecLog>.Register(e => e.Lpn);
        /// <summary>
        /// LPN, storer, project and task are likewise plain strings copied into the row.
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<OverDueRuleExecLog>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<OverDueRuleExecLog>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<OverDueRuleExecLog>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<OverDueRuleExecLog>.Register(e => e.OnhandState);
        /// <summary>
        /// The onhand state is stored as the non-nullable enum, so each row records a state for the
        /// stock it refers to.
        /// </summary>
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }
    }

    internal class OverDueRuleExecLogConfig : EntityConfig<OverDueRuleExecLog>
    {
        protected override void ConfigMeta()
        {
            // Maps the log to its table with every registered property, so adding a property here
            // adds a mapped column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
