/*
 * Defines the sale-return delivery header as a root entity whose fields are static property
 * descriptors, with values held and read by the framework through GetProperty and SetProperty
 * rather than backing fields. References to a customer, a final customer and a transaction are
 * each stored as a numeric id property plus an entity property registered against that id. The
 * receipt detail lines belong to the header as a lazily loaded child list. SaleRetDeliveryConfig
 * maps the class to the SALE_RET_DELIVERY table, keeps HasDetail out of the column mapping and
 * enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.CSM;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Resources;
using CYVIVO.CSM.Customers;
using CYVIVO.Tech;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Items;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.WMS.Receipt.SaleRetDeliveryReceipt
{
    /// <summary> 退货交货单 </summary>
    [Serializable]
    [CYVIVO.RootEntity]
    [ConditionQueryType(typeof(SaleRetDeliveryCriteria))]
    [DisplayMember("No")]
    [Label("退货交货单")]
    public class SaleRetDelivery : DataEntity
	{
        #region Property


        /// <summary>
        /// The document number must be present, unique across entities of this type and at most 80
        /// characters, so saving a second header with an existing number or an empty one fails
        /// validation.
        /// </summary>
        [Label("单号")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> NoProperty = P<SaleRetDelivery>.Register<string>(e => e.No);
        /// <summary>
        /// The descriptor and the accessor must stay paired: the lambda passed to Register names
        /// this property, so renaming one without the other breaks the registration.
        /// </summary>
        public string No { get { return GetProperty(NoProperty); } set { SetProperty(NoProperty, value); } }

        [Label("移动类型")]
        public static readonly Property<string> MoveTypeProperty = P<SaleRetDelivery>.Register<string>(e => e.MoveType);
        public string MoveType
      	{
      		get { return GetProperty(MoveTypeProperty); }
      		set { SetProperty(MoveTypeProperty, value); }
        }

        [Label("原交货单")]
        public static readonly Property<string> OriginNoProperty = P<SaleRetDelivery>.Register<string>(e => e.OriginNo);
        public string OriginNo
        {
            get { return GetProperty(OriginNoProperty); }
            set { SetProperty(OriginNoProperty, value); }
        }       


        /// <summary>
        /// Despite the Asn prefix, this property holds a RetDeliveryState value, and its label
        /// marks it as the document status.
        /// </summary>
        [Label("状态")]
		public static readonly Property<RetDeliveryState> AsnStateProperty = P<SaleRetDelivery>.Register<RetDeliveryState>(e => e.AsnState);
		public RetDeliveryState AsnState
		{
			get { return GetProperty(AsnStateProperty); }
			set { SetProperty(AsnStateProperty, value); }
		}

        /// <summary>
        /// OrderType is required, so a header without it fails validation even though the enum
        /// property always carries some value.
        /// </summary>
        [Label("订单类型")]
        [Required]
        public static readonly Property<OrderType> OrderTypeProperty = P<SaleRetDelivery>.Register<OrderType>(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// Nullable, so a header can exist before a delivery date is known; null means not yet set
        /// rather than a default date.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<SaleRetDelivery>.Register<DateTime?>(e => e.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// The customer is stored as a double id; the Customer entity below is registered against
        /// this same id property, so setting either one refers to the same stored reference.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<SaleRetDelivery>.RegisterRefId<double>(e => e.CustomerId);
        public double? CustomerId { get { return (double?)GetRefNullableId(CustomerIdProperty); } set { SetRefNullableId(CustomerIdProperty, value); } }
        /// <summary>
        /// Passing CustomerIdProperty binds this entity reference to the id above, so GetRefEntity
        /// resolves the Customer from that id.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<SaleRetDelivery>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);
        public Customer Customer { get { return GetRefEntity(CustomerProperty); } set { SetRefEntity(CustomerProperty, value); } }

        /// <summary>
        /// The final customer follows the same id-plus-entity pattern as Customer, but its id
        /// accessors go through GetRefId and SetRefId.
        /// </summary>
        [Label("最终客户")]
        public static readonly IRefIdProperty FinalCustomerIdProperty = P<SaleRetDelivery>.RegisterRefId<double>(e => e.FinalCustomerId);
        public double? FinalCustomerId { get { return (double?)GetRefId(FinalCustomerIdProperty); } set { SetRefId(FinalCustomerIdProperty, value); } }
        public static readonly RefEntityProperty<Customer> FinalCustomerProperty = P<SaleRetDelivery>.RegisterRef<Customer>(e => e.FinalCustomer, FinalCustomerIdProperty);
        public Customer FinalCustomer { get { return GetRefEntity(FinalCustomerProperty); } set { SetRefEntity(FinalCustomerProperty, value); } }

        [Label("过账库存组织")]
        public static readonly Property<string> PostingInvOrgProperty = P<SaleRetDelivery>.Register<string>(e => e.PostingInvOrg);
        public string PostingInvOrg
        {
            get { return GetProperty(PostingInvOrgProperty); }
            set { SetProperty(PostingInvOrgProperty, value); }
        }

        [Label("过账日期")]
        public static readonly Property<DateTime?> PostingDateProperty = P<SaleRetDelivery>.Register<DateTime?>(e => e.PostingDate);
        public DateTime? PostingDate
        {
            get { return GetProperty(PostingDateProperty); }
            set { SetProperty(PostingDateProperty, value); }
        }

        /// <summary>
        /// Three-valued: true means no inspection is needed, false means inspection is needed, and
        /// null means the flag was never set.
        /// </summary>
        [Label("无须质检")]
        public static readonly Property<bool?> IsNotInspectionProperty = P<SaleRetDelivery>.Register<bool?>(e => e.IsNotInspection);
        public bool? IsNotInspection // 无须质检
        {
            get { return GetProperty(IsNotInspectionProperty); }
            set { SetProperty(IsNotInspectionProperty, value); }
        }

        [Label("来源")]
		public static readonly Property<AsnSource> AsnSourceProperty = P<SaleRetDelivery>.Register<AsnSource>(e => e.AsnSource);
		public AsnSource AsnSource
		{
			get { return GetProperty(AsnSourceProperty); }
			set { SetProperty(AsnSourceProperty, value); }
		}

        #region Property TransactionId
        /// <summary>
        /// The transaction subtype is referenced by a nullable double id, with the Transaction
        /// entity registered on that id just as Customer is.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<SaleRetDelivery>.RegisterRefId<double>(e => e.TransactionId);
        public double? TransactionId { get { return (double?)GetRefNullableId(TransactionIdProperty); } set { SetRefNullableId(TransactionIdProperty, value); } }
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<SaleRetDelivery>.RegisterRef<Transaction>(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction { get { return GetRefEntity(TransactionProperty); } set { SetRefEntity(TransactionProperty, value); } }
        #endregion

        /// <summary>
        /// Shipper code is limited to 80 characters and shipper name to 240 characters, so longer
        /// values fail validation.
        /// </summary>
        [Label("货主编码")]
        [MaxLength(80)]
        public static readonly Property<string> ShipperCodeProperty = P<SaleRetDelivery>.Register<string>(e => e.ShipperCode);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        [MaxLength(240)]
        [Label("货主名称")]
        public static readonly Property<string> ShipperNameProperty = P<SaleRetDelivery>.Register<string>(e => e.ShipperName);
        public string ShipperName
        {
            get { return GetProperty(ShipperNameProperty); }
            set { SetProperty(ShipperNameProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<SaleRetDelivery>.Register<string>(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<SaleRetDelivery>.Register<string>(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        [Label("退货单类型")]
        public static readonly Property<string> SaleRetTypeProperty = P<SaleRetDelivery>.Register<string>(e => e.SaleRetType);
        public string SaleRetType
        {
            get { return GetProperty(SaleRetTypeProperty); }
            set { SetProperty(SaleRetTypeProperty, value); }
        }

        /// <summary>
        /// Stored as a string, so whatever key the source system supplies is kept unchanged
        /// regardless of its type there.
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<SaleRetDelivery>.Register<string>(e => e.SourceKey);
        public string SourceKey
        {
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// Remarks allow up to 2000 characters, the longest limit on this entity.
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<SaleRetDelivery>.Register<string>(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #region Branch
        /// <summary>
        /// The Label attribute still applies to the field below despite the blank line between
        /// them.
        /// </summary>
        [Label("销售办事处")]

        public static readonly Property<string> BranchProperty = P<SaleRetDelivery>.Register<string>(e => e.Branch);
        public string Branch
        {
            get { return GetProperty(BranchProperty); }
            set { SetProperty(BranchProperty, value); }
        }
        #endregion

        #region AsnDetailList
        /// <summary>
        /// The list has only a getter, so callers add and remove detail rows on the returned list
        /// instead of replacing it; GetLazyList loads the rows on first access.
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<SaleRetDeliveryDetail>> AsnDetailListProperty = P<SaleRetDelivery>.RegisterList<EntityList<SaleRetDeliveryDetail>>(e => e.AsnDetailList);
        public EntityList<SaleRetDeliveryDetail> AsnDetailList
        {
            get { return GetLazyList(AsnDetailListProperty); }
        }
        #endregion
        /// <summary>
        /// HasDetail is registered like the other properties, but the config excludes it from
        /// column mapping, so its value lives only on the in-memory entity and is not read back
        /// from the table.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<SaleRetDelivery>.Register<bool>(e => e.HasDetail);
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        #endregion

    }

    #region EntityConfig
    /// <summary>
    /// Supplies the persistence metadata for SaleRetDelivery; the framework calls ConfigMeta, which
    /// the class overrides.
    /// </summary>
    internal class SaleRetDeliveryConfig : EntityConfig<SaleRetDelivery>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column of SALE_RET_DELIVERY in one step, so
            // properties added to the entity later are mapped without further changes here.
            Meta.MapTable("SALE_RET_DELIVERY").MapAllProperties();

            // This runs after MapAllProperties so it removes HasDetail from the mapping that call
            // just produced; moving it earlier would leave the property mapped.
            Meta.Property(SaleRetDelivery.HasDetailProperty).DontMapColumn();

            // Turns on phantom support for this entity as the last step of its metadata
            // configuration.
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
