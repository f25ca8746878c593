/*
 * Defines a serializable root entity that holds one flattened row of purchase receipt notice
 * detail data. Each row carries header values (ASN number, order type, supplier, ERP number,
 * creator) next to line values (line number, purchase order line, item, quantities, storage
 * location), plus quality inspection state and an attached report file. The class declares no
 * backing fields. Every CLR property is a thin accessor over a static managed property registered
 * with P<PurAsnDetailDataViewModel>, and reference pairs couple a RegisterRefId id property with a
 * RegisterRef entity property bound to it. Static initializers run in textual order, so each id
 * property must stay declared above the RegisterRef call that receives it, or that call would see
 * null.
 */
using System;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Inspections;
using CYVIVO.EventMessages;
using CYVIVO.Common;


namespace CYVIVO.WMS.Receipt.PurReceipt.ViewModels
{
    /// <summary>
    /// The Label strings on the class and on each registered property are the display captions.
    /// Entity&lt;double&gt; makes the key type double, which matches the double-typed DtlId, AsnId,
    /// ItemId and reference ids below. ConditionQueryType ties this view model to
    /// PurAsnDetailDataViewModelCriteria as its query type.
    /// </summary>
    [Serializable]
    [ConditionQueryType(typeof(PurAsnDetailDataViewModelCriteria))]
    [Label("收料通知单数据表")]
    [RootEntity]
    public class PurAsnDetailDataViewModel : Entity<double>
    {
        /// <summary>
        /// Id
        /// </summary>
        public double DtlId
        {
            // DtlId is a plain double value, not a reference id. It has no RegisterRefId or
            // RegisterRef pair, so it carries no navigation to a detail entity, only the number.
            get { return GetProperty(DtlIdProperty); }
            set { SetProperty(DtlIdProperty, value); }
        }
        /// <summary>
        /// AsnId
        /// </summary>
        public double AsnId
        {
            // AsnId is also a plain registered double, linking the row to its header by value
            // only. Unlike TransactionId, no entity property is bound to it.
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }
        /// <summary>
        /// Id
        /// </summary>
        [Label("Id")]
        public static readonly Property<double> DtlIdProperty = P<PurAsnDetailDataViewModel>.Register(e => e.DtlId);
        /// <summary>
        /// AsnId
        /// </summary>
        [Label("AsnId")]
        public static readonly Property<double> AsnIdProperty = P<PurAsnDetailDataViewModel>.Register(e => e.AsnId);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string No
        {
            // No is the ASN number, a header-level value repeated on every detail row. This class
            // stores it as given and does not read it from a header object.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType
        {
            // OrderType is non-nullable, so a row always holds some enum value here.
            // QuaInspectionProcess and InspectionResult, by contrast, are declared nullable and
            // can be null.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        public double? TransactionId
        {
            // GetRefNullableId returns the stored id, which is cast to double?, so a row can have
            // no transaction subtype. Transaction below is registered with RegisterRef against
            // this same TransactionIdProperty, so both accessors work from one stored id.
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 单据小类
        /// </summary>
        public Transaction Transaction
        {
            // TransactionProperty is built from TransactionIdProperty, which is declared just
            // above it in the static block. Moving the RegisterRef line above the RegisterRefId
            // line would pass a still-null field at static initialization.
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }
        /// <summary>
        /// 收货仓库名称
        /// </summary>
        public string WarehouseName
        {
            // WarehouseName is kept as free text; there is no warehouse id or warehouse entity
            // property on this row.
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            // SupplierCode and SupplierName are two independent strings. Nothing in this class
            // keeps the name consistent with the code when one of them changes.
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        /// <summary>
        /// ERP单号
        /// </summary>
        public string ErpNo
        {
            // ErpNo is another header value copied onto each row as plain text.
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public double CreateById
        {
            // Unlike the nullable reference ids, CreateById goes through GetRefId and is cast to a
            // plain double. Callers therefore cannot express an absent creator through this
            // property.
            get { return (double)GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 创建人
        /// </summary>
        public Employee CreateBy
        {
            // CreateBy is bound to CreateByIdProperty through RegisterRef, the same pattern used
            // for Transaction, ItemManager and FEvtatroBasejy.
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // CreateDate is a non-nullable DateTime, while CollectDate below is DateTime? and can
            // be null.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // LineNo is a string, not a number. If rows are ever ordered by it as text, "10" comes
            // before "2", because the first characters '1' and '2' are compared.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo
        {
            // PoNo and PurchaseOrderDetailLineNo identify the purchase order line by text only; no
            // purchase order entity is referenced.
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 采购订单行号
        /// </summary>
        public string PurchaseOrderDetailLineNo
        {
            get { return GetProperty(PurchaseOrderDetailLineNoProperty); }
            set { SetProperty(PurchaseOrderDetailLineNoProperty, value); }
        }
        /// <summary>
        /// 行状态
        /// </summary>
        public AsnState AsnState
        {
            // AsnState is the per-row line state and is non-nullable. No accessor in this class
            // changes it as a side effect of setting quantities or inspection fields.
            get { return GetProperty(AsnStateProperty); }
            set { SetProperty(AsnStateProperty, value); }
        }

        /// <summary>
        /// ItemId
        /// </summary>
        public double ItemId
        {
            // ItemId is registered in the middle of the class, next to its accessor, rather than
            // with the other registrations. It is a plain double, and nothing here keeps it in
            // step with ItemCode, ItemName or SpecificationModel, which are stored separately.
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
        /// <summary>
        /// ItemId
        /// </summary>
        [Label("ItemId")]
        public static readonly Property<double> ItemIdProperty = P<PurAsnDetailDataViewModel>.Register(e => e.ItemId);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode is text stored alongside ItemId. Changing one through its setter leaves the
            // other as it was.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料负责人
        /// </summary>
        public double? ItemManagerId
        {
            // ItemManagerId uses GetRefNullableId with a double? cast, so a row can have no item
            // manager. ItemManager below reads through the same id property.
            get { return (double?)GetRefNullableId(ItemManagerIdProperty); }
            set { SetRefNullableId(ItemManagerIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 物料负责人
        /// </summary>
        public Employee ItemManager
        {
            // ItemManager is registered with RegisterRef against ItemManagerIdProperty, which is
            // declared directly above it so it is already initialized.
            get { return GetRefEntity(ItemManagerProperty); }
            set { SetRefEntity(ItemManagerProperty, value); }
        }
        /// <summary>
        /// 检验负责人
        /// </summary>
        public double? FEvtatroBasejyId
        {
            // Nullable id of the inspection owner; FEvtatroBasejy below is registered against this
            // same id property, so writing either one updates both.
            get { return (double?)GetRefNullableId(FEvtatroBasejyIdProperty); }
            set { SetRefNullableId(FEvtatroBasejyIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 检验负责人
        /// </summary>
        public Employee FEvtatroBasejy
        {
            // Bound to FEvtatroBasejyIdProperty.
            get { return GetRefEntity(FEvtatroBasejyProperty); }
            set { SetRefEntity(FEvtatroBasejyProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // ItemName and SpecificationModel are display text carried on the row. They are not
            // looked up from ItemId by this class.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }


        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool IsGift
        {
            // IsGift is a non-nullable bool, so every row is either flagged as a gift or not.
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }

        /// <summary>
        /// 实到数量(主)
        /// </summary>
        public decimal? ActualQty
        {
            // ActualQty is decimal?, so null (not yet received) is distinct from 0. Its
            // registration carries MinValue(0); the accessor itself passes the value to
            // SetProperty unchanged and does no range check of its own.
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }

        /// <summary>
        /// 收货日期
        /// </summary>
        public DateTime? CollectDate
        {
            // CollectDate is nullable, so a row can exist before it has a receipt date.
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// 合格数量(主)
        /// </summary>
        public decimal? QualifiedQty
        {
            // The class neither computes nor checks any relation between ActualQty, QualifiedQty
            // and UnQualifiedQty. Each setter stores its value as given, so a row with ActualQty
            // 100, QualifiedQty 90 and UnQualifiedQty 20 is accepted here.
            get { return GetProperty(QualifiedQtyProperty); }
            set { SetProperty(QualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数(主)
        /// </summary>
        public decimal? UnQualifiedQty
        {
            // UnQualifiedQty is nullable like QualifiedQty, so either can be unset while the other
            // has a value.
            get { return GetProperty(UnQualifiedQtyProperty); }
            set { SetProperty(UnQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 已上架数(主)
        /// </summary>
        public decimal GroundingQty
        {
            // GroundingQty is a non-nullable decimal, unlike the inspection quantities above.
            get { return GetProperty(GroundingQtyProperty); }
            set { SetProperty(GroundingQtyProperty, value); }
        }

        /// <summary>
        /// 未上架数(主)
        /// </summary>
        public decimal UnGroundingQty
        {
            // UnGroundingQty is stored rather than derived. Setting GroundingQty to 30 does not
            // change this value, so callers that update one must update the other themselves.
            get { return GetProperty(UnGroundingQtyProperty); }
            set { SetProperty(UnGroundingQtyProperty, value); }
        }

        /// <summary>
        /// 收货库位编码
        /// </summary>
        public string ReceiveStorageLocationCode
        {
            // The receiving storage location is kept as a code and name pair of strings, with no
            // location id or entity reference.
            get { return GetProperty(ReceiveStorageLocationCodeProperty); }
            set { SetProperty(ReceiveStorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// 收货库位名称
        /// </summary>
        public string ReceiveStorageLocationName
        {
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
            set { SetProperty(ReceiveStorageLocationNameProperty, value); }
        }
        /// <summary>
        /// 质检状态
        /// </summary>
        public QuaInspectionState QuaInspectionState
        {
            // QuaInspectionState is non-nullable. QuaInspectionProcess, the handling mode chosen
            // after inspection, is a nullable ProcessMode and can stay null while the state is
            // set.
            get { return GetProperty(QuaInspectionStateProperty); }
            set { SetProperty(QuaInspectionStateProperty, value); }
        }
        /// <summary>
        /// 质检处理
        /// </summary>
        public ProcessMode? QuaInspectionProcess
        {
            // The ProcessMode? type lets this accessor return null. Code reading it has to handle
            // that case before switching on the enum.
            get { return GetProperty(QuaInspectionProcessProperty); }
            set { SetProperty(QuaInspectionProcessProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // InspectionResult is nullable, so a row can carry an inspection state with no result
            // recorded yet.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        ///   生产批次的属性
        /// </summary>
        public string LotAtt04
        {
            // The accessor passes the lot attribute to SetProperty unchanged. The 80-character
            // limit appears only as MaxLength(80) on LotAtt04Property, not as a check in this
            // code.
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }
        /// <summary>
        /// 是否上传报告
        /// </summary>
        public bool IsUploadReport
        {
            // IsUploadReport is an independent flag. Setting AsnDocumentId, FileName or FilePath
            // does not change it, and clearing those does not reset it.
            get { return GetProperty(IsUploadReportProperty); }
            set { SetProperty(IsUploadReportProperty, value); }
        }
        /// <summary>
        /// 文档Id
        /// </summary>
        public double? AsnDocumentId
        {
            // AsnDocumentId is registered with plain Register as a double?, not RegisterRefId.
            // Unlike TransactionId, it has no bound entity property and is only a number.
            get { return GetProperty(AsnDocumentIdProperty); }
            set { SetProperty(AsnDocumentIdProperty, value); }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            // FileName and FilePath are two separate strings; nothing here derives the name from
            // the path or checks that they match.
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath
        {
            // FilePath is stored exactly as set, and this class does not touch the file system
            // with it.
            get { return GetProperty(FilePathProperty); }
            set { SetProperty(FilePathProperty, value); }
        }
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> NoProperty = P<PurAsnDetailDataViewModel>.Register(e => e.No);

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<PurAsnDetailDataViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<PurAsnDetailDataViewModel>.RegisterRefId(e => e.TransactionId);
        /// <summary>
        /// 获取或设置 单据小类
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<PurAsnDetailDataViewModel>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("收货仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<PurAsnDetailDataViewModel>.Register(e => e.WarehouseName);

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<PurAsnDetailDataViewModel>.Register(e => e.SupplierCode);

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<PurAsnDetailDataViewModel>.Register(e => e.SupplierName);

        /// <summary>
        /// ERP单号
        /// </summary>
        [Label("ERP单号")]
        public static readonly Property<string> ErpNoProperty = P<PurAsnDetailDataViewModel>.Register(e => e.ErpNo);
        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<PurAsnDetailDataViewModel>.RegisterRefId(e => e.CreateById);
        /// <summary>
        /// 获取或设置 创建人
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<PurAsnDetailDataViewModel>.RegisterRef(e => e.CreateBy, CreateByIdProperty);

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<PurAsnDetailDataViewModel>.Register(e => e.CreateDate);

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PurAsnDetailDataViewModel>.Register(e => e.LineNo);

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<PurAsnDetailDataViewModel>.Register(e => e.PoNo);

        /// <summary>
        /// 采购订单行号
        /// </summary>
        [Label("采购订单行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<PurAsnDetailDataViewModel>.Register(e => e.PurchaseOrderDetailLineNo);
        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<PurAsnDetailDataViewModel>.Register(e => e.AsnState);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurAsnDetailDataViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<PurAsnDetailDataViewModel>.RegisterRefId(e => e.ItemManagerId);
        /// <summary>
        /// 获取或设置 物料负责人
        /// </summary>
        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<PurAsnDetailDataViewModel>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);
        /// <summary>
        /// 检验负责人
        /// </summary>
        [Label("检验负责人")]
        public static readonly IRefIdProperty FEvtatroBasejyIdProperty = P<PurAsnDetailDataViewModel>.RegisterRefId(e => e.FEvtatroBasejyId);
        /// <summary>
        /// 获取或设置 检验负责人
        /// </summary>
        public static readonly RefEntityProperty<Employee> FEvtatroBasejyProperty = P<PurAsnDetailDataViewModel>.RegisterRef(e => e.FEvtatroBasejy, FEvtatroBasejyIdProperty);

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurAsnDetailDataViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<PurAsnDetailDataViewModel>.Register(e => e.SpecificationModel);

        /// <summary>
        /// 是否赠品
        /// </summary>
        [Label("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<PurAsnDetailDataViewModel>.Register(e => e.IsGift);

        /// <summary>
        /// 实到数量(主)
        /// </summary>
        [Label("实到数量(主)")]
        [MinValue(0)]
        public static readonly Property<decimal?> ActualQtyProperty = P<PurAsnDetailDataViewModel>.Register(e => e.ActualQty);

        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectDateProperty = P<PurAsnDetailDataViewModel>.Register(e => e.CollectDate);

        /// <summary>
        /// 合格数量(主)
        /// </summary>
        [Label("合格数量(主)")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<PurAsnDetailDataViewModel>.Register(e => e.QualifiedQty);

        /// <summary>
        /// 不合格数(主)
        /// </summary>
        [Label("不合格数(主)")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<PurAsnDetailDataViewModel>.Register(e => e.UnQualifiedQty);

        /// <summary>
        /// 已上架数(主)
        /// </summary>
        [Label("已上架数(主)")]
        public static readonly Property<decimal> GroundingQtyProperty = P<PurAsnDetailDataViewModel>.Register(e => e.GroundingQty);

        /// <summary>
        /// 未上架数(主)
        /// </summary>
        [Label("未上架数(主)")]
        public static readonly Property<decimal> UnGroundingQtyProperty = P<PurAsnDetailDataViewModel>.Register(e => e.UnGroundingQty);

        /// <summary>
        /// 收货库位编码
        /// </summary>
        [Label("收货库位编码")]
        public static readonly Property<string> ReceiveStorageLocationCodeProperty = P<PurAsnDetailDataViewModel>.Register(e => e.ReceiveStorageLocationCode);

        /// <summary>
        /// 收货库位名称
        /// </summary>
        [Label("收货库位名称")]
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<PurAsnDetailDataViewModel>.Register(e => e.ReceiveStorageLocationName);
        /// <summary>
        /// 质检状态
        /// </summary>
        [Label("质检状态")]
        public static readonly Property<QuaInspectionState> QuaInspectionStateProperty = P<PurAsnDetailDataViewModel>.Register(e => e.QuaInspectionState);
        /// <summary>
        /// 质检处理流程
        /// </summary>
        [Label("质检处理")]
        public static readonly Property<ProcessMode?> QuaInspectionProcessProperty = P<PurAsnDetailDataViewModel>.Register(e => e.QuaInspectionProcess);

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PurAsnDetailDataViewModel>.Register(e => e.InspectionResult);

        /// <summary>
        /// LotAtt04
        /// </summary>
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<PurAsnDetailDataViewModel>.Register(e => e.LotAtt04);
        /// <summary>
        /// 是否上传报告
        /// </summary>
        [Label("是否上传报告")]
        public static readonly Property<bool> IsUploadReportProperty = P<PurAsnDetailDataViewModel>.Register(e => e.IsUploadReport);
        /// <summary>
        /// 文档Id
        /// </summary>
        [Label("文档Id")]
        public static readonly Property<double?> AsnDocumentIdProperty = P<PurAsnDetailDataViewModel>.Register(e => e.AsnDocumentId);
        /// <summary>
        /// 文件名称
        /// </summary>
        [Label("文件名称")]
        public static readonly Property<string> FileNameProperty = P<PurAsnDetailDataViewModel>.Register(e => e.FileName);
        /// <summary>
        /// 文件路径
        /// </summary>
        [Label("文件路径")]
        public static readonly Property<string> FilePathProperty = P<PurAsnDetailDataViewModel>.Register(e => e.FilePath);
    }
}
