/*
 * Defines a persisted root entity for an inspection record in which every field is a registered
 * managed property, so values live in the DataEntity base's property store and are reached only
 * through GetProperty and SetProperty, not backing fields. Stored properties cover the order
 * number, audit and urgency flags, three quantities, result, handling, state, type and related
 * number. Each reference is registered twice: first an id property, then an entity property bound
 * to that id. View properties registered with RegisterView read a value along a reference path
 * such as Item.Code or AuditBy.Name and expose only a getter.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Packages;
using CYVIVO.ManagedProperty;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.Inspections
{
    /// <summary>
    /// DisplayMember points at No, so the order number is the member named to stand for an
    /// instance.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("IQC检验基类")]
    [DisplayMember(nameof(No))]
    public class BaseIqcInspection : DataEntity
	{
        #region 属性

        /// <summary>
        /// 报检单号
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("报检单号")]
        [MaxLength(80)]
        public static readonly Property<string> NoProperty = P<BaseIqcInspection>.Register(e => e.No);
        /// <summary>
        /// The Required, NotDuplicate and MaxLength(80) attributes sit on NoProperty, the static
        /// registration, not on this accessor, so rules for the number are changed there.
        /// </summary>
        public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 是否审核
        /// </summary>
        [Label("是否审核")]
        public static readonly Property<bool> IsAuditProperty = P<BaseIqcInspection>.Register(e => e.IsAudit);
        /// <summary>
        /// Nothing in this class ties IsAudit to AuditDate or AuditById; setting one leaves the
        /// others as they were, so callers keep them consistent.
        /// </summary>
        public bool IsAudit
		{
            get { return GetProperty(IsAuditProperty); }
            set { SetProperty(IsAuditProperty, value); }
        }

        /// <summary>
        /// 是否紧急
        /// </summary>
        [Label("是否紧急")]
        public static readonly Property<bool> IsUrgentProperty = P<BaseIqcInspection>.Register(e => e.IsUrgent);
        public bool IsUrgent
        {
            get { return GetProperty(IsUrgentProperty); }
            set { SetProperty(IsUrgentProperty, value); }
        }

        /// <summary>
        /// 报检数量
        /// </summary>
        [Label("报检数量")]
        public static readonly Property<decimal?> InspectionQtyProperty = P<BaseIqcInspection>.Register(e => e.InspectionQty);
        /// <summary>
        /// Null here means no quantity recorded, which is distinct from zero; the three quantities
        /// are not checked against each other, so 100 inspected with 90 qualified and 5 unqualified
        /// is stored as given.
        /// </summary>
        public decimal? InspectionQty
		{
			get { return GetProperty(InspectionQtyProperty); }
			set { SetProperty(InspectionQtyProperty, value); }
        }

        /// <summary>
        /// 合格数量
        /// </summary>
        [Label("合格数量")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<BaseIqcInspection>.Register(e => e.QualifiedQty);
        public decimal? QualifiedQty
		{
			get { return GetProperty(QualifiedQtyProperty); }
			set { SetProperty(QualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<BaseIqcInspection>.Register(e => e.UnQualifiedQty);
        /// <summary>
        /// Same nullable decimal as QualifiedQty; this class never derives it from InspectionQty
        /// minus QualifiedQty.
        /// </summary>
        public decimal? UnQualifiedQty
		{
			get { return GetProperty(UnQualifiedQtyProperty); }
			set { SetProperty(UnQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<BaseIqcInspection>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable so an undetermined result can be stored as null instead of falling back to the
        /// enum's default member.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 质检处理
        /// </summary>
        [Label("质检处理")]
        public static readonly Property<ProcessMode?> QuaInspectionProcessProperty = P<BaseIqcInspection>.Register(e => e.QuaInspectionProcess);
        /// <summary>
        /// Nullable like the result, so a record can carry no handling decision; no rule here links
        /// it to InspectionResult.
        /// </summary>
        public ProcessMode? QuaInspectionProcess
		{
			get { return GetProperty(QuaInspectionProcessProperty); }
			set { SetProperty(QuaInspectionProcessProperty, value); }
		}

        /// <summary>
        /// 审核时间
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<BaseIqcInspection>.Register(e => e.AuditDate);
        public DateTime? AuditDate
		{
			get { return GetProperty(AuditDateProperty); }
			set { SetProperty(AuditDateProperty, value); }
        }

        /// <summary>
        /// 审核人Id
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditByIdProperty = P<BaseIqcInspection>.RegisterRefId<double>(e => e.AuditById);
        /// <summary>
        /// Nullable id read through GetRefNullableId, so a record can exist with no auditor;
        /// compare ItemId, which is read through GetRefId and always holds a number.
        /// </summary>
        public double? AuditById
        {
            get { return GetRefNullableId(AuditByIdProperty); }
            set { SetRefNullableId(AuditByIdProperty, value); }
        }
        /// <summary>
        /// Registered against AuditByIdProperty, so AuditBy and AuditById describe one reference,
        /// and AuditName reads its name through this link.
        /// </summary>
        public static readonly RefEntityProperty<Resources.Employees.Employee> AuditByProperty = P<BaseIqcInspection>.RegisterRef(e => e.AuditBy, AuditByIdProperty);
        public Resources.Employees.Employee AuditBy
        {
            get { return GetRefEntity(AuditByProperty); }
            set { SetRefEntity(AuditByProperty, value); }
        }

        /// <summary>
        /// 质检状态
        /// </summary>
        [Label("质检状态")]
        public static readonly Property<QuaInspectionState> QuaInspectionStateProperty = P<BaseIqcInspection>.Register(e => e.QuaInspectionState);
        /// <summary>
        /// Non-nullable here, so every record has a state value; the query class declares the same
        /// property as nullable so a filter can leave it unset.
        /// </summary>
        public QuaInspectionState QuaInspectionState
        {
            get { return GetProperty(QuaInspectionStateProperty); }
            set { SetProperty(QuaInspectionStateProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BaseIqcInspection>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Plain double rather than double?, unlike SupplierId and AuditById, so an item id is
        /// always present; ItemCode, ItemName, SpecificationModel, UnitName and EnableExtPro all
        /// read through the Item reference bound to it.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<BaseIqcInspection>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
		[MaxLength(80)]
        public static readonly Property<string> ItemCodeProperty = P<BaseIqcInspection>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Read-only view of Item.Code with no setter; to change it, point ItemId at another item
        /// or change the item itself.
        /// </summary>
        public string ItemCode
        {
			get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
		[MaxLength(480)]
        public static readonly Property<string> ItemNameProperty = P<BaseIqcInspection>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Pulled from Item.Name; its MaxLength of 480 is wider than the 80 allowed for ItemCode.
        /// </summary>
        public string ItemName
        {
			get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<BaseIqcInspection>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<BaseIqcInspection>.RegisterView(e => e.UnitName, e => e.Item.Unit.Name);
        /// <summary>
        /// Follows two references, Item then Unit, to reach the unit's name.
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<BaseIqcInspection>.RegisterRefId<double>(e => e.SupplierId);
        /// <summary>
        /// Nullable, so a record may have no supplier, in which case SupplierName has no Supplier
        /// to read from.
        /// </summary>
        public double? SupplierId
		{
			get { return GetRefNullableId(SupplierIdProperty); }
			set { SetRefNullableId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<BaseIqcInspection>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// Bound to SupplierIdProperty, so the entity and the id stand for one reference.
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
		[MaxLength(80)]
        public static readonly Property<string> SupplierNameProperty = P<BaseIqcInspection>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }

        /// <summary>
        /// View flag read from Item.EnableExtendProperty through the Item reference; it has no
        /// Label attribute and no setter.
        /// </summary>
        public static readonly Property<bool> EnableExtProPropertyProperty = P<BaseIqcInspection>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        public bool EnableExtPro
        {
            get { return GetProperty(EnableExtProPropertyProperty); }
        }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<BaseIqcInspection>.Register(e => e.InspectionType);
        /// <summary>
        /// Nullable, so a record can carry no inspection type; the query class filters on the same
        /// nullable enum.
        /// </summary>
        public InspectionType? InspectionType
		{
			get { return GetProperty(InspectionTypeProperty); }
			set { SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> RelationNoProperty = P<BaseIqcInspection>.Register(e => e.RelationNo);
        /// <summary>
        /// Free text with no MaxLength or NotDuplicate attribute, unlike No, so no attribute here
        /// limits its length or repetition.
        /// </summary>
        public string RelationNo
        {
            get { return GetProperty(RelationNoProperty); }
            set { SetProperty(RelationNoProperty, value); }
        }

        /// <summary>
        /// 检验人名称
        /// </summary>
        [Label("检验人")]
        public static readonly Property<string> AuditNameProperty = P<BaseIqcInspection>.RegisterView(e => e.AuditName, e => e.AuditBy.Name);
        /// <summary>
        /// Read-only name taken through AuditBy, so it follows whichever employee AuditById points
        /// to and has no value source of its own.
        /// </summary>
        public string AuditName
        {
            get { return GetProperty(AuditNameProperty); }
        }

        /// <summary>
        /// 是否传QMS
        /// </summary>
        [Label("是否传QMS")]
        public static readonly Property<bool?> IsToQmsProperty = P<BaseIqcInspection>.Register(e => e.IsToQms);
        /// <summary>
        /// Nullable flag with three states: null when not set, plus true and false.
        /// </summary>
        public bool? IsToQms
        {
            get { return GetProperty(IsToQmsProperty); }
            set { SetProperty(IsToQmsProperty, value); }
        }

        #endregion

    }
}
