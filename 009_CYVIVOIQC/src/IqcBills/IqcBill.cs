/*
 * Defines the incoming-material inspection bill as a root entity built on BillBase. It holds one
 * inspection's receiving, purchase-order, delivery-note, lot, supplier and warehouse data, along
 * with pass and fail counts. Its inspection details, SN barcodes, attachments and child bills are
 * exposed as lists. Each value is declared once as a static registered property, and that static
 * field carries metadata such as labels and lengths. Bills can nest: MasterBillId links a child
 * bill to its master, and IqcChildBillList gathers the children. Column mapping lives in
 * IqcBillConfig.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;
using CYVIVO.CSM.Suppliers;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.IQC.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(IqcBillCriteria))]
    [EntityWithConfig(typeof(NoConfig), "来料检验单号配置项", "来料检验的单号配置规则")]
    [EntityWithConfig(typeof(ValueConfig))]
    [EntityWithConfig(typeof(AutomaticPassInspectorConfig))]
    [EntityWithConfig(typeof(FailedItemWarningConfig))]
    [EntityWithConfig(typeof(RecoverToNormalInspConfig))]//送检检验计划转正式检验配置
    [EntityWithConfig(typeof(MergeBillsDayConfig))]
    [EntityWithConfig(typeof(RecurInspFailedItemInspectionBatchConfig))]
    [BillPrintable(typeof(IqcBillPrintable))]
    [Label("来料检验")]
    [DisplayMember("No")]
    [EntityDataAuth(typeof(WarehouseEmployee), "WarehouseId")]
    public class IqcBill : BillBase
    {
        /// <summary>
        /// 初始化方法
        /// </summary>
        public IqcBill()
        {
            // Sets the inherited InspectionType to IQC, so every bill built through this
            // constructor carries that type without callers assigning it.
            base.InspectionType = CYVIVO.Core.Inspections.InspectionType.IQC;
        }

        #region 属性声明部分

        /// <summary>
        /// 接收记录ID
        /// </summary>
        [Label("接收记录ID")]
        public static readonly Property<double?> ReceiveRecordIdProperty = P<IqcBill>.Register(e => e.ReceiveRecordId);

        /// <summary>
        /// 接收记录ID
        /// </summary>
        public double? ReceiveRecordId
        {
            // The value lives in the entity's property store under ReceiveRecordIdProperty, with
            // no backing field. The same get/set pair repeats for the plain properties below. Ids
            // in this class are typed double, and null means the id has not been set.
            get { return GetProperty(ReceiveRecordIdProperty); }
            set { this.SetProperty(ReceiveRecordIdProperty, value); }
        }

        /// <summary>
        /// 采购单Id
        /// </summary>
        [Label("采购单Id")]
        public static readonly Property<double?> PoIdProperty = P<IqcBill>.Register(e => e.PoId);

        /// <summary>
        /// 采购单Id
        /// </summary>
        public double? PoId
        {
            // The purchase order is kept both as this id and as the number in PoNo. Nothing in
            // this class keeps the two in step, so a caller that changes one has to set the other
            // as well.
            get { return GetProperty(PoIdProperty); }
            set { this.SetProperty(PoIdProperty, value); }
        }

        /// <summary>
        /// 采购单号
        /// </summary>
        [Label("采购单号")]
        [MaxLength(1000)]
        public static readonly Property<string> PoNoProperty = P<IqcBill>.Register(e => e.PoNo);

        /// <summary>
        /// 采购单号
        /// </summary>
        public string PoNo
        {
            // The MaxLength attribute on PoNoProperty says 1000, while IqcBillConfig sizes the
            // PoNo column to 3000. Keep both places in mind when changing the allowed length.
            get { return GetProperty(PoNoProperty); }
            set { this.SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 送货单号
        /// </summary>
        [Label("送货单号")]
        [MaxLength(1000)]
        public static readonly Property<string> AsnNoProperty = P<IqcBill>.Register(e => e.AsnNo);

        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo
        {
            // AsnNo follows the same pattern as PoNo: a 1000 MaxLength on the property and a
            // 3000-length column in IqcBillConfig.
            get { return GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 送货单ID
        /// </summary>
        [Label("送货单ID")]
        public static readonly Property<double?> AsnIdProperty = P<IqcBill>.Register(e => e.AsnId);

        /// <summary>
        /// 送货单ID
        /// </summary>
        public double? AsnId
        {
            // AsnId and AsnDetailId identify the delivery note and one of its lines. Both are
            // nullable, so a bill need not come from a delivery note.
            get { return GetProperty(AsnIdProperty); }
            set { this.SetProperty(AsnIdProperty, value); }
        }

        /// <summary>
        /// 送货单明细Id
        /// </summary>
        [Label("送货单明细Id")]
        public static readonly Property<double?> AsnDetailIdProperty = P<IqcBill>.Register(e => e.AsnDetailId);

        /// <summary>
        /// 送货单明细Id
        /// </summary>
        public double? AsnDetailId
        {
            get { return GetProperty(AsnDetailIdProperty); }
            set { this.SetProperty(AsnDetailIdProperty, value); }
        }

        /// <summary>
        /// 来料批号
        /// </summary>
        [Label("来料批次号")]
        [MaxLength(1000)]
        public static readonly Property<string> LotProperty = P<IqcBill>.Register(e => e.Lot);

        /// <summary>
        /// 来料批号
        /// </summary>
        public string Lot
        {
            // The lot text has a 1000 MaxLength on the property, and its column is widened to 3000
            // in IqcBillConfig.
            get { return GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 急料标识
        /// </summary>
        [Label("急料标识")]
        public static readonly Property<bool> IsUrgentProperty = P<IqcBill>.Register(e => e.IsUrgent);

        /// <summary>
        /// 急料标识
        /// </summary>
        public bool IsUrgent
        {
            get { return GetProperty(IsUrgentProperty); }
            set { SetProperty(IsUrgentProperty, value); }
        }

        /// <summary>
        /// 检验特性
        /// </summary>
        [Label("检验特性")]
        public static readonly Property<InspectionCharacteristics?> InspectionCharacteristicsProperty = P<IqcBill>.Register(e => e.InspectionCharacteristics);

        /// <summary>
        /// 检验特性
        /// </summary>
        public InspectionCharacteristics? InspectionCharacteristics
        {
            // The type is a nullable enum, so a bill may carry no inspection characteristic at
            // all. Readers must handle HasValue being false.
            get { return GetProperty(InspectionCharacteristicsProperty); }
            set { this.SetProperty(InspectionCharacteristicsProperty, value); }
        }

        /// <summary>
        /// 是否补录报告
        /// </summary>
        [Label("是否补录报告")]
        public static readonly Property<bool> IsAdditionalReportProperty = P<IqcBill>.Register(e => e.IsAdditionalReport);

        /// <summary>
        /// 是否补录报告
        /// </summary>
        public bool IsAdditionalReport
        {
            get { return GetProperty(IsAdditionalReportProperty); }
            set { SetProperty(IsAdditionalReportProperty, value); }
        }

        /// <summary>
        /// 一键判退原因
        /// </summary>
        [Label("一键判退原因")]
        public static readonly Property<string> RejectedReasonProperty = P<IqcBill>.Register(e => e.RejectedReason);

        /// <summary>
        /// 一键判退理由
        /// </summary>
        public string RejectedReason
        {
            // There is no MaxLength attribute on RejectedReasonProperty. IqcBillConfig sets its
            // column length to 2000.
            get { return GetProperty(RejectedReasonProperty); }
            set { this.SetProperty(RejectedReasonProperty, value); }
        }

        /// <summary>
        /// 是否确认合格
        /// </summary>
        [Label("是否确认合格")]
        public static readonly Property<bool> IsConfirmPassProperty = P<IqcBill>.Register(e => e.IsConfirmPass);

        /// <summary>
        /// 是否确认合格
        /// </summary>
        public bool IsConfirmPass
        {
            get { return GetProperty(IsConfirmPassProperty); }
            set { SetProperty(IsConfirmPassProperty, value); }
        }

        /// <summary>
        /// 合格数
        /// </summary>
        [Label("合格数")]
        public static readonly Property<decimal?> PassQtyProperty = P<IqcBill>.Register(e => e.PassQty);

        /// <summary>
        /// 合格数
        /// </summary>
        public decimal? PassQty
        {
            // PassQty and FailQty are separate nullable decimals. Nothing in this class checks
            // that they are non-negative or that they add up to any total.
            get { return GetProperty(PassQtyProperty); }
            set { this.SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<decimal?> FailQtyProperty = P<IqcBill>.Register(e => e.FailQty);

        /// <summary>
        /// 不合格数
        /// </summary>
        public decimal? FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }

        /// <summary>
        /// 入库仓
        /// </summary>
        [Required, Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<IqcBill>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId
        {
            // Read and written through the nullable reference-id helpers. The class-level
            // EntityDataAuth attribute names WarehouseId as the field it pairs with
            // WarehouseEmployee for data authorization, so changing this property affects which
            // bills a warehouse user is tied to.
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<IqcBill>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // Warehouse is registered on top of WarehouseIdProperty, so the entity and the id
            // describe one reference rather than two stored values.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 检验明细
        /// </summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<IqcBillDetail>> DetailListProperty = P<IqcBill>.RegisterList(e => e.DetailList);

        /// <summary>
        /// 检验明细
        /// </summary>
        public EntityList<IqcBillDetail> DetailList
        {
            // Requests the detail list with load options that also bring in each detail's
            // ValueList and its view properties. The 'as' cast yields null if the returned list is
            // not an EntityList<IqcBillDetail>.
            get { return GetLazyList(DetailListProperty, new EagerLoadOptions().LoadWith(IqcBillDetail.ValueListProperty).LoadWithViewProperty()) as EntityList<IqcBillDetail>; }
        }

        /// <summary>
        /// 单据明细
        /// </summary>
        public override EntityList BillDetails
        {
            // Answers BillBase's generic BillDetails with DetailList. Base-level code that handles
            // the details of any bill therefore sees these IQC detail rows.
            get { return DetailList; }
        }

        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly ListProperty<EntityList<IqcBillBarcode>> BarcodeListProperty = P<IqcBill>.RegisterList(e => e.BarcodeList);

        /// <summary>
        /// SN
        /// </summary>
        public EntityList<IqcBillBarcode> BarcodeList
        {
            // Holds the IqcBillBarcode rows whose IqcBillId points at this bill through a Parent
            // reference. Unlike DetailList, it is requested without extra load options.
            get { return GetLazyList(BarcodeListProperty); }
        }

        /// <summary>
        /// 附件清单
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<IqcAttachment>> IqcAttachmentListProperty = P<IqcBill>.RegisterList(e => e.IqcAttachmentList);

        /// <summary>
        /// 附件清单
        /// </summary>
        public EntityList<IqcAttachment> IqcAttachmentList
        {
            // Attachments are requested the same plain way as BarcodeList.
            get { return GetLazyList(IqcAttachmentListProperty); }
        }

        /// <summary>
        /// 供应商ID
        /// </summary>
        [Label("供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty = P<IqcBill>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);

        /// <summary>
        /// 供应商ID
        /// </summary>
        public double SupplierId
        {
            // SupplierId is a non-nullable double read through GetRefId rather than the nullable
            // helper, so it is never null. ContextSourceId below returns it.
            get { return GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<IqcBill>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            // Supplier resolves from SupplierIdProperty. The SupplierCode and SupplierName view
            // paths below start from this reference.
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 子单据列表
        /// </summary>
        [Label("子单据列表")]
        public static readonly ListProperty<EntityList<IqcBill>> IqcChildBillListProperty = P<IqcBill>.RegisterList(e => e.IqcChildBillList);

        /// <summary>
        /// 子单据列表
        /// </summary>	
        public EntityList<IqcBill> IqcChildBillList
        {
            // Children are other IqcBill rows whose MasterBillId points at this bill. Because the
            // same class is used, a child can hold children of its own.
            get { return GetLazyList(IqcChildBillListProperty); }
        }

        /// <summary>
        /// 主单据Id
        /// </summary>
        [Label("主单据")]
        public static readonly IRefIdProperty MasterBillIdProperty = P<IqcBill>.RegisterRefId(e => e.MasterBillId, ReferenceType.Parent);
        /// <summary>
        /// 主单据ID
        /// </summary>
        public double? MasterBillId
        {
            // A Parent reference back to another IqcBill. IqcBillConfig ignores its foreign key
            // and makes the column optional, so a top-level bill leaves it null.
            get { return GetRefNullableId(MasterBillIdProperty); }
            set { SetRefNullableId(MasterBillIdProperty, value); }
        }
        /// <summary>
        /// 主单据
        /// </summary>
        public static readonly RefEntityProperty<IqcBill> MasterBillProperty = P<IqcBill>.RegisterRef(e => e.MasterBill, MasterBillIdProperty);

        /// <summary>
        /// 主单据
        /// </summary>
        public IqcBill MasterBill
        {
            // Resolved from MasterBillIdProperty. A null MasterBillId means there is no master
            // bill to return.
            get { return GetRefEntity(MasterBillProperty); }
            set { SetRefEntity(MasterBillProperty, value); }
        }
        #endregion

        #region 属性重写 

        /// <summary>
        /// Reports the supplier id as the bill's context source. Whatever base logic reads
        /// ContextSourceId is therefore keyed to the supplier rather than to the bill's own id.
        /// </summary>
        public override double ContextSourceId
        {
            get { return SupplierId; }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<IqcBill>.RegisterView(e => e.SupplierCode, p => p.Supplier.Code);

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            // Declared with RegisterView over the path Supplier.Code, so it has only a getter. Its
            // value follows the referenced supplier rather than being set on the bill.
            get { return GetProperty(SupplierCodeProperty); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<IqcBill>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            // Another getter-only view, this one over Supplier.Name.
            get { return GetProperty(SupplierNameProperty); }
        }
        /// <summary>
        /// 检验方式名称
        /// </summary>
        [Label("检验方式")]
        public static readonly Property<string> InspectionModeNameProperty = P<IqcBill>.RegisterView(e => e.InspectionModeName, p => p.InspectionMode.Name);

        /// <summary>
        /// 检验方式名称
        /// </summary>
        public string InspectionModeName
        {
            // InspectionMode is not declared in this class, so this view path reaches a member
            // inherited from BillBase. Like the other views, it has no setter.
            get { return GetProperty(InspectionModeNameProperty); }
        }
        #endregion 属性重写 
    }
}
