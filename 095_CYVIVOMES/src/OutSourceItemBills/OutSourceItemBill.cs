/*
 * Defines the stored root entity for an outsourced material bill. The header ties an outsourcing
 * order line, a supplier, the outsourced product and a purchase order line to a list of
 * OutSourceItemBillDtl rows. Each value is registered once as a static descriptor through
 * P<OutSourceItemBill>. The instance accessors read and write through that descriptor rather than
 * through a field. References come in pairs: an id descriptor, plus an entity descriptor
 * registered against it. View descriptors then read code, name and specification through those
 * references. OutSourceItemBillConfig maps the entity to table OS_ITEM_BILL, except IsEdit and
 * ManualQty, which get no column.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.OutSourceItemBills.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PO.PurchaseOrders;
using System;
using System.Xml.Serialization;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.OutSourceItemBills {
	/// <summary>
	/// 委外用料清单
	/// </summary>
	[Serializable]
	[RootEntity]
	[EntityWithConfig(typeof(CYVIVO.MES.OutSourceItemBills.Configs.SupplierItemFilterConfig))]
	[ConditionQueryType(typeof(OutSourceItemBillCriteria))]
	[Label("委外用料清单")]
	[DisplayMember("No")]
	public class OutSourceItemBill : DataEntity {
		/// <summary>
		/// 构造函数
		/// </summary>
		public OutSourceItemBill() : base() {
		}

		/// <summary>
		/// 单据状态
		/// </summary>
		[Label("单据状态")]
		public static readonly CYVIVO.Domain.Property<WorkOrderState> StateProperty = P<OutSourceItemBill>.Register<WorkOrderState>(p => p.State);
		/// <summary>
		/// 单据状态属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public WorkOrderState State {
		    // The bill reuses the work-order state enum, so any value added to WorkOrderState
		    // becomes a possible bill state.
		    get { return GetProperty<WorkOrderState>(StateProperty); }
			// Writes go through SetProperty with the static descriptor, not a backing field. Every
			// accessor pair below follows this pattern, so adding a value means registering a new
			// descriptor and sending both accessors through it.
			set { this.SetProperty(StateProperty,value); }
		}

		/// <summary>
		/// 委外用料清单号
		/// </summary>
		[Label("委外用料清单号")]
		public static readonly CYVIVO.Domain.Property<string> NoProperty = P<OutSourceItemBill>.Register<string>(p => p.No);
		/// <summary>
		/// 委外用料清单号属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string No {
		    // XmlIgnore and JsonIgnore keep XmlSerializer and Json.NET from writing this CLR
		    // property directly. The same holds for every accessor in the class, so serialized
		    // output never carries these accessors as plain members.
		    get { return GetProperty<string>(NoProperty); }
			set { this.SetProperty(NoProperty,value); }
		}

		/// <summary>
		/// 委外订单号-行号
		/// </summary>
		[Label("委外订单号-行号")]
		public static readonly CYVIVO.Domain.Property<string> BillFullNoProperty = P<OutSourceItemBill>.Register<string>(p => p.BillFullNo);
		/// <summary>
		/// 委外订单号-行号属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string BillFullNo {
		    // Stored as its own value. Nothing in this class builds it from BillNo and BillLineNo,
		    // so code that changes one must update the others to keep them consistent.
		    get { return GetProperty<string>(BillFullNoProperty); }
			set { this.SetProperty(BillFullNoProperty,value); }
		}

		/// <summary>
		/// 委外订单号
		/// </summary>
		[Label("委外订单号")]
		public static readonly CYVIVO.Domain.Property<string> BillNoProperty = P<OutSourceItemBill>.Register<string>(p => p.BillNo);
		/// <summary>
		/// 委外订单号属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string BillNo {
		    get { return GetProperty<string>(BillNoProperty); }
			set { this.SetProperty(BillNoProperty,value); }
		}

		/// <summary>
		/// 委外订单行号
		/// </summary>
		[Label("委外订单行号")]
		public static readonly CYVIVO.Domain.Property<string> BillLineNoProperty = P<OutSourceItemBill>.Register<string>(p => p.BillLineNo);
		/// <summary>
		/// 委外订单行号属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string BillLineNo {
		    // Line numbers are strings, so sorting or comparing them is textual: "10" sorts before
		    // "9".
		    get { return GetProperty<string>(BillLineNoProperty); }
			set { this.SetProperty(BillLineNoProperty,value); }
		}

		/// <summary>
		/// 委外订单行内码
		/// </summary>
		[Label("委外订单行内码")]
		public static readonly CYVIVO.Domain.Property<string> BillLineErpKeyProperty = P<OutSourceItemBill>.Register<string>(p => p.BillLineErpKey);
		/// <summary>
		/// 委外订单行内码属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string BillLineErpKey {
		    // The ERP line key is a separate text value kept beside the readable order and line
		    // numbers. It is not derived from them here.
		    get { return GetProperty<string>(BillLineErpKeyProperty); }
			set { this.SetProperty(BillLineErpKeyProperty,value); }
		}

		/// <summary>
		/// 供应商
		/// </summary>
		[Label("供应商")]
		public static readonly CYVIVO.Domain.IRefIdProperty SupplierIdProperty = P<OutSourceItemBill>.RegisterRefId<double>(p => p.SupplierId);
		/// <summary>
		/// 供应商属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public double? SupplierId {
		    // The id is nullable, so a bill may have no supplier; the cast to double? passes a
		    // missing id through as null.
		    get { return (double?)GetRefId(SupplierIdProperty); }
			set { this.SetRefId(SupplierIdProperty, value); }
		}
		/// <summary>
		/// 供应商属性
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.CSM.Suppliers.Supplier> SupplierProperty = P<OutSourceItemBill>.RegisterRef<CYVIVO.CSM.Suppliers.Supplier>(e => e.Supplier, SupplierIdProperty);
		/// <summary>
		/// 供应商属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public CYVIVO.CSM.Suppliers.Supplier Supplier {
		    // Supplier is registered against SupplierIdProperty, so the entity and the id describe
		    // one link rather than two independent values.
		    get { return GetRefEntity<CYVIVO.CSM.Suppliers.Supplier>(SupplierProperty); }
			set { this.SetRefEntity(SupplierProperty, value); }
		}

		/// <summary>
		/// 委外产品
		/// </summary>
		[Label("委外产品")]
		public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<OutSourceItemBill>.RegisterRefId<double>(p => p.ItemId);
		/// <summary>
		/// 委外产品属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public double ItemId {
		    // Unlike SupplierId, this cast is to non-nullable double. Reading ItemId when no
		    // product id is set therefore throws, so a product is in effect required before this
		    // getter is used.
		    get { return (double)GetRefId(ItemIdProperty); }
			set { this.SetRefId(ItemIdProperty, value); }
		}
		/// <summary>
		/// 委外产品属性
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<OutSourceItemBill>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 委外产品属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public CYVIVO.Items.Item Item {
		    // Item is registered against ItemIdProperty, so this reference and ItemId describe the
		    // same link.
		    get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
			set { this.SetRefEntity(ItemProperty, value); }
		}

		/// <summary>
		/// 委外产品数量
		/// </summary>
		[Label("委外产品数量")]
		public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = P<OutSourceItemBill>.Register<decimal>(p => p.Qty);
		/// <summary>
		/// 委外产品数量属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public decimal Qty {
		    // The setter does no range check, so zero or negative quantities are accepted at this
		    // level.
		    get { return GetProperty<decimal>(QtyProperty); }
			set { this.SetProperty(QtyProperty,value); }
		}

		/// <summary>
		/// BOM版本
		/// </summary>
		[Label("BOM版本")]
		public static readonly CYVIVO.Domain.Property<string> BomNumberProperty = P<OutSourceItemBill>.Register<string>(p => p.BomNumber);
		/// <summary>
		/// BOM版本属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string BomNumber {
		    // The BOM version is free text; nothing here checks it against the product's BOMs.
		    get { return GetProperty<string>(BomNumberProperty); }
			set { this.SetProperty(BomNumberProperty,value); }
		}

		/// <summary>
		/// 采购订单号
		/// </summary>
		[Label("采购订单号")]
		public static readonly CYVIVO.Domain.Property<string> PoNoProperty = P<OutSourceItemBill>.Register<string>(p => p.PoNo);
		/// <summary>
		/// 采购订单号属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string PoNo {
		    // The purchase order number is held apart from PurchaseOrderDetail; setting the detail
		    // reference does not fill this text.
		    get { return GetProperty<string>(PoNoProperty); }
			set { this.SetProperty(PoNoProperty,value); }
		}

		/// <summary>
		/// 采购订单行号
		/// </summary>
		[Label("采购订单行号")]
		public static readonly CYVIVO.Domain.Property<string> PoLineNoProperty = P<OutSourceItemBill>.Register<string>(p => p.PoLineNo);
		/// <summary>
		/// 采购订单行号属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string PoLineNo {
		    get { return GetProperty<string>(PoLineNoProperty); }
			set { this.SetProperty(PoLineNoProperty,value); }
		}

		/// <summary>
		/// 采购订单号-行号
		/// </summary>
		[Label("采购订单号-行号")]
		public static readonly CYVIVO.Domain.Property<string> PoFullNoProperty = P<OutSourceItemBill>.Register<string>(p => p.PoFullNo);
		/// <summary>
		/// 采购订单号-行号属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string PoFullNo {
		    // Like BillFullNo, this combined number is stored as its own column and is not built
		    // from PoNo and PoLineNo in this class.
		    get { return GetProperty<string>(PoFullNoProperty); }
			set { this.SetProperty(PoFullNoProperty,value); }
		}

		/// <summary>
		/// 属性名
		/// </summary>
		[Label("属性名")]
		public static readonly CYVIVO.Domain.IRefIdProperty PurchaseOrderDetailIdProperty = P<OutSourceItemBill>.RegisterRefId<double>(p => p.PurchaseOrderDetailId);
		/// <summary>
		/// 属性名属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public double? PurchaseOrderDetailId {
		    // Nullable like SupplierId, so a bill can exist with no purchase order line linked.
		    get { return (double?)GetRefId(PurchaseOrderDetailIdProperty); }
			set { this.SetRefId(PurchaseOrderDetailIdProperty, value); }
		}
		/// <summary>
		/// 属性名属性
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail> PurchaseOrderDetailProperty = P<OutSourceItemBill>.RegisterRef<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail>(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
		/// <summary>
		/// 属性名属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail PurchaseOrderDetail {
		    // Registered against PurchaseOrderDetailIdProperty, so this entity and the id above
		    // are one link.
		    get { return GetRefEntity<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail>(PurchaseOrderDetailProperty); }
			set { this.SetRefEntity(PurchaseOrderDetailProperty, value); }
		}

		/// <summary>
		/// 计划开始时间
		/// </summary>
		[Label("计划开始时间")]
		public static readonly CYVIVO.Domain.Property<DateTime> PlanBeginDateProperty = P<OutSourceItemBill>.Register<DateTime>(p => p.PlanBeginDate);
		/// <summary>
		/// 计划开始时间属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public DateTime PlanBeginDate {
		    // DateTime is non-nullable, so there is no separate "no date" state; an unset value
		    // reads as whatever default the property store supplies.
		    get { return GetProperty<DateTime>(PlanBeginDateProperty); }
			set { this.SetProperty(PlanBeginDateProperty,value); }
		}

		/// <summary>
		/// 领料套数
		/// </summary>
		[Label("领料套数")]
		public static readonly CYVIVO.Domain.Property<decimal> SetQtyProperty = P<OutSourceItemBill>.Register<decimal>(p => p.SetQty);
		/// <summary>
		/// 领料套数属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public decimal SetQty {
		    // Held apart from LastSetQty. Nothing here copies the current count into LastSetQty,
		    // so callers that track the previous count must do it themselves.
		    get { return GetProperty<decimal>(SetQtyProperty); }
			set { this.SetProperty(SetQtyProperty,value); }
		}

		/// <summary>
		/// 上次领料套数
		/// </summary>
		[Label("上次领料套数")]
		public static readonly CYVIVO.Domain.Property<decimal> LastSetQtyProperty = P<OutSourceItemBill>.Register<decimal>(p => p.LastSetQty);
		/// <summary>
		/// 上次领料套数属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public decimal LastSetQty {
		    get { return GetProperty<decimal>(LastSetQtyProperty); }
			set { this.SetProperty(LastSetQtyProperty,value); }
		}

		/// <summary>
		/// 来源主键
		/// </summary>
		[Label("来源主键")]
		public static readonly CYVIVO.Domain.Property<string> SourceKeyProperty = P<OutSourceItemBill>.Register<string>(p => p.SourceKey);
		/// <summary>
		/// 来源主键属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string SourceKey {
		    // Key of the source record this bill came from, kept as text.
		    get { return GetProperty<string>(SourceKeyProperty); }
			set { this.SetProperty(SourceKeyProperty,value); }
		}

		/// <summary>
		/// 委外用料清单与明细关系
		/// </summary>
		[Label("委外用料清单与明细关系")]
		public static readonly ListProperty<EntityList<OutSourceItemBillDtl>> BomListProperty = P<OutSourceItemBill>.RegisterList<EntityList<OutSourceItemBillDtl>>(p => p.BomList);
		/// <summary>
		/// 委外用料清单与明细关系属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public EntityList<OutSourceItemBillDtl> BomList {
		    // There is no setter: callers add or remove rows in the returned list rather than
		    // replace it. GetLazyList supplies the list on read.
		    get { return GetLazyList<EntityList<OutSourceItemBillDtl>>(BomListProperty); }
		}

		/// <summary>
		/// 供应商编码
		/// </summary>
		[Label("供应商编码")]
		public static readonly Property<string> SupplierCodeProperty = P<OutSourceItemBill>.RegisterView(p => p.SupplierCode, (p) => p.Supplier.Code);
		/// <summary>
		/// 供应商编码属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string SupplierCode {
		    // Read-only value taken from Supplier.Code by the lambda given to RegisterView. To
		    // change it, change the Supplier reference; with no supplier set, the path has no
		    // object to read.
		    get { return GetProperty<string>(SupplierCodeProperty); }
		}

		/// <summary>
		/// 供应商名称
		/// </summary>
		[Label("供应商名称")]
		public static readonly Property<string> SupplierNameProperty = P<OutSourceItemBill>.RegisterView(p => p.SupplierName, (p) => p.Supplier.Name);
		/// <summary>
		/// 供应商名称属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string SupplierName {
		    // Read-only, through the same Supplier reference as SupplierCode.
		    get { return GetProperty<string>(SupplierNameProperty); }
		}

		/// <summary>
		/// 委外产品编码
		/// </summary>
		[Label("委外产品编码")]
		public static readonly Property<string> ItemCodeProperty = P<OutSourceItemBill>.RegisterView(p => p.ItemCode, (p) => p.Item.Code);
		/// <summary>
		/// 委外产品编码属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string ItemCode {
		    // Read-only view of Item.Code; change Item to change it.
		    get { return GetProperty<string>(ItemCodeProperty); }
		}

		/// <summary>
		/// 委外产品名称
		/// </summary>
		[Label("委外产品名称")]
		public static readonly Property<string> ItemNameProperty = P<OutSourceItemBill>.RegisterView(p => p.ItemName, (p) => p.Item.Name);
		/// <summary>
		/// 委外产品名称属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string ItemName {
		    // Read-only view of Item.Name through the Item reference.
		    get { return GetProperty<string>(ItemNameProperty); }
		}

		/// <summary>
		/// 委外产品规格
		/// </summary>
		[Label("委外产品规格")]
		public static readonly Property<string> SpecificationModelProperty = P<OutSourceItemBill>.RegisterView(p => p.SpecificationModel, (p) => p.Item.SpecificationModel);
		/// <summary>
		/// 委外产品规格属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public string SpecificationModel {
		    // Read-only view of Item.SpecificationModel through the Item reference.
		    get { return GetProperty<string>(SpecificationModelProperty); }
		}
		/// <summary>
		/// 是否修改
		/// </summary>
		[Label("是否修改")]
		public static readonly Property<bool> IsEditProperty = P<OutSourceItemBill>.Register<bool>(p => p.IsEdit);
		/// <summary>
		/// 是否修改属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public bool IsEdit {
		    // IsEdit gets no column in OutSourceItemBillConfig. Its value lives only on the loaded
		    // instance and is not read back after a save and reload.
		    get { return GetProperty<bool>(IsEditProperty); }
		    set { this.SetProperty(IsEditProperty, value); }
		}
		/// <summary>
		/// 领料套数
		/// </summary>
		[Label("领料套数")]
		public static readonly Property<decimal> ManualQtyProperty = P<OutSourceItemBill>.Register<decimal>(p => p.ManualQty);
		/// <summary>
		/// 领料套数属性
		/// </summary>
		[XmlIgnore, JsonIgnore]
		public decimal ManualQty {
		    // Shares its label with SetQty but is a separate value. Like IsEdit, it is not mapped
		    // to a column, so it never reaches the table.
		    get { return GetProperty<decimal>(ManualQtyProperty); }
			set { this.SetProperty(ManualQtyProperty,value); }
		}
	}

	/// <summary>
	/// OutSourceItemBill的元数据配置
	/// </summary>
	class OutSourceItemBillConfig : EntityConfig<OutSourceItemBill> {
		/// <summary>
		/// 重载以配置实体类OutSourceItemBill
		/// </summary>
		protected override void ConfigMeta() {
			// MapAllProperties maps every registered property to OS_ITEM_BILL. The two
			// DontMapColumn calls that follow narrow that set.
			Meta.MapTable("OS_ITEM_BILL").MapAllProperties();
			// Without this exclusion IsEdit would be mapped like any other property.
			Meta.Property(OutSourceItemBill.IsEditProperty).DontMapColumn();
			// Excluded for the same reason as IsEdit: ManualQty is kept in memory only.
			Meta.Property(OutSourceItemBill.ManualQtyProperty).DontMapColumn();
			// Turns on the framework's phantom option for this entity, as the last step of the
			// metadata setup.
			Meta.EnablePhantoms();
		}
	}
}
