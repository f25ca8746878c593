/*
 * Defines a root entity for stock preparation against an outsource item bill, holding a number, a
 * bill source, a stock state, id links to the bill, a transaction and an item, and a lazily loaded
 * list of detail rows. Every field is a static registration through P<OutSourceStock> paired with
 * an instance wrapper that reads and writes through the base class's property store, so a new
 * field needs both halves. Reference fields come in pairs, an id property and an entity property
 * registered against that id. The remaining properties are read-only views whose values follow a
 * path through the referenced item bill instead of being set here. Class attributes tie the entity
 * to its criteria type for condition queries and to a no-config setting.
 */
using System;

using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.LES.StockOrders;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.OutSourceStocks
{
	[Serializable]
	[RootEntity]
	[CYVIVO.MetaModel.ConditionQueryType(typeof(CYVIVO.MES.OutSourceStocks.OutSourceStockCriteria))]
	[EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
	[Label("委外备料单")]
	[DisplayMember("No")]
	public class OutSourceStock : DataEntity
    {
		#region base property

        

        /// <summary>
        /// Marked both required and not duplicate, and the class-level DisplayMember names this
        /// field as the one shown for an instance.
        /// </summary>
        [Required]
		[NotDuplicate]
        [Label("单号")]
		public static readonly Property<String> NoProperty = P<OutSourceStock>.Register(e => e.No);

		public string No
		{
			get { return this.GetProperty(NoProperty); }
			set { this.SetProperty(NoProperty, value); }
		}
        
        [Label("委外用料清单")]
		public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<OutSourceStock>.RegisterRefId<double>(e=>e.OutSourceItemBillId);

		/// <summary>
		/// The getter casts the stored ref id straight to a non-nullable double, unlike
		/// TransactionId below, so this link is expected to be present.
		/// </summary>
		public double OutSourceItemBillId
		{
			get { return (double)this.GetRefId(OutSourceItemBillIdProperty); }
			set { this.SetRefId(OutSourceItemBillIdProperty, value); }
		}

		/// <summary>
		/// Registered against OutSourceItemBillIdProperty, so this entity reference and the id
		/// above describe one link, and every view property below starts its path from it.
		/// </summary>
		public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<OutSourceStock>.RegisterRef(e=>e.OutSourceItemBill, OutSourceItemBillIdProperty);

		public OutSourceItemBill OutSourceItemBill
		{
			get { return this.GetRefEntity(OutSourceItemBillProperty); }
			set { this.SetRefEntity(OutSourceItemBillProperty, value); }
		}
        
        [Label("单据来源")]
		public static readonly Property<BillSource> BillSourceProperty = P<OutSourceStock>.Register(e => e.BillSource);

		public BillSource BillSource
		{
			get { return this.GetProperty(BillSourceProperty); }
			set { this.SetProperty(BillSourceProperty, value); }
		}
        
        [Label("单据小类")]
		public static readonly IRefIdProperty TransactionIdProperty = P<OutSourceStock>.RegisterRefId<double>(e=>e.TransactionId);

		/// <summary>
		/// Read through GetRefNullableId and cast to double?, so a stock may carry no transaction,
		/// even though the id is registered with RegisterRefId&lt;double&gt; like the others.
		/// </summary>
		public double? TransactionId
		{
			get { return (double?)this.GetRefNullableId(TransactionIdProperty); }
			set { this.SetRefNullableId(TransactionIdProperty, value); }
		}

		public static readonly RefEntityProperty<Transaction> TransactionProperty = P<OutSourceStock>.RegisterRef(e=>e.Transaction, TransactionIdProperty);

		public Transaction Transaction
		{
			get { return this.GetRefEntity(TransactionProperty); }
			set { this.SetRefEntity(TransactionProperty, value); }
		}
        
        [Label("备料状态")]
		public static readonly Property<StockState> StockStateProperty = P<OutSourceStock>.Register(e => e.StockState);

		public StockState StockState
		{
			get { return this.GetProperty(StockStateProperty); }
			set { this.SetProperty(StockStateProperty, value); }
		}
        
        [Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<OutSourceStock>.RegisterRefId<double>(e=>e.ItemId);

		public double ItemId
		{
			get { return (double)this.GetRefId(ItemIdProperty); }
			set { this.SetRefId(ItemIdProperty, value); }
		}

		public static readonly RefEntityProperty<Item> ItemProperty = P<OutSourceStock>.RegisterRef(e=>e.Item, ItemIdProperty);

		public Item Item
		{
			get { return this.GetRefEntity(ItemProperty); }
			set { this.SetRefEntity(ItemProperty, value); }
		}
        
        [Label("物料需求")]
		public static readonly ListProperty<EntityList<OutSourceStockDetail>> OutSourceStockDetailListProperty = P<OutSourceStock>.RegisterList(e=>e.OutSourceStockDetailList);

		/// <summary>
		/// There is no setter; GetLazyList fetches the detail rows on first access, and the list
		/// itself cannot be replaced through this property.
		/// </summary>
		public EntityList<OutSourceStockDetail> OutSourceStockDetailList
		{
			get { return this.GetLazyList(OutSourceStockDetailListProperty); }
		}
        
        /// <summary>
        /// A view property: it has only a getter, and its value comes from the path
        /// OutSourceItemBill.PlanBeginDate rather than from a value stored on this entity.
        /// </summary>
        [Label("计划开始时间")]
		public static readonly Property<DateTime?> PlanBeginDateProperty = P<OutSourceStock>.RegisterView<DateTime? >(p => p.PlanBeginDate, p => p.OutSourceItemBill.PlanBeginDate);

		public DateTime? PlanBeginDate
		{
			get { return this.GetProperty(PlanBeginDateProperty); }
		}
        
        [Label("委外产品编码")]
		public static readonly Property<string> ProductCodeProperty = P<OutSourceStock>.RegisterView<string>(p => p.ProductCode, p => p.OutSourceItemBill.Item.Code);

		public string ProductCode
		{
			get { return this.GetProperty(ProductCodeProperty); }
		}
        
        [Label("委外产品名称")]
		public static readonly Property<string> ProductNameProperty = P<OutSourceStock>.RegisterView<string>(p => p.ProductName, p => p.OutSourceItemBill.Item.Name);

		public string ProductName
		{
			get { return this.GetProperty(ProductNameProperty); }
		}
        
        /// <summary>
        /// Like the other views it cannot be set; the value comes from the bill's Qty member
        /// through the registered path.
        /// </summary>
        [Label("委外产品数量")]
		public static readonly Property<string> QtyProperty = P<OutSourceStock>.RegisterView<string>(p => p.Qty, p => p.OutSourceItemBill.Qty);

		public string Qty
		{
			get { return this.GetProperty(QtyProperty); }
		}
        
        [Label("委外用料清单号")]
		public static readonly Property<string> BillNoProperty = P<OutSourceStock>.RegisterView<string>(p => p.BillNo, p => p.OutSourceItemBill.No);

		public string BillNo
		{
			get { return this.GetProperty(BillNoProperty); }
		}
        
        [Label("委外订单行号")]
		public static readonly Property<string> LineNoProperty = P<OutSourceStock>.RegisterView<string>(p => p.LineNo, p => p.OutSourceItemBill.BillLineNo);

		public string LineNo
		{
			get { return this.GetProperty(LineNoProperty); }
		}
        
        /// <summary>
        /// ProdOrderNo reads the bill's BillNo, while BillNo above reads the bill's No, so these
        /// names do not match the members they mirror.
        /// </summary>
        [Label("委外订单号")]
		public static readonly Property<string> ProdOrderNoProperty = P<OutSourceStock>.RegisterView<string>(p => p.ProdOrderNo, p => p.OutSourceItemBill.BillNo);

		public string ProdOrderNo
		{
			get { return this.GetProperty(ProdOrderNoProperty); }
		}
        
        /// <summary>
        /// A two-step path through the bill's Supplier reference to that supplier's Code.
        /// </summary>
        [Label("供应商编码")]
		public static readonly Property<string> SupplierCodeProperty = P<OutSourceStock>.RegisterView<string>(p => p.SupplierCode, p => p.OutSourceItemBill.Supplier.Code);

		public string SupplierCode
		{
			get { return this.GetProperty(SupplierCodeProperty); }
		}
        #endregion base property
    }
}
