/*
 * Describes a nonconforming-product disposition bill as a framework-managed entity. Every value
 * lives in a static property descriptor registered through P<FailProcessBill>, and the instance
 * accessors only read or write through those descriptors. A bill refers to one Item and one
 * WorkOrder by id and owns a lazily loaded list of FailProcessRecord children. It also exposes
 * read-only view values reached by navigating those two references. FailProcessBillConfig maps the
 * registered properties to the MES_FAIL_PRO_BILL table.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.DataAuth;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.FailProcess.Configs;

namespace CYVIVO.MES.FailProcess
{
    /// <summary>
    /// 不合格处置单据
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(FailProcessBillCriteria))]
    [EntityWithConfig(typeof(FailProcessBillNeedSignConfig))]
    [EntityWithConfig(typeof(NoConfig), "不合格处置单据单号配置项", "不合格处置单据的单号配置规则")]
    [BillPrintable(typeof(FailProcessBillPrintable))]
    [Label("不合格处置单据")]
    [Serializable]
    public class FailProcessBill : DataEntity
    {
        public FailProcessBill() : base() { }

        #region Properties
        /// <summary>
        /// 单号
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("单号")]
        public static readonly Property<String> NoProperty = P<FailProcessBill>.Register(e => e.No);

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FailProcessBill>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// Pairs the Item navigation with ItemIdProperty, so the id and the entity describe the
        /// same reference; ItemName, ItemModelCode, ItemModelName and SpecificationModel below are
        /// all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<FailProcessBill>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<FailProcessBill>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// Pairs the WorkOrder navigation with WorkOrderIdProperty; ErpOrderNo, ErpOrderNumber and
        /// ProductDepartment are read through it, and ProductDepartment goes one hop further, to
        /// WorkOrder.Resource.Name.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<FailProcessBill>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 处理单状态
        /// </summary>
        [Label("处理单状态")]
        public static readonly Property<ProcessBillState> ProcessBillStateProperty = P<FailProcessBill>.Register(e => e.ProcessBillState);

        /// <summary>
        /// 记录
        /// </summary>
        [Label("记录")]
        public static readonly ListProperty<EntityList<FailProcessRecord>> RecordListProperty = P<FailProcessBill>.RegisterList<EntityList<FailProcessRecord>>(e => e.RecordList);

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<String> ErpOrderNoProperty = P<FailProcessBill>.RegisterView<String>(e => e.ErpOrderNo, p => p.WorkOrder.ErpWorkOrderNo);

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<String> ErpOrderNumberProperty = P<FailProcessBill>.RegisterView<String>(e => e.ErpOrderNumber, p => p.WorkOrder.ErpWorkOrderLineNo);

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<String> ProductDepartmentProperty = P<FailProcessBill>.RegisterView<String>(e => e.ProductDepartment, p => p.WorkOrder.Resource.Name);

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<String> ItemNameProperty = P<FailProcessBill>.RegisterView<String>(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 产品型号编码
        /// </summary>
        [Label("产品型号编码")]
        public static readonly Property<String> ItemModelCodeProperty = P<FailProcessBill>.RegisterView<String>(e => e.ItemModelCode, p => p.Item.Model.Code);

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<String> ItemModelNameProperty = P<FailProcessBill>.RegisterView<String>(e => e.ItemModelName, p => p.Item.Model.Name);

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<String> SpecificationModelProperty = P<FailProcessBill>.RegisterView<String>(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        #endregion

        #region BusinessObjectProperties
        /// <summary>
        /// 单号
        /// </summary>
        public String No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        public Double ItemId
        {
            // The reference id was registered with double as its key type, so the stored key is
            // cast back to double here.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public Item Item
        {
            // Resolves the Item from the reference registered against ItemIdProperty rather than
            // from a field of this class.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        public Double WorkOrderId
        {
            // The id was registered as double, which is why the stored value is cast here,
            // matching ItemId.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        public WorkOrder WorkOrder
        {
            // Resolves the WorkOrder from the reference registered against WorkOrderIdProperty.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 处理单状态
        /// </summary>
        public ProcessBillState ProcessBillState
        {
            // Holds the bill's state as a ProcessBillState value; nothing in this class changes
            // it, so every state change comes from callers.
            get { return GetProperty(ProcessBillStateProperty); }
            set { this.SetProperty(ProcessBillStateProperty, value); }
        }

        /// <summary>
        /// 记录
        /// </summary>
        public EntityList<FailProcessRecord> RecordList
        {
            // Has no setter: the list comes from GetLazyList, so callers add or remove records
            // through this collection instead of replacing it.
            get { return GetLazyList(RecordListProperty); }
        }

        /// <summary>
        /// 生产订单
        /// </summary>
        public String ErpOrderNo
        {
            // A view value taken from WorkOrder.ErpWorkOrderNo; it has no setter, so it changes
            // only when the referenced work order does.
            get { return GetProperty(ErpOrderNoProperty); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        public String ErpOrderNumber
        {
            // Taken from WorkOrder.ErpWorkOrderLineNo, the line that goes with ErpOrderNo.
            get { return GetProperty(ErpOrderNumberProperty); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        public String ProductDepartment
        {
            // Taken from WorkOrder.Resource.Name, so it depends on both the work order and that
            // work order's resource being set.
            get { return GetProperty(ProductDepartmentProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        public String ItemName
        {
            // Taken from Item.Name; reassigning Item or ItemId changes what this returns.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 产品型号编码
        /// </summary>
        public String ItemModelCode
        {
            // Taken from Item.Model.Code, so like ItemModelName it needs the item to have a model.
            get { return GetProperty(ItemModelCodeProperty); }
        }

        /// <summary>
        /// 产品型号
        /// </summary>
        public String ItemModelName
        {
            get { return GetProperty(ItemModelNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public String SpecificationModel
        {
            // Taken from Item.SpecificationModel directly, not through the item's model.
            get { return GetProperty(SpecificationModelProperty); }
        }
        #endregion
    }
    #region EntityConfig
    /// <summary>
    /// Internal persistence configuration, bound to FailProcessBill through its generic argument.
    /// </summary>
    internal class FailProcessBillConfig : EntityConfig<FailProcessBill>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers the properties registered in the entity, so a newly
            // registered property is included without editing this line.
            this.Meta.MapTable("MES_FAIL_PRO_BILL").MapAllProperties();

            // Enables phantom support for this entity in the same ConfigMeta call, after the table
            // mapping.
            this.Meta.EnablePhantoms();
        }
    }
    #endregion
}
