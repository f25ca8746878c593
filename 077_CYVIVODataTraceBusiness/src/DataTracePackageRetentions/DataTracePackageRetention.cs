/*
 * Defines the root entity for a traced package retention record. It links one trace main data
 * record, an item and a work order by numeric reference ids. It also holds a document number, a
 * photo as raw bytes, an audit flag and an optional retention employee. ItemName, ItemModel,
 * SpecificationModel, ProductModelName, ErpWorkOrderNo and ErpWorkOrderLineNo are read-only view
 * properties taken from the referenced Item and WorkOrder. DataTracePackageRetentionController
 * creates records and finds them by TraceMainDataId, and DataTracePackageRetentionActivity reads
 * IsAudit to decide whether its workflow step is done.
 */
using System;
using CYVIVO.Common.Prints;
using CYVIVO.CSM;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.DataTrace.Business.DataTracePackageRetentions
{
    /// <summary>
    /// Serializable root entity that names DataTracePackageRetentionPrintable as its bill print
    /// template.
    /// </summary>
    [Serializable]
    [Label("追溯-包装留样单")]
    [RootEntity]
    [BillPrintable(typeof(DataTracePackageRetentionPrintable))]
    public class DataTracePackageRetention : DataTraceAuditBase
    {
        #region TraceMainDataId
        /// <summary>
        /// 追溯主数据
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTracePackageRetention>.RegisterRefId<double>(e => e.TraceMainDataId);

        /// <summary>
        /// 追溯主数据
        /// </summary>
        public double TraceMainDataId
        {
            // Reads the id through the reference-id property and casts it to a non-nullable
            // double, unlike RetentionById, which allows no value; the controller filters on this
            // id and the config indexes its column.
            get { return (double)GetRefId(TraceMainDataIdProperty); }
            // SetRefId stores the value under the id property that TraceMainDataProperty is
            // registered against.
            set { this.SetRefId(TraceMainDataIdProperty, value); }
        }

        /// <summary>
        /// Entity-valued side of the same link, registered with TraceMainDataIdProperty as its key.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTracePackageRetention>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);

        public TraceMainData TraceMainData
        {
            // Returns the referenced TraceMainData through GetRefEntity rather than from a stored
            // field of its own.
            get { return GetRefEntity(TraceMainDataProperty); }
            set { this.SetRefEntity(TraceMainDataProperty, value); }
        }


        #endregion

        #region DocumentNo
        /// <summary>
        /// 文件编号
        /// </summary>
        [Label("文件编号")]
        public static readonly Property<string> DocumentNoProperty = P<DataTracePackageRetention>.Register(e => e.DocumentNo);

        /// <summary>
        /// 文件编号
        /// </summary>
        public string DocumentNo
        {
            // Filled on creation from a catalog lookup in DataTracePackageRetentionController,
            // which falls back to an empty string when no catalog name is found.
            get { return GetProperty(DocumentNoProperty); }
            set { SetProperty(DocumentNoProperty, value); }
        }
        #endregion

        #region ItemId
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DataTracePackageRetention>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // The controller sets this from the work order's ProductId, so the item follows the
            // work order rather than a value in the incoming message.
            get { return (double)GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Item reference keyed by ItemIdProperty; the view properties ItemName, ItemModel,
        /// SpecificationModel and ProductModelName all read through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<DataTracePackageRetention>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }


        #endregion

        #region WorkOrderId
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTracePackageRetention>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// 工单
        /// </summary>
        public double WorkOrderId
        {
            // Set from the message's WorkOrderId only after that work order was found, so a record
            // saved by the controller points at a work order that existed when it was created.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// WorkOrder reference keyed by WorkOrderIdProperty; ErpWorkOrderNo and ErpWorkOrderLineNo
        /// are read through it.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataTracePackageRetention>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }


        #endregion

        #region PackagePhoto
        /// <summary>
        /// 包装留样单
        /// </summary>
        [Label("包装留样单")]
        public static readonly Property<byte[]> PackagePhotoProperty = P<DataTracePackageRetention>.Register(e => e.PackagePhoto);

        /// <summary>
        /// 包装留样单
        /// </summary>
        public byte[] PackagePhoto
        {
            // Holds the photo as a raw byte array in the entity's own column; the controller's
            // create path leaves it unset.
            get { return GetProperty(PackagePhotoProperty); }
            set { SetProperty(PackagePhotoProperty, value); }
        }
        #endregion

        #region IsAudit
        /// <summary>
        /// 是否审核
        /// </summary>
        [Label("是否审核")]
        public static readonly Property<bool> IsAuditProperty = P<DataTracePackageRetention>.Register(e => e.IsAudit);

        /// <summary>
        /// 是否审核
        /// </summary>
        public bool IsAudit
        {
            // DataTracePackageRetentionActivity treats the workflow step as finished only when
            // this flag is true on the record found for the trace main data id.
            get { return GetProperty(IsAuditProperty); }

            set { this.SetProperty(IsAuditProperty, value); }
        }
        #endregion

        #region RetentionById
        /// <summary>
        /// 留样人
        /// </summary>
        [Label("留样人")]
        public static readonly IRefIdProperty RetentionByIdProperty = P<DataTracePackageRetention>.RegisterRefId<double>(e => e.RetentionById);

        /// <summary>
        /// 留样人
        /// </summary>
        public double? RetentionById
        {
            // Nullable, unlike the other ids, so a record can exist without a retention employee;
            // the controller's create path does not set it.
            get { return (double?)GetRefId(RetentionByIdProperty); }
            set { this.SetRefId(RetentionByIdProperty, value); }
        }

        /// <summary>
        /// Employee reference keyed by RetentionByIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> RetentionByProperty = P<DataTracePackageRetention>.RegisterRef(e => e.RetentionBy, RetentionByIdProperty);

        public Employee RetentionBy
        {
            get { return GetRefEntity(RetentionByProperty); }
            set { this.SetRefEntity(RetentionByProperty, value); }
        }


        #endregion

        #region ItemName
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTracePackageRetention>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            // View property registered with the path Item.Name; it has no setter, and
            // GetDataTracePackageRetention asks for view properties through LoadWithViewProperty
            // when it queries.
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion

        #region ItemModel
        /// <summary>
        /// 型号
        /// </summary>
        [Label("型号")]
        public static readonly Property<string> ItemModelProperty = P<DataTracePackageRetention>.RegisterView(e => e.ItemModel, p => p.Item.ItemModel);
        /// <summary>
        /// 型号
        /// </summary>
        public string ItemModel
        {
            // Read-only, taken from Item.ItemModel through the same item reference.
            get { return GetProperty(ItemModelProperty); }
        }
        #endregion

        #region ErpWorkOrderNo
        /// <summary>
        /// 生产订单号
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<DataTracePackageRetention>.RegisterView(e => e.ErpWorkOrderNo, p => p.WorkOrder.ErpWorkOrderNo);
        /// <summary>
        /// 生产订单号
        /// </summary>
        public string ErpWorkOrderNo
        {
            // Read-only, taken from WorkOrder.ErpWorkOrderNo.
            get { return GetProperty(ErpWorkOrderNoProperty); }
        }
        #endregion

        #region ErpWorkOrderLineNo
        /// <summary>
        /// 生产订单行号
        /// </summary>
        [Label("生产订单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty = P<DataTracePackageRetention>.RegisterView(e => e.ErpWorkOrderLineNo, p => p.WorkOrder.ErpWorkOrderLineNo);
        /// <summary>
        /// 生产订单行号
        /// </summary>
        public string ErpWorkOrderLineNo
        {
            // Read-only, taken from WorkOrder.ErpWorkOrderLineNo and kept as a string, like the
            // order number.
            get { return GetProperty(ErpWorkOrderLineNoProperty); }
        }
        #endregion

        #region SpecificationModel
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DataTracePackageRetention>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // Read-only, taken from Item.SpecificationModel.
            get { return GetProperty(SpecificationModelProperty); }
        }
        #endregion

        #region ProductModelName
        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelNameProperty = P<DataTracePackageRetention>.RegisterView(e => e.ProductModelName, p => p.Item.Model.Name);
        /// <summary>
        /// 产品机型
        /// </summary>
        public string ProductModelName
        {
            // Read-only and two references deep: the path goes from Item to its Model and then to
            // Name.
            get { return GetProperty(ProductModelNameProperty); }
        }
        #endregion
    }
}
