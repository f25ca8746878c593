/*
 * Defines the root record that links one product serial number to one critical component serial
 * number, and it is queried through CriticalComponentTraceDetailCriteria. Each record refers by id
 * to an Item, a WorkOrder and a Catalog entry for the component type, all required. It may also
 * refer to the ProcessExt where the component was bound and to a ReportRecordExt. Every id
 * property shares its registration with an entity property, so the id and the entity are one
 * reference. View properties read the item's name and specification, the work order number and the
 * type name through those references, while the two serial numbers are plain stored strings.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Processes;
using CYVIVO.Resources.Reports;
using CYVIVO.Items.ProductModels;

namespace CYVIVO.Items
{
    using CYVIVO.Domain;
    /// <summary>
    /// 关重件追溯明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CriticalComponentTraceDetailCriteria))]
    [Label("关重件追溯明细")]
    public class CriticalComponentTraceDetail : DataEntity
    {
        #region 属性 Properties
        /// <summary>
        /// 产品物料Id | 产品物料
        /// </summary>
        [Required]
        [Label("产品物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CriticalComponentTraceDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Required link to the product item. ItemName and SpecificationModel are both read through
        /// this reference, so changing the id changes both views.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 产品物料 | 产品物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CriticalComponentTraceDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Built on ItemIdProperty, so setting Item or ItemId updates the same stored id.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 产品物料名称 | 产品物料名称
        /// </summary>
        [Label("产品物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CriticalComponentTraceDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 产品规格型号 | 产品规格型号
        /// </summary>
        [Label("产品规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<CriticalComponentTraceDetail>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Read-only view of Item.SpecificationModel. Like the other views, it has no setter and
        /// holds no value of its own.
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }
        /// <summary>
        /// 生产订单Id | 生产订单
        /// </summary>
        [Required]
        [Label("生产订单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<CriticalComponentTraceDetail>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Required link to the work order the product was made under. WorkOrderNo is read from it.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 生产订单 | 生产订单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<CriticalComponentTraceDetail>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 生产订单号 | 生产订单号
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<CriticalComponentTraceDetail>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        /// <summary>
        /// Getter only: the order number is read through WorkOrder.No rather than stored on this
        /// record.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }
        /// <summary>
        /// 产品SN | 字符串(100)
        /// </summary>
        [Required]
        [MaxLength(100)]
        [Label("产品SN")]
        public static readonly Property<string> ProductSnProperty = P<CriticalComponentTraceDetail>.Register(e => e.ProductSn);
        /// <summary>
        /// Stored serial of the finished product, required and limited to 100 characters, so a
        /// 101-character serial is over that limit. Paired with ComponentSn, it records which
        /// component went into which product.
        /// </summary>
        public string ProductSn
        {
            get { return GetProperty(ProductSnProperty); }
            set { this.SetProperty(ProductSnProperty, value); }
        }
        /// <summary>
        /// 关重件类型Id | 目录
        /// </summary>
        [Required]
        [Label("关重件类型")]
        public static readonly IRefIdProperty ComponentTypeIdProperty = P<CriticalComponentTraceDetail>.RegisterRefId<double>(e => e.ComponentTypeId, ReferenceType.Normal);
        /// <summary>
        /// Typed double? but read with GetRefId and marked Required, so each record is expected to
        /// name its component type. BindProcessId and ReportRecordId, by contrast, use the nullable
        /// accessors.
        /// </summary>
        public double? ComponentTypeId
        {
            get { return (double?)GetRefId(ComponentTypeIdProperty); }
            set { SetRefId(ComponentTypeIdProperty, value); }
        }
        /// <summary>
        /// 关重件类型 | 目录
        /// </summary>
        public static readonly RefEntityProperty<Catalog> ComponentTypeProperty = P<CriticalComponentTraceDetail>.RegisterRef(e => e.ComponentType, ComponentTypeIdProperty);
        public Catalog ComponentType
        {
            get { return GetRefEntity(ComponentTypeProperty); }
            set { SetRefEntity(ComponentTypeProperty, value); }
        }
        /// <summary>
        /// 关重件SN | 字符串(100)
        /// </summary>
        [Required]
        [MaxLength(100)]
        [Label("关重件SN")]
        public static readonly Property<string> ComponentSnProperty = P<CriticalComponentTraceDetail>.Register(e => e.ComponentSn);
        /// <summary>
        /// Stored serial of the critical component itself, with the same required flag and
        /// 100-character limit as ProductSn.
        /// </summary>
        public string ComponentSn
        {
            get { return GetProperty(ComponentSnProperty); }
            set { this.SetProperty(ComponentSnProperty, value); }
        }
        /// <summary>
        /// 绑定工序Id | 工序
        /// </summary>
        [Label("绑定工序")]
        public static readonly IRefIdProperty BindProcessIdProperty = P<CriticalComponentTraceDetail>.RegisterRefId<double>(e => e.BindProcessId, ReferenceType.Normal);
        /// <summary>
        /// Optional: not marked Required, and read and written through GetRefNullableId and
        /// SetRefNullableId, so the process reference may be left null.
        /// </summary>
        public double? BindProcessId
        {
            get { return (double?)GetRefNullableId(BindProcessIdProperty); }
            set { SetRefNullableId(BindProcessIdProperty, value); }
        }
        /// <summary>
        /// 绑定工序 | 工序
        /// </summary>
        public static readonly RefEntityProperty<ProcessExt> BindProcessProperty = P<CriticalComponentTraceDetail>.RegisterRef(e => e.BindProcess, BindProcessIdProperty);
        /// <summary>
        /// Entity side of the optional bind process reference, sharing BindProcessIdProperty with
        /// BindProcessId.
        /// </summary>
        public ProcessExt BindProcess
        {
            get { return GetRefEntity(BindProcessProperty); }
            set { SetRefEntity(BindProcessProperty, value); }
        }
        /// <summary>
        /// 报工记录Id | 报工记录
        /// </summary>
        [Label("报工记录")]
        public static readonly IRefIdProperty ReportRecordIdProperty = P<CriticalComponentTraceDetail>.RegisterRefId<double>(e => e.ReportRecordId, ReferenceType.Normal);
        /// <summary>
        /// Optional link to a report record, handled with the same nullable accessors as
        /// BindProcessId, so null is an accepted value.
        /// </summary>
        public double? ReportRecordId
        {
            get { return (double?)GetRefNullableId(ReportRecordIdProperty); }
            set { SetRefNullableId(ReportRecordIdProperty, value); }
        }
        /// <summary>
        /// 报工记录 | 报工记录
        /// </summary>
        public static readonly RefEntityProperty<ReportRecordExt> ReportRecordProperty = P<CriticalComponentTraceDetail>.RegisterRef(e => e.ReportRecord, ReportRecordIdProperty);
        public ReportRecordExt ReportRecord
        {
            get { return GetRefEntity(ReportRecordProperty); }
            set { SetRefEntity(ReportRecordProperty, value); }
        }
        /// <summary>
        /// 关重件类型名称 | 关重件类型名称
        /// </summary>
        [Label("关重件类型名称")]
        public static readonly Property<string> ComponentTypeNameProperty = P<CriticalComponentTraceDetail>.RegisterView(e => e.ComponentTypeName, p => p.ComponentType.Name);
        /// <summary>
        /// Read through ComponentType.Name, following whatever catalog entry ComponentTypeId points
        /// to.
        /// </summary>
        public string ComponentTypeName
        {
            get { return GetProperty(ComponentTypeNameProperty); }
        }
        #endregion
    }
}
