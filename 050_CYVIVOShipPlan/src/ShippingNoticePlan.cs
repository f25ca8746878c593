/*
 * Defines a shipping-plan entity built on DeliveryPlan, adding header, e-tailer detail,
 * virtual-material upload and box-list fields, plus the configuration that validates and stores
 * it. Each field is a static Property registered through P<ShippingNoticePlan>.Register, and its
 * wrapper reads and writes through GetProperty and SetProperty, so values live in the entity's
 * property store rather than in backing fields. ShippingNoticePlanConfig works alongside the
 * entity. It adds a rule that rejects a repeated plan number plus line number pair. It also maps
 * the entity to the DELIVERY_PLAN table, sets two column lengths and leaves two properties without
 * a column.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.ShipPlan
{
    using Domain;
    using Domain.Validation;
    using MetaModel;
    using ObjectModel;
    using Core;
	using Items;
	using Warehouses;
    /// <summary>
    /// ShippingNoticePlan
    /// </summary>
    #region
    #pragma warning disable CS1591
    #pragma warning disable CS1572
    #pragma warning disable CS1573
    #pragma warning disable CS0109
    #pragma warning disable 1591
    #pragma warning disable 1572
    #pragma warning disable 1573 
    #pragma warning disable 0109
    #pragma warning disable CA1032
	#pragma warning disable CA1062
    #endregion
    
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ShippingNoticePlanCriteria))]
	[Label("发货计划")]
    public class ShippingNoticePlan : DeliveryPlan
    {
                
		#region Properties

        /// <summary>
        /// Nullable flag labelled as "selected". ConfigMeta excludes it from column mapping, so it
        /// has no column in DELIVERY_PLAN.
        /// </summary>
        [Label("是否选中")]
        public static readonly Property<bool?> IsCheckProperty = P<ShippingNoticePlan>.Register(e => e.IsCheck);
        public bool? IsCheck { get => GetProperty(IsCheckProperty); set => SetProperty(IsCheckProperty, value); }
                
        /// <summary>
        /// ERP detail key, held as free text with no format checked here.
        /// </summary>
        [Label("ERP明细主键")]
        public static readonly Property<string> ErpDtlKeyProperty = P<ShippingNoticePlan>.Register(e => e.ErpDtlKey);
        public string ErpDtlKey { get => GetProperty(ErpDtlKeyProperty); set => SetProperty(ErpDtlKeyProperty, value); }
                
        [Label("地区")]
        public static readonly Property<string> AssistantAreaProperty = P<ShippingNoticePlan>.Register(e => e.AssistantArea);
        public string AssistantArea { get => GetProperty(AssistantAreaProperty); set => SetProperty(AssistantAreaProperty, value); }
                
        /// <summary>
        /// Header-level remark. DtlRemark further down holds the line-level remark, so both sit on
        /// the same row.
        /// </summary>
        [Label("主表备注")]
        public static readonly Property<string> RemarkProperty = P<ShippingNoticePlan>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }
                
        /// <summary>
        /// Header-level address and contact fields. The ETailer fields and Phone below carry the
        /// detail-level equivalents.
        /// </summary>
        [Label("地址")]
        public static readonly Property<string> AddressProperty = P<ShippingNoticePlan>.Register(e => e.Address);
        public string Address { get => GetProperty(AddressProperty); set => SetProperty(AddressProperty, value); }
                
        [Label("收货公司")]
        public static readonly Property<string> CollectCompanyProperty = P<ShippingNoticePlan>.Register(e => e.CollectCompany);
        public string CollectCompany { get => GetProperty(CollectCompanyProperty); set => SetProperty(CollectCompanyProperty, value); }
                
        [Label("联系电话")]
        public static readonly Property<string> ContactNumberProperty = P<ShippingNoticePlan>.Register(e => e.ContactNumber);
        public string ContactNumber { get => GetProperty(ContactNumberProperty); set => SetProperty(ContactNumberProperty, value); }
                
        [Label("交接人")]
        public static readonly Property<string> ConnecterProperty = P<ShippingNoticePlan>.Register(e => e.Connecter);
        public string Connecter { get => GetProperty(ConnecterProperty); set => SetProperty(ConnecterProperty, value); }
                
        [Label("网商Id")]
        public static readonly Property<string> PickUpRemarkProperty = P<ShippingNoticePlan>.Register(e => e.PickUpRemark);
        public string PickUpRemark { get => GetProperty(PickUpRemarkProperty); set => SetProperty(PickUpRemarkProperty, value); }
                
        [Label("网商收货地址")]
        public static readonly Property<string> PickUpNumberProperty = P<ShippingNoticePlan>.Register(e => e.PickUpNumber);
        public string PickUpNumber { get => GetProperty(PickUpNumberProperty); set => SetProperty(PickUpNumberProperty, value); }
                
        [Label("明细备注")]
        public static readonly Property<string> DtlRemarkProperty = P<ShippingNoticePlan>.Register(e => e.DtlRemark);
        public string DtlRemark { get => GetProperty(DtlRemarkProperty); set => SetProperty(DtlRemarkProperty, value); }
                
        [Label("销售单位编码")]
        public static readonly Property<string> SaleUnitCodeProperty = P<ShippingNoticePlan>.Register(e => e.SaleUnitCode);
        public string SaleUnitCode { get => GetProperty(SaleUnitCodeProperty); set => SetProperty(SaleUnitCodeProperty, value); }
                
        /// <summary>
        /// Sale quantity is declared as a string, unlike the decimal box quantities below, so
        /// numeric use needs parsing first.
        /// </summary>
        [Label("销售数量")]
        public static readonly Property<string> SaleQtyProperty = P<ShippingNoticePlan>.Register(e => e.SaleQty);
        public string SaleQty { get => GetProperty(SaleQtyProperty); set => SetProperty(SaleQtyProperty, value); }
                
        [Label("收货人姓名")]
        public static readonly Property<string> ConsigneeNameProperty = P<ShippingNoticePlan>.Register(e => e.ConsigneeName);
        public string ConsigneeName { get => GetProperty(ConsigneeNameProperty); set => SetProperty(ConsigneeNameProperty, value); }
                
        /// <summary>
        /// Detail-level e-tailer id, name and address, labelled separately from the header-level
        /// PickUp fields.
        /// </summary>
        [Label("明细网商Id")]
        public static readonly Property<string> ETailerIdProperty = P<ShippingNoticePlan>.Register(e => e.ETailerId);
        public string ETailerId { get => GetProperty(ETailerIdProperty); set => SetProperty(ETailerIdProperty, value); }
                
        [Label("明细网商名称")]
        public static readonly Property<string> ETailerNameProperty = P<ShippingNoticePlan>.Register(e => e.ETailerName);
        public string ETailerName { get => GetProperty(ETailerNameProperty); set => SetProperty(ETailerNameProperty, value); }
                
        [Label("明细网商地址")]
        public static readonly Property<string> ETailerAddressProperty = P<ShippingNoticePlan>.Register(e => e.ETailerAddress);
        public string ETailerAddress { get => GetProperty(ETailerAddressProperty); set => SetProperty(ETailerAddressProperty, value); }
                
        [Label("明细联系电话")]
        public static readonly Property<string> PhoneProperty = P<ShippingNoticePlan>.Register(e => e.Phone);
        public string Phone { get => GetProperty(PhoneProperty); set => SetProperty(PhoneProperty, value); }

		/// <summary>
		/// Nullable enum for the virtual-material upload. Null means no status has been set, and
		/// UploadId and UploadEntryId hold the uploaded form and form-entry ids.
		/// </summary>
		[Label("虚拟物料上传状态")]
        public static readonly Property<Nullable<ShippingNoticePlans.UploadStatus>> UploadStatusProperty = P<ShippingNoticePlan>.Register(e => e.UploadStatus);
        public Nullable<ShippingNoticePlans.UploadStatus> UploadStatus { get => GetProperty(UploadStatusProperty); set => SetProperty(UploadStatusProperty, value); }

		[Label("虚拟物料上传表单ID")]
        public static readonly Property<string> UploadIdProperty = P<ShippingNoticePlan>.Register(e => e.UploadId);
        public string UploadId { get => GetProperty(UploadIdProperty); set => SetProperty(UploadIdProperty, value); }

		[Label("虚拟物料上传表单子项ID")]
        public static readonly Property<string> UploadEntryIdProperty = P<ShippingNoticePlan>.Register(e => e.UploadEntryId);
        public string UploadEntryId { get => GetProperty(UploadEntryIdProperty); set => SetProperty(UploadEntryIdProperty, value); }

		/// <summary>
		/// Box-list quantities labelled required, already built and not yet built. They are
		/// non-nullable decimals, so they can hold fractional amounts.
		/// </summary>
		[Label("箱单需求数")]
        public static readonly Property<decimal> BoxRequireQtyProperty = P<ShippingNoticePlan>.Register(e => e.BoxRequireQty);
        public decimal BoxRequireQty { get => GetProperty(BoxRequireQtyProperty); set => SetProperty(BoxRequireQtyProperty, value); }

		[Label("已建箱单数")]
        public static readonly Property<decimal> BuildBoxQtyProperty = P<ShippingNoticePlan>.Register(e => e.BuildBoxQty);
        public decimal BuildBoxQty { get => GetProperty(BuildBoxQtyProperty); set => SetProperty(BuildBoxQtyProperty, value); }

		[Label("未建箱单数")]
        public static readonly Property<decimal> CanBuildQtyProperty = P<ShippingNoticePlan>.Register(e => e.CanBuildQty);
        public decimal CanBuildQty { get => GetProperty(CanBuildQtyProperty); set => SetProperty(CanBuildQtyProperty, value); }


		/// <summary>
		/// ERP status as plain text, with no enum constraint on its values.
		/// </summary>
		[Label("ERP状态")]
        public static readonly Property<string> ErpStatusProperty = P<ShippingNoticePlan>.Register(e => e.ErpStatus);
        public string ErpStatus { get => GetProperty(ErpStatusProperty); set => SetProperty(ErpStatusProperty, value); }
		#endregion
	}
	/// <summary>
	/// Supplies validation and storage metadata for ShippingNoticePlan through the two EntityConfig
	/// overrides.
	/// </summary>
	internal class ShippingNoticePlanConfig : EntityConfig<ShippingNoticePlan>
	{
		protected override void AddValidations(IValidationDeclarer rules)
		{
			// Calling the base first keeps any rules declared for the base entity before the
			// plan-specific rule is added.
			base.AddValidations(rules);
			rules.AddRule(new NotDuplicateRule
			{
				Properties = { ShippingNoticePlan.NoProperty ,ShippingNoticePlan.LineNoProperty},
				MessageBuilder = o => "已经存在相同的计划明细行号".L10N()
			}, new RuleMeta {Scope = EntityStatusScopes.All});
		}
		protected override void ConfigMeta()
		{
			
			// Maps the entity to DELIVERY_PLAN and maps every registered property, including the
			// ones added here. The per-property calls after this line then override that default
			// mapping.
			Meta.MapTable("DELIVERY_PLAN").MapAllProperties();
			// The inherited extended-property value column is capped at 480 characters and its
			// name column at 2000. Longer text would exceed the column.
			Meta.Property(DeliveryPlan.ItemExtPropProperty).ColumnMeta.HasLength(480);
			Meta.Property(DeliveryPlan.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
			// The inherited ImmediateInventory property and IsCheck stay in memory only, with no
			// table column.
			Meta.Property(DeliveryPlan.ImmediateInventoryProperty).DontMapColumn();
			Meta.Property(ShippingNoticePlan.IsCheckProperty).DontMapColumn();
			Meta.EnablePhantoms();
		}
	}
}
