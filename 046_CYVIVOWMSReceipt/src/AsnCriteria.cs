/*
 * A query-criteria entity for ASN records: it holds filter values and hands itself to a service
 * that returns the matching list. Each filter is a static registered property, and its instance
 * accessor reads and writes the base Criteria store through that key rather than through a backing
 * field. Reference filters come in pairs: a nullable double id property, and an entity property
 * registered against that id, so both views share one reference. The constructor pre-fills two
 * date ranges. Fetch resolves AsnService and passes this whole object to GetAsns, so any value set
 * before the call reaches the service.
 */
#region
using System;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System.Collections;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Common;
#endregion

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Query entity for ASN management; Serializable is required for the instance to be serialized
    /// by .NET serializers that check the attribute, and all filter state lives in the property
    /// store reached through the static Property fields below.
    /// </summary>
    [Serializable]
    [QueryEntity]
	[Label("ASN管理查询实体")]
    public class AsnCriteria : Criteria
    {
        /// <summary>
        /// Only ReleaseDate and CollectDate get instances here; CreateDate and every other filter
        /// are left to whatever default their registration gives.
        /// </summary>
        public AsnCriteria()
        {
            // Assigning a DateRange up front means ReleaseDate starts non-null, comparing on the
            // date part with the GreaterThanRight range type, before any caller supplies bounds.
            this.ReleaseDate=new DateRange()
            {
                DateTimePart=DateTimePart.Date,
                DateRangeType=DateRangeType.GreaterThanRight,
            };
            // Same setup as ReleaseDate, applied independently to CollectDate so the two ranges
            // never share one object.
            this.CollectDate=new DateRange()
            {
                DateTimePart=DateTimePart.Date,
                DateRangeType=DateRangeType.GreaterThanRight,
            };
        }

        #region
        /// <summary>
        /// Text filter for the ASN number; the Label gives its display text, and the lambda e =&gt;
        /// e.No ties this key to the No accessor below.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> NoProperty =
            P<AsnCriteria>.Register(e => e.No);
        /// <summary>
        /// Value passes straight to and from the property store; no trimming or validation happens
        /// on this side.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Related order number, kept apart from PoNo and ErpNo, which are registered as separate
        /// filters.
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty =
            P<AsnCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
        #endregion

        #region
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty =
            P<AsnCriteria>.Register(e => e.PoNo);
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }
        #endregion

        #region
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty =
            P<AsnCriteria>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }
        #endregion

        #region
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty =
            P<AsnCriteria>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Plain string filter, holding the same kind of free text as the other string filters.
        /// </summary>
        [Label("源委外产品")]
        public static readonly Property<string> OutWorkFeedItemNoProperty =
            P<AsnCriteria>.Register(e => e.OutWorkFeedItemNo);
        public string OutWorkFeedItemNo
        {
            get { return GetProperty(OutWorkFeedItemNoProperty); }
            set { SetProperty(OutWorkFeedItemNoProperty, value); }
        }
        #endregion

        #region
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty =
            P<AsnCriteria>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Lot code filter, stored as free text like the other string criteria.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty =
            P<AsnCriteria>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        #endregion

        #region ItemCode
        /// <summary>
        /// Item code text filter; ItemName and ItemSpecificationModel further down are separate
        /// properties, so each can be set independently.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<AsnCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion

        #region AsnState
        /// <summary>
        /// <para>类型 AsnState AsnState? 引用类</para>
        /// </summary>

        [Label("ASN状态")]
        public static readonly Property<AsnState?> AsnStateProperty =
            P<AsnCriteria>.Register(e => e.AsnState);
        /// <summary>
        /// Nullable so the criteria can hold "no state chosen" as something distinct from every
        /// AsnState member.
        /// </summary>
        public CYVIVO.WMS.Receipt.AsnState? AsnState
        {
            get { return GetProperty(AsnStateProperty); }
            set { SetProperty(AsnStateProperty, value); }
        }
        #endregion

        #region PrepareState
        /// <summary>
        /// <para>类型 GoodsPrepareState GoodsPrepareState? 引用类</para>
        /// </summary>

        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> PrepareStateProperty =
            P<AsnCriteria>.Register(e => e.PrepareState);
        /// <summary>
        /// Nullable stock-preparation state, registered the same way as AsnState.
        /// </summary>
        public CYVIVO.WMS.Receipt.GoodsPrepareState? PrepareState
        {
            get { return GetProperty(PrepareStateProperty); }
            set { SetProperty(PrepareStateProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Registration metadata also marks the property as date-only, separately from the
        /// DateTimePart set on the instance in the constructor.
        /// </summary>
        public static readonly Property<DateRange> ReleaseDateProperty =
           P<AsnCriteria>.Register(e => e.ReleaseDate, new PropertyMetadata<DateRange>
           {
               DateTimePart=DateTimePart.Date,
           });

        /// <summary>
        /// Setting this replaces the whole DateRange created in the constructor, so a new instance
        /// must carry its own DateTimePart and range type.
        /// </summary>
        public DateRange ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Same date-only registration as ReleaseDate, but as a separate key, so the two ranges are
        /// stored independently.
        /// </summary>
        public static readonly Property<DateRange> CollectDateProperty =
           P<AsnCriteria>.Register(e => e.CollectDate, new PropertyMetadata<DateRange>
           {
               DateTimePart=DateTimePart.Date,
           });

        public DateRange CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// <para>类型 OrderType OrderType? 引用类</para>
        /// </summary>

        [Label("订单类型")]
        public static readonly Property<OrderType?> OrderTypeProperty =
            P<AsnCriteria>.Register(e => e.OrderType);
        /// <summary>
        /// Nullable order-type filter; null leaves the type unset.
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        #endregion

		#region
        /// <summary>
        /// Receiving-warehouse id, registered as a strong reference with a double key;
        /// WarehouseProperty below is registered against this id property.
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty =
            P<AsnCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Strong);
		/// <summary>
		/// Nullable accessors let the id be cleared; a set id and the Warehouse entity refer to the
		/// same reference.
		/// </summary>
		public double? WarehouseId
		{
			get { return GetRefNullableId(WarehouseIdProperty); }
			set { SetRefNullableId(WarehouseIdProperty, value); }
		}

		/// <summary>
		/// Entity view of the warehouse reference; assigning Warehouse goes through SetRefEntity on
		/// the pair tied to WarehouseIdProperty.
		/// </summary>
		public static readonly RefEntityProperty<Warehouse> WarehouseProperty =
			P<AsnCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
		public Warehouse Warehouse
		{
			get { return GetRefEntity(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}
	 	#endregion
		#region
        /// <summary>
        /// ERP sub-warehouse id (destination), paired with ToErpWarehouseProperty in the same
        /// id-plus-entity pattern.
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty =
            P<AsnCriteria>.RegisterRefId<double>(e => e.ToErpWarehouseId, ReferenceType.Strong);
		public double? ToErpWarehouseId
		{
			get { return GetRefNullableId(ToErpWarehouseIdProperty); }
			set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
		}

		public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty =
			P<AsnCriteria>.RegisterRef(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);
		/// <summary>
		/// Typed as ErpWarehouse, not Warehouse, so it refers to a different entity type than the
		/// receiving-warehouse pair.
		/// </summary>
		public ErpWarehouse ToErpWarehouse
		{
			get { return GetRefEntity(ToErpWarehouseProperty); }
			set { SetRefEntity(ToErpWarehouseProperty, value); }
		}
	 	#endregion
        /// <summary>
        /// ERP sub-warehouse id for the transfer source; it follows the same pair pattern but sits
        /// outside any region block.
        /// </summary>
        [Label("调出ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty =
            P<AsnCriteria>.RegisterRefId<double>(e => e.SourceErpWarehouseId, ReferenceType.Strong);
		public double? SourceErpWarehouseId
		{
			get { return GetRefNullableId(SourceErpWarehouseIdProperty); }
			set { SetRefNullableId(SourceErpWarehouseIdProperty, value); }
		}

		public static readonly RefEntityProperty<ErpWarehouse> SourceErpWarehouseProperty =
			P<AsnCriteria>.RegisterRef(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);
		/// <summary>
		/// Entity side of the source sub-warehouse, sharing the ErpWarehouse type with
		/// ToErpWarehouse but using its own id key.
		/// </summary>
		public ErpWarehouse SourceErpWarehouse
		{
			get { return GetRefEntity(SourceErpWarehouseProperty); }
			set { SetRefEntity(SourceErpWarehouseProperty, value); }
		}

		#region
		/// <summary>
		/// Creation-time range, registered as date-only like the other ranges but not initialized
		/// in the constructor.
		/// </summary>
		[Label("创建时间")]
		public static readonly Property<DateRange> CreateDateProperty =
		   P<AsnCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange>
		   {
			   DateTimePart=DateTimePart.Date,
		   });

		public DateRange CreateDate
		{
			get { return GetProperty(CreateDateProperty); }
			set { SetProperty(CreateDateProperty, value); }
		}
		#endregion

		#region
        /// <summary>
        /// Creator id, a strong reference to an Employee through CreateByProperty below.
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty =
            P<AsnCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.Strong);
		public double? CreateById
		{
			get { return GetRefNullableId(CreateByIdProperty); }
			set { SetRefNullableId(CreateByIdProperty, value); }
		}

		public static readonly RefEntityProperty<Employee> CreateByProperty =
			P<AsnCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
		/// <summary>
		/// Employee entity tied to CreateByIdProperty, so setting it and setting CreateById act on
		/// one reference.
		/// </summary>
		public Employee CreateBy
		{
			get { return GetRefEntity(CreateByProperty); }
			set { SetRefEntity(CreateByProperty, value); }
		}
	 	#endregion
		#region
        /// <summary>
        /// Item manager name, filtered by free text rather than by an Employee reference like
        /// CreateBy.
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty =
            P<AsnCriteria>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }
        #endregion

        #region
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<AsnCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion

        #region
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<AsnCriteria>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Header-level ERP number; DtlErpNo further down is a separate filter for the detail-level
        /// ERP number.
        /// </summary>
        [Label("ERP单号")]
        public static readonly Property<string> ErpNoProperty =
            P<AsnCriteria>.Register(e => e.ErpNo);
        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }
        #endregion


        #region InspectionResult
        /// <summary>
        /// <para>类型 InspectionResult InspectionResult? 引用类</para>
        /// </summary>

        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty =
            P<AsnCriteria>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable inspection result taken from the CYVIVO.Common enum; null leaves it unset.
        /// </summary>
        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Source document number, kept apart from OrderNo, PoNo and ErpNo.
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty =
            P<AsnCriteria>.Register(e => e.SourceNo);
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }
        #endregion
        #region
        /// <summary>
        /// Work-order number; ErpWorkOrderNo below is a separate production-order filter.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty =
            P<AsnCriteria>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }
        #endregion
        #region
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty =
            P<AsnCriteria>.Register(e => e.ErpWorkOrderNo);
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }
        #endregion

        #region
        /// <summary>
        /// Line number, held as a string rather than a numeric type.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty =
            P<AsnCriteria>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        #endregion

        /// <summary>
        /// Document subtype id, a strong reference to a Transaction entity from the inventory
        /// transactions namespace.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty =
            P<AsnCriteria>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Strong);
        public double? TransactionId
        {
            get { return GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }

        public static readonly RefEntityProperty<Transaction> TransactionProperty =
            P<AsnCriteria>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// Entity side of the subtype reference, registered against TransactionIdProperty.
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }


        #region State
        /// <summary>
        /// Holds several state values, unlike the single nullable AsnState; ArrayList is untyped,
        /// so nothing here checks what kind of elements are added.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<ArrayList> StatesProperty =
            P<AsnCriteria>.Register(e => e.States);
        public ArrayList States
        {
            get { return GetProperty(StatesProperty); }
            set { SetProperty(StatesProperty, value); }
        }
        #endregion


        #region
        /// <summary>
        /// Detail-level ERP number, independent of ErpNo.
        /// </summary>
        [Label("明细Erp单号")]
        public static readonly Property<string> DtlErpNoProperty =
            P<AsnCriteria>.Register(e => e.DtlErpNo);
        public string DtlErpNo
        {
            get { return GetProperty(DtlErpNoProperty); }
            set { SetProperty(DtlErpNoProperty, value); }
        }
        #endregion

        /// <summary>
        /// Workshop reference to an Enterprise entity, registered like the other strong reference
        /// ids.
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty =
            P<AsnCriteria>.RegisterRefId<double>(e => e.WorkShopId, ReferenceType.Strong);
        /// <summary>
        /// Unlike the other reference ids, these accessors go through GetRefId and SetRefId rather
        /// than the nullable variants, although the property type is still double?.
        /// </summary>
        public double? WorkShopId
        {
            get { return GetRefId(WorkShopIdProperty); }
            set { SetRefId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// Entity view of the workshop, tied to WorkShopIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty =
            P<AsnCriteria>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        #region 源委外订单
        /// <summary>
        /// Source outsourcing order number, grouped with SourceOsiPoNo in the same region.
        /// </summary>
        [Label("源委外订单")]
        public static readonly Property<string> SourceOsiBillNoProperty =
            P<AsnCriteria>.Register(e => e.SourceOsiBillNo);
        public string SourceOsiBillNo
        {
            get { return GetProperty(SourceOsiBillNoProperty); }
            set { SetProperty(SourceOsiBillNoProperty, value); }
        }
        /// <summary>
        /// Source purchase order for the outsourcing link, distinct from PoNo above.
        /// </summary>
        [Label("源采购订单")]
        public static readonly Property<string> SourceOsiPoNoProperty =
            P<AsnCriteria>.Register(e => e.SourceOsiPoNo);
        public string SourceOsiPoNo
        {
            get { return GetProperty(SourceOsiPoNoProperty); }
            set { SetProperty(SourceOsiPoNoProperty, value); }
        }
        #endregion

        /// <summary>
        /// Fetch does no filtering of its own: it passes this instance to the service, and the
        /// service's list is returned unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The service is resolved from AppRuntime.Service on every call, and every property
            // set on this criteria reaches GetAsns through the argument.
            return AppRuntime.Service.Resolve<AsnService>().GetAsns(this);
        }
    }
}
