/*
 * Defines the persisted unbind record and maps it to the WIP_UN_BIND_LOG table. Each value sits
 * behind a static descriptor registered on UnBindLog, and the instance getter and setter pass that
 * descriptor to GetProperty or SetProperty, so each descriptor and its property must stay paired.
 * The item, work order, operator and source load-item log links each use two descriptors: an id
 * descriptor storing a double key, and an entity descriptor registered against that id descriptor.
 * UnBindLogConfig maps all registered properties to columns.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using CYVIVO.MES.LoadItems;

namespace CYVIVO.MES.UnBindLogs
{
    /// <summary>
    /// 详细描述: 解绑记录
    /// </summary>
    [Serializable, RootEntity, CriteriaQuery, Label("解绑记录")]
    public class UnBindLog : DataEntity
    {
        /// <summary>
        /// Starts every new record with a bound quantity of zero and the state Unbind, so both
        /// fields hold a value before any caller sets them.
        /// </summary>
        public UnBindLog()
        {
            this.BindingQty = 0.0m;
            this.UnbindState = UnbindState.Unbind;
        }


        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SNProperty = P<UnBindLog>.Register(e => e.SN);
        public string SN
        {
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<UnBindLog>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Registered against ItemIdProperty, so Item and ItemId work through the same link.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<UnBindLog>.RegisterRef(e => e.Item, ItemIdProperty);
        public double ItemId
        {
            // The cast unboxes the stored key to a non-nullable double, so if GetRefId returns
            // null here the cast throws instead of returning 0.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料引用
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<UnBindLog>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// Registered against WorkOrderIdProperty, so WorkOrder and WorkOrderId work through the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<UnBindLog>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public double WorkOrderId
        {
            // Same non-nullable unboxing as ItemId; a null key makes this cast throw.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单引用
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 物料标签
        /// </summary>
        [Label("物料标签")]
        public static readonly Property<string> LabelNoProperty = P<UnBindLog>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 解绑数量
        /// </summary>
        [Label("解绑数量")]
        public static readonly Property<decimal> UnbindQtyProperty = P<UnBindLog>.Register(e => e.UnbindQty);
        public decimal UnbindQty
        {
            get { return GetProperty(UnbindQtyProperty); }
            set { SetProperty(UnbindQtyProperty, value); }
        }

        /// <summary>
        /// 绑定数量
        /// </summary>
        [Label("绑定数量")]
        public static readonly Property<decimal> BindingQtyProperty = P<UnBindLog>.Register(e => e.BindingQty);
        /// <summary>
        /// The constructor sets this to 0 on every new record.
        /// </summary>
        public decimal BindingQty
        {
            get { return GetProperty(BindingQtyProperty); }
            set { SetProperty(BindingQtyProperty, value); }
        }

        /// <summary>
        /// 解绑时间
        /// </summary>
        [Label("解绑时间")]
        public static readonly Property<DateTime?> UnBindDateProperty = P<UnBindLog>.Register(e => e.UnBindDate);
        public DateTime? UnBindDate
        {
            get { return GetProperty(UnBindDateProperty); }
            set { SetProperty(UnBindDateProperty, value); }
        }

        /// <summary>
        /// 解绑状态
        /// </summary>
        [Label("解绑状态")]
        public static readonly Property<UnbindState> UnbindStateProperty = P<UnBindLog>.Register(e => e.UnbindState);
        /// <summary>
        /// The constructor sets this to Unbind on every new record.
        /// </summary>
        public UnbindState UnbindState
        {
            get { return GetProperty(UnbindStateProperty); }
            set { SetProperty(UnbindStateProperty, value); }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperatorByIdProperty = P<UnBindLog>.RegisterRefId<double>(e => e.OperatorById);
        /// <summary>
        /// Registered against OperatorByIdProperty, so OperatorBy and OperatorById work through the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorByProperty = P<UnBindLog>.RegisterRef(e => e.OperatorBy, OperatorByIdProperty);
        /// <summary>
        /// Unlike the other ids, this getter casts to double?, so a null key comes back as null
        /// instead of throwing.
        /// </summary>
        public double? OperatorById
        {
            get { return (double?)GetRefId(OperatorByIdProperty); }
            set { SetRefId(OperatorByIdProperty, value); }
        }
        /// <summary>
        /// 操作人引用
        /// </summary>
        public Employee OperatorBy
        {
            get { return GetRefEntity(OperatorByProperty); }
            set { SetRefEntity(OperatorByProperty, value); }
        }

        /// <summary>
        /// 来源扣料记录
        /// </summary>
        [Label("来源扣料记录")]
        public static readonly IRefIdProperty LoadItemLogIdProperty = P<UnBindLog>.RegisterRefId<double>(e => e.LoadItemLogId);
        /// <summary>
        /// Registered against LoadItemLogIdProperty, which ties each unbind record to the load-item
        /// log it came from.
        /// </summary>
        public static readonly RefEntityProperty<LoadItemLog> LoadItemLogProperty = P<UnBindLog>.RegisterRef(e => e.LoadItemLog, LoadItemLogIdProperty);
        public double LoadItemLogId
        {
            // Non-nullable like ItemId, so a null key makes this cast throw.
            get { return (double)GetRefId(LoadItemLogIdProperty); }
            set { SetRefId(LoadItemLogIdProperty, value); }
        }
        /// <summary>
        /// 来源扣料记录引用
        /// </summary>
        public LoadItemLog LoadItemLog
        {
            get { return GetRefEntity(LoadItemLogProperty); }
            set { SetRefEntity(LoadItemLogProperty, value); }
        }
        /// <summary>
        /// 拆分物料标签号
        /// </summary>
        [Label("拆分物料标签号")]
        public static readonly Property<string> SplitLabelNosProperty = P<UnBindLog>.Register(e => e.SplitLabelNos);
        public string SplitLabelNos
        {
            get { return GetProperty(SplitLabelNosProperty); }
            set { SetProperty(SplitLabelNosProperty, value); }
        }
    }

    /// <summary>
    /// Maps every registered UnBindLog property to a column of WIP_UN_BIND_LOG; unlike the storage
    /// config, it turns on no phantoms and overrides no validations.
    /// </summary>
    internal class UnBindLogConfig : EntityConfig<UnBindLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_UN_BIND_LOG")
                .MapAllProperties();
        }
    }
}
