/*
 * Defines the shipping inspection bill as a root entity. Its constructor tags each new instance
 * with the OobInsp inspection type. Registered properties cover shipping number, delivery date,
 * customer model, customer and warehouse references, an OQC bill id, and lazily loaded detail and
 * attachment child lists. A config class maps the entity to table OQC_OOB_INSP_BILL, sizes two
 * inherited text columns, leaves one inherited display property without a column and indexes the
 * creation date. Attachments are a child entity with their own repository, and their config reuses
 * the base attachment mapping and adds a discriminator keyed on the bill's type name.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

using CYVIVO.CSM.Customers;

using CYVIVO.Common.Attachments;

using CYVIVO.Warehouses;

using CYVIVO.Core.Inspections;

using CYVIVO.Common.Configs;

using CYVIVO.Common.Prints;

using CYVIVO.QMS.Common;

using CYVIVO.DataAuth;

using CYVIVO.Domain;

using CYVIVO.MetaModel;

using CYVIVO.ObjectModel;


using Config = CYVIVO.QMS.Configs.ValueConfig;
using InspMode = CYVIVO.OQC.Configs.OobInspectionModeConfig;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.OQC.OobInspBills
{
	/// <summary>
	/// 出货检验
	/// </summary>
	[RootEntity]
	[ConditionQueryType(typeof(OobInspBillsCriteria))]
	[EntityWithConfig(typeof(Config))]
	[EntityWithConfig(typeof(InspMode))]
	[EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [BillPrintable(typeof(OobInspBillPrintable))]
    [Serializable]
	[Label("出货检验")]
	[DisplayMember("No")]
    [EntityDataAuth(typeof(WarehouseEmployee), "WarehouseId", false)]
	public class OobInspBill : BillBase
	{
		public OobInspBill()
		{
            // Setting the type in the constructor means every new bill is classified as OobInsp
            // before any other property is assigned.
            this.InspectionType = InspectionType.OobInsp;
		}

		#region 属性

		#region ShippingNo

		/// <summary>
		/// 出货单号
		/// </summary>
		[Label("出货单号")]
		[Required]
		public static readonly Property<string> ShippingNoProperty = P<OobInspBill>.Register(e => e.ShippingNo);
		/// <summary>
		/// 出货单号
		/// </summary>
		public string ShippingNo
		{
			get { return this.GetProperty(ShippingNoProperty); }
			set { this.SetProperty(ShippingNoProperty, value); }
		}

		#endregion

		#region DeliveryDate

		/// <summary>
		/// 发货日期
		/// </summary>
		[Label("发货日期")]
		public static readonly Property<DateTime?> DeliveryDateProperty = P<OobInspBill>.Register(e => e.DeliveryDate,
			new PropertyMetadata<DateTime?>{ DateTimePart = DateTimePart.DateOnly });
		/// <summary>
		/// 发货日期
		/// </summary>
		public DateTime? DeliveryDate
		{
			get { return this.GetProperty(DeliveryDateProperty); }
			set { this.SetProperty(DeliveryDateProperty, value); }
		}

		#endregion

		#region CustomerMode

		/// <summary>
		/// 客户型号
		/// </summary>
		[Label("客户型号")]
		public static readonly Property<string> CustomerModeProperty = P<OobInspBill>.Register(e => e.CustomerMode);
		/// <summary>
		/// 客户型号
		/// </summary>
		public string CustomerMode
		{
			get { return this.GetProperty(CustomerModeProperty); }
			set { this.SetProperty(CustomerModeProperty, value); }
		}

		#endregion

		#region Customer

		/// <summary>
		/// 客户
		/// </summary>
		[Label("客户")]
		public static readonly IRefIdProperty CustomerIdProperty = P<OobInspBill>.RegisterRefId(e => e.CustomerId);
		/// <summary>
		/// 客户
		/// </summary>
		public double? CustomerId
		{
			// Reference ids are doubles here; the raw nullable id is cast to double?, so a bill
			// without a customer can report null.
			get { return (double?)GetRefNullableId(CustomerIdProperty); }
			set { this.SetRefNullableId(CustomerIdProperty, value); }
		}

		/// <summary>
		/// The entity reference is bound to CustomerIdProperty, so the Customer entity and
		/// CustomerId describe the same link.
		/// </summary>
		public static readonly RefEntityProperty<Customer> CustomerProperty = P<OobInspBill>.RegisterRef(e => e.Customer, CustomerIdProperty);
		public Customer Customer
		{
			get { return GetRefEntity(CustomerProperty); }
			set { SetRefEntity(CustomerProperty, value); }
		}

		#endregion

		#region Warehouse

		/// <summary>
		/// 仓库
		/// </summary>
		[Label("仓库")]
		[Required]
		public static readonly IRefIdProperty WarehouseIdProperty = P<OobInspBill>.RegisterRefId(e => e.WarehouseId);
		/// <summary>
		/// 仓库
		/// </summary>
		public double? WarehouseId
		{
			get { return (double?)GetRefNullableId(WarehouseIdProperty); }
			set { this.SetRefNullableId(WarehouseIdProperty, value); }
		}

		/// <summary>
		/// WarehouseId is the property named in the EntityDataAuth attribute on the class, which
		/// ties data access checks to this warehouse reference.
		/// </summary>
		public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<OobInspBill>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
		public Warehouse Warehouse
		{
			get { return GetRefEntity(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}

		#endregion

		#region ShippingOqcId

		/// <summary>
		/// OQC检验单Id
		/// </summary>
		[Label("OQC检验单Id")]
		public static readonly Property<double?> ShippingOqcIdProperty = P<OobInspBill>.Register(e => e.ShippingOqcId);
		/// <summary>
		/// OQC检验单Id
		/// </summary>
		public double? ShippingOqcId
		{
			// Unlike Customer and Warehouse, this is a plain nullable double rather than a
			// registered reference, so no related entity is loaded through it.
			get { return this.GetProperty(ShippingOqcIdProperty); }
			set { this.SetProperty(ShippingOqcIdProperty, value); }
		}

		#endregion

		#region DetailList

		/// <summary>
		/// 单据明细
		/// </summary>
		[Label("单据明细")]
		public static readonly ListProperty<EntityList<OobInspBillDetail>> DetailListProperty =
			P<OobInspBill>.RegisterList(e => e.DetailList);
		/// <summary>
		/// 单据明细
		/// </summary>
		public EntityList<OobInspBillDetail> DetailList
		{
			// The list is loaded lazily on first read, and there is no setter, so callers change
			// the list's contents rather than replacing it.
			get { return this.GetLazyList(DetailListProperty); }
		}

		/// <summary>
		/// Exposes the typed detail list through the base type's untyped BillDetails, so code
		/// written against the base bill reaches these OobInspBillDetail rows.
		/// </summary>
		public override EntityList BillDetails => this.DetailList;

		#endregion

		#region AttachmentList

		/// <summary>
		/// 附件清单
		/// </summary>
		[Label("附件清单")]
		public static readonly ListProperty<EntityList<OobInspBillAttachment>> AttachmentListProperty =
			P<OobInspBill>.RegisterList(e => e.AttachmentList);
		/// <summary>
		/// 附件清单
		/// </summary>
		public EntityList<OobInspBillAttachment> AttachmentList
		{
			get { return this.GetLazyList(AttachmentListProperty); }
		}

		#endregion

		/// <summary>
		/// Uses the customer id as the context source and falls back to 0 when none is set:
		/// CustomerId 42 gives 42, and null gives 0.
		/// </summary>
		public override double ContextSourceId => CustomerId ?? 0;

		#endregion
	}

	/// <summary>
	/// 检验单配置
	/// </summary>
	internal class OobInspBillConfig : EntityConfig<OobInspBill>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every registered property to a column of this table; the
			// following lines then adjust individual columns.
			Meta.MapTable("OQC_OOB_INSP_BILL").MapAllProperties();
			Meta.Property(OobInspBill.MemoProperty).ColumnMeta.HasLength(2000);
			// Memo and BatchNo are inherited from the base bill, and their columns are given
			// lengths of 2000 and 3000.
			Meta.Property(OobInspBill.BatchNoProperty).ColumnMeta.HasLength(3000);
			// This display property gets no column, so its value is not stored with the bill.
			Meta.Property(OobInspBill.FailedListAuditorsDisplayProperty).DontMapColumn();
			Meta.EnablePhantoms();
			// Adds an index on the inherited creation date column.
			Meta.Property(OobInspBill.CreateDateProperty).ColumnMeta.HasIndex();
		}
	}
	[Serializable]
	[ChildEntity]
	/// <summary>
	/// 出货检验附件
	/// </summary>
	[Label("出货检验附件")]
	[DisplayMember("FileName")]
	public class OobInspBillAttachment : Attachment<OobInspBill>
	{

	}

	/// <summary>
	/// Attachment领域层服务。
	/// </summary>
	[DataProvider(typeof(OqcEntityDataProvider))]
	public class OobInspBillAttachmentRepository : AttachmentRepository<OobInspBillAttachment>
	{
	}

	internal class OobInspBillAttachmentConfig : AttachmentEntityConfig<OobInspBillAttachment>
	{
		protected override void ConfigMeta()
		{
			// The base attachment mapping is applied first, and the discriminator is added on top
			// of it.
			base.ConfigMeta();

			// The discriminator value comes from nameof(OobInspBill), so renaming the bill class
			// changes the value this config uses for these attachments.
			Meta.EnableDiscriminator(nameof(OobInspBill));
		}
	}
}
