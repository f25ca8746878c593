/*
 * Mirrors the unbind record as a view model with the same fields, the same constructor defaults
 * and the same id and entity reference pairs as UnBindLog. It adds UnBindLogId to carry the key of
 * the record it stands for. Its descriptors are registered on UnBindLogViewModel, so they are
 * separate objects from the entity's descriptors even where the names match. No table mapping is
 * declared for it. A field added to UnBindLog needs a matching descriptor and property here, or
 * the two types no longer line up.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using CYVIVO.MES.LoadItems;

namespace CYVIVO.MES.UnBindLogs
{
    /// <summary>
    /// 详细描述: 解绑记录
    /// </summary>
    [Serializable, RootEntity, Label("解绑记录")]
    public class UnBindLogViewModel : ViewModel
    {
        /// <summary>
        /// Uses the same defaults as the UnBindLog constructor, so a new view model and a new
        /// entity start with equal BindingQty and UnbindState.
        /// </summary>
        public UnBindLogViewModel()
        {
            this.BindingQty = 0.0m;
            this.UnbindState = UnbindState.Unbind;
        }


        /// <summary>
        /// 解绑记录Id
        /// </summary>
        [Label("解绑记录Id")]
        public static readonly Property<double> UnBindLogIdProperty = P<UnBindLogViewModel>.Register(e => e.UnBindLogId);
        /// <summary>
        /// Registered with Register, not RegisterRefId, so it is a plain number with no paired
        /// entity property for loading the record it names.
        /// </summary>
        public double UnBindLogId
        {
            get { return GetProperty(UnBindLogIdProperty); }
            set { SetProperty(UnBindLogIdProperty, value); }
        }

        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SNProperty = P<UnBindLogViewModel>.Register(e => e.SN);
        public string SN
        {
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<UnBindLogViewModel>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Registered against this class's ItemIdProperty, so Item and ItemId work through the same
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<UnBindLogViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public double ItemId
        {
            // The cast unboxes to a non-nullable double, so a null key from GetRefId makes it
            // throw.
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
        public static readonly IRefIdProperty WorkOrderIdProperty = P<UnBindLogViewModel>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// Registered against this class's WorkOrderIdProperty, so WorkOrder and WorkOrderId work
        /// through the same link.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<UnBindLogViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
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
        public static readonly Property<string> LabelNoProperty = P<UnBindLogViewModel>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 解绑数量
        /// </summary>
        [Label("解绑数量")]
        public static readonly Property<decimal> UnbindQtyProperty = P<UnBindLogViewModel>.Register(e => e.UnbindQty);
        public decimal UnbindQty
        {
            get { return GetProperty(UnbindQtyProperty); }
            set { SetProperty(UnbindQtyProperty, value); }
        }

        /// <summary>
        /// 绑定数量
        /// </summary>
        [Label("绑定数量")]
        public static readonly Property<decimal> BindingQtyProperty = P<UnBindLogViewModel>.Register(e => e.BindingQty);
        /// <summary>
        /// Starts at 0 from the constructor.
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
        public static readonly Property<DateTime?> UnBindDateProperty = P<UnBindLogViewModel>.Register(e => e.UnBindDate);
        public DateTime? UnBindDate
        {
            get { return GetProperty(UnBindDateProperty); }
            set { SetProperty(UnBindDateProperty, value); }
        }

        /// <summary>
        /// 解绑状态
        /// </summary>
        [Label("解绑状态")]
        public static readonly Property<UnbindState> UnbindStateProperty = P<UnBindLogViewModel>.Register(e => e.UnbindState);
        /// <summary>
        /// Starts at Unbind from the constructor.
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
        public static readonly IRefIdProperty OperatorByIdProperty = P<UnBindLogViewModel>.RegisterRefId<double>(e => e.OperatorById);
        /// <summary>
        /// Registered against this class's OperatorByIdProperty, so OperatorBy and OperatorById
        /// work through the same link.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorByProperty = P<UnBindLogViewModel>.RegisterRef(e => e.OperatorBy, OperatorByIdProperty);
        public double? OperatorById
        {
            // Casting to double? lets a missing operator come back as null, which the other id
            // getters do not allow.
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
        public static readonly IRefIdProperty LoadItemLogIdProperty = P<UnBindLogViewModel>.RegisterRefId<double>(e => e.LoadItemLogId);
        /// <summary>
        /// Registered against this class's LoadItemLogIdProperty, so the view model carries the
        /// same source load-item log link as the entity.
        /// </summary>
        public static readonly RefEntityProperty<LoadItemLog> LoadItemLogProperty = P<UnBindLogViewModel>.RegisterRef(e => e.LoadItemLog, LoadItemLogIdProperty);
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
        public static readonly Property<string> SplitLabelNosProperty = P<UnBindLogViewModel>.Register(e => e.SplitLabelNos);
        /// <summary>
        /// Kept as one string, the same as the entity's field of the same name.
        /// </summary>
        public string SplitLabelNos
        {
            get { return GetProperty(SplitLabelNosProperty); }
            set { SetProperty(SplitLabelNosProperty, value); }
        }
    }
}
