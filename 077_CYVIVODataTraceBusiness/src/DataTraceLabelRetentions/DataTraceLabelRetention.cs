/*
 * Defines the label retention bill as a persistent root entity in the trace audit family. Each
 * bill is tied to a trace main data entry and links the produced item, the work order and the
 * retaining employee. It also holds three sample photos, print and reject counts, and text fields
 * copied from the work order. Every value lives in a registered managed property, and each CLR
 * accessor only forwards to GetProperty/SetProperty or to the reference id and entity accessors.
 * Reads and writes therefore go through the framework's property store, not backing fields.
 */
using CYVIVO.Common.Employees;
using CYVIVO.Core;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Prints;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.MetaModel;


namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
  /// <summary>
  /// 标签留样 单据表
  /// </summary>
	[Label("追溯-标签留样单"),RootEntity]
  [BillPrintable(typeof(DataTraceLabelRetentionPrintable))]
  [Serializable]
  public class DataTraceLabelRetention : DataTraceAuditBase
  {
    /// <summary>
    /// 追溯主数据外键
    /// </summary>
    [Label("追溯主数据")]
		public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceLabelRetention>.RegisterRefId<double>(e=>e.TraceMainDataId, ReferenceType.Association);
		/// <summary>
		/// Id side of the association to the trace main data. The controller and the workflow
		/// activity both look a bill up by this value, and the table config puts an index on it.
		/// </summary>
		public double TraceMainDataId
		{
			// The untyped id is unboxed straight to double here; the creating code always fills it
			// from the main data's Id.
			get { return (double)GetRefId(TraceMainDataIdProperty) ; }
			set { SetRefId(TraceMainDataIdProperty,value); }
		}
		/// <summary>
		/// Entity side of the same reference, registered against TraceMainDataIdProperty so the
		/// related entity is resolved from that id.
		/// </summary>
		public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceLabelRetention>.RegisterRef<TraceMainData>(e => e.TraceMainData, TraceMainDataIdProperty);
		/// <summary>
		/// 关联追溯主数据
		/// </summary>
		public TraceMainData TraceMainData
		{
			get { return GetRefEntity(TraceMainDataProperty); }
			set { SetRefEntity(TraceMainDataProperty, value); }
		}
    /// <summary>
    /// 文件编号
    /// </summary>
    [Label("文件编号")]
    public static readonly Property<string> DocumentNoProperty = P<DataTraceLabelRetention>.Register<string>(e => e.DocumentNo);

    /// <summary>
    /// Filled at creation from a catalog entry's name, or set to an empty string when that catalog
    /// lookup returns nothing.
    /// </summary>
    public string DocumentNo
    {
      get { return this.GetProperty(DocumentNoProperty); }
      set { this.SetProperty(DocumentNoProperty, value); }
    }
    /// <summary>
    /// 物料
    /// </summary>
    [Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<DataTraceLabelRetention>.RegisterRefId<double>(e=>e.ItemId, ReferenceType.Association);
		/// <summary>
		/// Product of the work order; the controller copies the work order's ProductId here when it
		/// creates the bill.
		/// </summary>
		public double ItemId
		{
			get { return (double)GetRefId(ItemIdProperty) ; }
			set { SetRefId(ItemIdProperty,value); }
		}
		public static readonly RefEntityProperty<Item> ItemProperty = P<DataTraceLabelRetention>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 关联物料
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
		public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTraceLabelRetention>.RegisterRefId<double>(e=>e.WorkOrderId, ReferenceType.Association);
		/// <summary>
		/// Set from the incoming message's work order id, but only after the controller has managed
		/// to load that work order.
		/// </summary>
		public double WorkOrderId
		{
			get { return (double)GetRefId(WorkOrderIdProperty) ; }
			set { SetRefId(WorkOrderIdProperty,value); }
		}
		public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataTraceLabelRetention>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
		/// <summary>
		/// 关联工单
		/// </summary>
		public WorkOrder WorkOrder
		{
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}
    /// <summary>
    ///   底座留样样品
    /// </summary>
    [Label("底座留样样品")]
    public static readonly Property<byte[]> BasePhotoProperty = P<DataTraceLabelRetention>.Register<byte[]>(e => e.BasePhoto);

    /// <summary>
    /// Raw image bytes for the base sample. The creating code leaves this and the other two photo
    /// properties unset.
    /// </summary>
    public byte[] BasePhoto { 
      get { return this.GetProperty(BasePhotoProperty); }
      set { this.SetProperty(BasePhotoProperty, value); }
    }

    /// <summary>
    /// 条码打印总数
    /// </summary>
    [Label("条码打印总数")]
    public static readonly Property<decimal?> PrintQtyProperty = P<DataTraceLabelRetention>.Register<decimal?>(e => e.PrintQty);

    /// <summary>
    /// The three counts are nullable decimals, so null reads as not entered, distinct from zero.
    /// The creating code sets none of them.
    /// </summary>
    public decimal? PrintQty 
    {
      get { return this.GetProperty(PrintQtyProperty); }
      set { this.SetProperty(PrintQtyProperty, value); }
    }
    /// <summary>
    /// 不合格UDI条码数量
    /// </summary>
    [Label("不合格UDI条码数量")]
    public static readonly Property<decimal?> UnqualifiedQtyProperty = P<DataTraceLabelRetention>.Register<decimal?>(e => e.UnqualifiedQty);

    public decimal? UnqualifiedQty
    {
      get { return this.GetProperty(UnqualifiedQtyProperty); }
      set { this.SetProperty(UnqualifiedQtyProperty, value); }
    }

    /// <summary>
    /// 留样数
    /// </summary>
    [Label("留样数")]
    public static readonly Property<decimal?> RetentionQtyProperty = P<DataTraceLabelRetention>.Register<decimal?>(e => e.RetentionQty);

    public decimal? RetentionQty
    {
      get { return this.GetProperty(RetentionQtyProperty); }
      set { this.SetProperty(RetentionQtyProperty, value); }
    }

    /// <summary>
    /// UDI条形码留样样品图
    /// </summary>
    [Label("UDI条形码留样样品图")]
    public static readonly Property<byte[]> UdiPhotoProperty = P<DataTraceLabelRetention>.Register<byte[]>(e => e.UdiPhoto);

    public byte[] UdiPhoto
    {
      get { return this.GetProperty(UdiPhotoProperty); }
      set { this.SetProperty(UdiPhotoProperty, value); }
    }
    /// <summary>
    /// 针头隔板留样样品
    /// </summary>
    [Label("针头隔板留样样品")]
    public static readonly Property<byte[]> NeedleTipPhotoProperty = P<DataTraceLabelRetention>.Register<byte[]>(e => e.NeedleTipPhoto);

    public byte[] NeedleTipPhoto
    {
      get { return this.GetProperty(NeedleTipPhotoProperty); }
      set { this.SetProperty(NeedleTipPhotoProperty, value); }
    }



    /// <summary>
    /// 留样人
    /// </summary>
    [Label("留样人")]
		public static readonly IRefIdProperty RetentionByIdProperty = P<DataTraceLabelRetention>.RegisterRefId<double>(e=>e.RetentionById, ReferenceType.Association);
		/// <summary>
		/// Unlike the other reference ids, this one is exposed as double?. If the stored id is
		/// null, the nullable cast yields null where the plain double casts above would throw.
		/// </summary>
		public double? RetentionById
		{
			get { return (double?)GetRefId(RetentionByIdProperty) ; }
			set { SetRefId(RetentionByIdProperty,value); }
		}
		public static readonly RefEntityProperty<Employee> RetentionByProperty = P<DataTraceLabelRetention>.RegisterRef<Employee>(e => e.RetentionBy, RetentionByIdProperty);
		/// <summary>
		/// 关联留样人
		/// </summary>
		public Employee RetentionBy
		{
			get { return GetRefEntity(RetentionByProperty); }
			set { SetRefEntity(RetentionByProperty, value); }
		}
    /// <summary>
    /// 留样日期
    /// </summary>
    [Label("留样日期")]
    public static readonly Property<DateTime?> RetentionDateProperty = P<DataTraceLabelRetention>.Register<DateTime?>(e => e.RetentionDate);

    /// <summary>
    /// Retention date and retention person are both left empty at creation, so either can be null
    /// on a freshly synced bill.
    /// </summary>
    public DateTime? RetentionDate
    {
      get { return this.GetProperty(RetentionDateProperty); }
      set { this.SetProperty(RetentionDateProperty, value); }
    }

    /// <summary>
    /// 是否审核
    /// </summary>
    [Label("是否审核")]
    public static readonly Property<bool> IsAuditProperty = P<DataTraceLabelRetention>.Register<bool>(e => e.IsAudit);

    /// <summary>
    /// Plain flag, separate from the AuditState that is set at creation. The workflow activity
    /// treats the bill's data sync as finished only once this is true.
    /// </summary>
    public bool IsAudit
    {
      get { return GetProperty(IsAuditProperty); }
      set { SetProperty(IsAuditProperty, value); }
    }

    /// <summary>
    /// 产品名称
    /// </summary>
    [Label("产品名称")]
    public static readonly Property<string> ItemNameProperty = P<DataTraceLabelRetention>.Register<string>(e => e.ItemName);

    /// <summary>
    /// ItemName through ErpWorkOrderLineNo are copies taken from the work order, with ItemModel
    /// coming from its product's specification model. They are stored in this table's own columns,
    /// so they can be read without loading the work order.
    /// </summary>
    public string ItemName
    {
      get { return this.GetProperty(ItemNameProperty); }
      set { this.SetProperty(ItemNameProperty, value); }
    }

    /// <summary>
    /// 型号
    /// </summary>
    [Label("型号")]
    public static readonly Property<string> ItemModelProperty = P<DataTraceLabelRetention>.Register<string>(e => e.ItemModel);

    public string ItemModel
    {
      get { return this.GetProperty(ItemModelProperty); }
      set { this.SetProperty(ItemModelProperty, value); }
    }
    /// <summary>
    /// 产品机型编码
    /// </summary>
    [Label("产品机型编码")]
    public static readonly Property<string> ProductModelCodeProperty = P<DataTraceLabelRetention>.Register<string>(e => e.ProductModelCode);

    public string ProductModelCode
    {
      get { return this.GetProperty(ProductModelCodeProperty); }
      set { this.SetProperty(ProductModelCodeProperty, value); }
    }
    /// <summary>
    /// 产品机型名称
    /// </summary>
    [Label("产品机型名称")]
    public static readonly Property<string> ProductModelNameProperty = P<DataTraceLabelRetention>.Register<string>(e => e.ProductModelName);

    public string ProductModelName
    {
      get { return this.GetProperty(ProductModelNameProperty); }
      set { this.SetProperty(ProductModelNameProperty, value); }
    }
    /// <summary>
    /// 生产订单号
    /// </summary>
    [Label("生产订单号")]
    public static readonly Property<string> ErpWorkOrderNoProperty = P<DataTraceLabelRetention>.Register<string>(e => e.ErpWorkOrderNo);

    public string ErpWorkOrderNo
    {
      get { return this.GetProperty(ErpWorkOrderNoProperty); }
      set { this.SetProperty(ErpWorkOrderNoProperty, value); }
    }
    /// <summary>
    /// 生产订单行号
    /// </summary>
    [Label("生产订单行号")]
    public static readonly Property<string> ErpWorkOrderLineNoProperty = P<DataTraceLabelRetention>.Register<string>(e => e.ErpWorkOrderLineNo);

    public string ErpWorkOrderLineNo
    {
      get { return this.GetProperty(ErpWorkOrderLineNoProperty); }
      set { this.SetProperty(ErpWorkOrderLineNoProperty, value); }
    }
    /// <summary>
    /// 不合格处理
    /// </summary>
    [Label("不合格处理")]
    public static readonly Property<FailTreatment?> FailTreatmentProperty = P<DataTraceLabelRetention>.Register<FailTreatment?>(e => e.FailTreatment);

    /// <summary>
    /// Nullable, so a bill with no recorded handling of rejects holds null; the creating code does
    /// not set it.
    /// </summary>
    public FailTreatment? FailTreatment
    {
      get { return this.GetProperty(FailTreatmentProperty); }
      set { this.SetProperty(FailTreatmentProperty, value); }
    }
  }
}
