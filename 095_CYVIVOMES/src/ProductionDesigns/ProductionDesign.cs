/*
 * Defines the root production design record, whose fields are static registered property
 * descriptors, each paired with a property whose accessors read and write through the base class
 * store rather than backing fields. Plain values go through GetProperty and SetProperty. The
 * purchase order and auditor links each pair an id property with an entity property registered
 * against that id, so both name one reference. PurchaseOrderNo is a read-only view of the linked
 * purchase order's No. Two child lists hold production volumes and attachments.
 * ProductionDesignConfig maps the record to the PRODUCTION_DESIGN table, except for two fields.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.MES.ProductionDesigns.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Configs;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MES.ProductionDesigns
{
	/// <summary>
	/// 生产设计实体
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("生产设计")]
	[CriteriaQuery]
	[EntityWithConfig(typeof(BillGenerationConfig))]
	[EntityWithConfig(typeof(NoConfig))]

	public class ProductionDesign : DataEntity
	{
		/// <summary>
		/// 设计单号
		/// </summary>
		[Label("设计单号")]
		public static readonly Property<string> DesignNoProperty = P<ProductionDesign>.Register(e => e.DesignNo);
		/// <summary>
		/// 设计单号
		/// </summary>
		public string DesignNo
		{
			// The value lives in the base class store keyed by DesignNoProperty, not in a field,
			// so a write reaches this getter only if it goes through SetProperty on the same
			// descriptor; every accessor below follows this pattern.
			get { return GetProperty(DesignNoProperty); }
			set { SetProperty(DesignNoProperty, value); }
		}

		/// <summary>
		/// OA单号
		/// </summary>
		[Label("OA单号")]
		public static readonly Property<string> OANoProperty = P<ProductionDesign>.Register(e => e.OANo);
		/// <summary>
		/// OA单号
		/// </summary>
		public string OANo
		{
			get { return GetProperty(OANoProperty); }
			set { SetProperty(OANoProperty, value); }
		}

		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<ProductionDesignState> ProductionDesignStateProperty = P<ProductionDesign>.Register(e => e.ProductionDesignState);
		/// <summary>
		/// 状态
		/// </summary>
		public ProductionDesignState ProductionDesignState
		{
			// The design state is kept apart from AuditState and SyncState, and none of the
			// setters here changes another field, so callers must update each state themselves.
			get { return GetProperty(ProductionDesignStateProperty); }
			set { SetProperty(ProductionDesignStateProperty, value); }
		}

		/// <summary>
		/// 合同号
		/// </summary>
		[Label("合同号")]
		public static readonly Property<string> ContractNoProperty = P<ProductionDesign>.Register(e => e.ContractNo);
		/// <summary>
		/// 合同号
		/// </summary>
		public string ContractNo
		{
			get { return GetProperty(ContractNoProperty); }
			set { SetProperty(ContractNoProperty, value); }
		}

		/// <summary>
		/// 采购订单
		/// </summary>
		[Label("采购订单")]
		public static readonly IRefIdProperty PurchaseOrderIdProperty = P<ProductionDesign>.RegisterRefId(e => e.PurchaseOrderId);
		/// <summary>
		/// 采购订单
		/// </summary>
		public double? PurchaseOrderId
		{
			// The id is read as a nullable double, so a design can be saved with no purchase order
			// linked.
			get { return (double?)GetRefId(PurchaseOrderIdProperty); }
			set { SetRefId(PurchaseOrderIdProperty, value); }
		}

		/// <summary>
		/// 采购订单实体
		/// </summary>
		public static readonly RefEntityProperty<PurchaseOrder> PurchaseOrderProperty = P<ProductionDesign>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);
		/// <summary>
		/// 采购订单实体
		/// </summary>
		public PurchaseOrder PurchaseOrder
		{
			// PurchaseOrderProperty is registered against PurchaseOrderIdProperty, so assigning an
			// entity here and assigning PurchaseOrderId both act on the same link.
			get { return GetRefEntity(PurchaseOrderProperty); }
			set { SetRefEntity(PurchaseOrderProperty, value); }
		}

		/// <summary>
		/// 采购订单
		/// </summary>
		[Label("采购订单")]
		public static readonly Property<string> PurchaseOrderNoProperty = P<ProductionDesign>.RegisterView(e => e.PurchaseOrderNo, p => p.PurchaseOrder.No);
		/// <summary>
		/// 采购订单
		/// </summary>
		public string PurchaseOrderNo
		{
			// There is no setter because the value is registered as a view of PurchaseOrder.No; to
			// change it, change which purchase order is referenced.
			get { return GetProperty(PurchaseOrderNoProperty); }
		}

		/// <summary>
		/// 客户简称
		/// </summary>
		[Label("客户简称")]
		public static readonly Property<string> CustomerShortNameProperty = P<ProductionDesign>.Register(e => e.CustomerShortName);
		/// <summary>
		/// 客户简称
		/// </summary>
		public string CustomerShortName
		{
			get { return GetProperty(CustomerShortNameProperty); }
			set { SetProperty(CustomerShortNameProperty, value); }
		}

		/// <summary>
		/// 版本
		/// </summary>
		[Label("版本")]
		public static readonly Property<string> VersionProperty = P<ProductionDesign>.Register(e => e.Version);
		/// <summary>
		/// 版本
		/// </summary>
		public string Version
		{
			get { return GetProperty(VersionProperty); }
			set { SetProperty(VersionProperty, value); }
		}

		/// <summary>
		/// 同步状态
		/// </summary>
		[Label("同步状态")]
		public static readonly Property<string> SyncStateProperty = P<ProductionDesign>.Register(e => e.SyncState);
		/// <summary>
		/// 同步状态
		/// </summary>
		public string SyncState
		{
			// Unlike the other state fields, the sync state is a free string rather than an enum,
			// so its values are not limited by a type.
			get { return GetProperty(SyncStateProperty); }
			set { SetProperty(SyncStateProperty, value); }
		}

		/// <summary>
		/// 审核状态
		/// </summary>
		[Label("审核状态")]
		[Required]
		public static readonly Property<ProductionAuditState?> AuditStateProperty = P<ProductionDesign>.Register(e => e.AuditState);
		/// <summary>
		/// 审核状态
		/// </summary>
		public ProductionAuditState? AuditState
		{
			// AuditState and AuditResult both carry Required, but only AuditState is declared
			// nullable, so it alone can hold null at the type level.
			get { return GetProperty(AuditStateProperty); }
			set { SetProperty(AuditStateProperty, value); }
		}


		/// <summary>
		/// 审核结果
		/// </summary>
		[Label("审核结果")]
		[Required]
		public static readonly Property<ProductionAuditResult> AuditResultProperty = P<ProductionDesign>.Register(e => e.AuditResult);
		/// <summary>
		/// 审核结果
		/// </summary>
		public ProductionAuditResult AuditResult
		{
			get { return GetProperty(AuditResultProperty); }
			set { SetProperty(AuditResultProperty, value); }
		}

		/// <summary>
		/// 审核人
		/// </summary>
		[Label("审核人")]
		public static readonly IRefIdProperty AuditorIdProperty = P<ProductionDesign>.RegisterRefId(e => e.AuditorId);
		/// <summary>
		/// 审核人
		/// </summary>
		public double? AuditorId
		{
			// Unlike PurchaseOrderId, this id goes through the nullable-id accessors, and Auditor
			// below resolves through it; a null id leaves the design with no linked employee.
			get { return (double?)GetRefNullableId(AuditorIdProperty); }
			set { SetRefNullableId(AuditorIdProperty, value); }
		}

		/// <summary>
		/// 审核人实体
		/// </summary>
		public static readonly RefEntityProperty<Employee> AuditorProperty = P<ProductionDesign>.RegisterRef(e => e.Auditor, AuditorIdProperty);
		/// <summary>
		/// 审核人实体
		/// </summary>
		public Employee Auditor
		{
			get { return GetRefEntity(AuditorProperty); }
			set { SetRefEntity(AuditorProperty, value); }
		}

		/// <summary>
		/// 附件地址
		/// </summary>
		[Label("附件地址")]
		public static readonly Property<string> FileUrlProperty = P<ProductionDesign>.Register(e => e.FileUrl);
		/// <summary>
		/// 附件地址
		/// </summary>
		public string FileUrl
		{
			// This single URL and the file type below belong to the design itself. They are
			// separate from the entries in ProductionDesignAttachmentList, which carry their own
			// URL, type and name.
			get { return GetProperty(FileUrlProperty); }
			set { SetProperty(FileUrlProperty, value); }
		}

		/// <summary>
		/// 附件类型
		/// </summary>
		[Label("附件类型")]
		public static readonly Property<string> FileTypeProperty = P<ProductionDesign>.Register(e => e.FileType);
		/// <summary>
		/// 附件类型
		/// </summary>
		public string FileType
		{
			get { return GetProperty(FileTypeProperty); }
			set { SetProperty(FileTypeProperty, value); }
		}

		/// <summary>
		/// 工艺审核意见
		/// </summary>
		[Label("工艺审核意见")]
		public static readonly Property<string> AuditRemarkProperty = P<ProductionDesign>.Register(e => e.AuditRemark);
		/// <summary>
		/// 工艺审核意见
		/// </summary>
		public string AuditRemark
		{
			get { return GetProperty(AuditRemarkProperty); }
			set { SetProperty(AuditRemarkProperty, value); }
		}

		/// <summary>
		/// 生产类型
		/// </summary>
		[Label("生产类型")]
		public static readonly Property<ProductionType> IsReproductionProperty = P<ProductionDesign>.Register(e => e.IsReproduction);
		/// <summary>
		/// 生产类型
		/// </summary>
		public ProductionType IsReproduction
		{
			// Despite its name, this field holds a ProductionType value rather than a flag, so it
			// can take any member that enum defines.
			get { return GetProperty(IsReproductionProperty); }
			set { SetProperty(IsReproductionProperty, value); }
		}

		/// <summary>
		/// 内外贸
		/// </summary>
		[Label("内外贸")]
		public static readonly Property<DomesticForeignTrade> DomesticForeignTradeProperty = P<ProductionDesign>.Register(e => e.DomesticForeignTrade);
		/// <summary>
		/// 内外贸
		/// </summary>
		public DomesticForeignTrade DomesticForeignTrade
		{
			get { return GetProperty(DomesticForeignTradeProperty); }
			set { SetProperty(DomesticForeignTradeProperty, value); }
		}


		/// <summary>
		/// 卷号段信息
		/// </summary>
		[Label("卷号段信息")]
		public static readonly ListProperty<EntityList<ProductionVolume>> ProductionVolumeListProperty = P<ProductionDesign>.RegisterList(e => e.ProductionVolumeList);
		/// <summary>
		/// 卷号段信息
		/// </summary>
		public EntityList<ProductionVolume> ProductionVolumeList
		{
			// The list has no setter, so volumes are changed by editing the returned EntityList,
			// not by replacing it.
			get { return GetLazyList(ProductionVolumeListProperty); }
		}

		/// <summary>
		/// 通知单附件
		/// </summary>
		[Label("通知单附件")]
		public static readonly ListProperty<EntityList<ProductionDesignAttachment>> ProductionDesignAttachmentListProperty = P<ProductionDesign>.RegisterList(e => e.ProductionDesignAttachmentList);
		/// <summary>
		/// 通知单附件
		/// </summary>
		public EntityList<ProductionDesignAttachment> ProductionDesignAttachmentList
		{
			// Each attachment points back here through its parent reference ProductionDesignId,
			// and ProductionDesignAttachmentConfig stores the attachments in PRODUCTION_OA_FILE.
			get { return GetLazyList(ProductionDesignAttachmentListProperty); }
		}
		/// <summary>
		/// 前缀
		/// </summary>
		[Label("前缀")]
		public static readonly Property<string> PrefixProperty = P<ProductionDesign>.Register(e => e.Prefix);
		/// <summary>
		/// 前缀
		/// </summary>
		public string Prefix
		{
			// ProductionDesignConfig excludes both Prefix and ProductType from column mapping, so
			// values set on them are not among the columns mapped to PRODUCTION_DESIGN.
			get { return GetProperty(PrefixProperty); }
			set { SetProperty(PrefixProperty, value); }
		}
		/// <summary>
		/// 产品型号
		/// </summary>
		[Label("产品型号")]
		public static readonly Property<string> ProductTypeProperty = P<ProductionDesign>.Register(e => e.ProductType);
		/// <summary>
		/// 产品型号
		/// </summary>
		public string ProductType
		{
			get { return GetProperty(ProductTypeProperty); }
			set { SetProperty(ProductTypeProperty, value); }
		}
	}
}
