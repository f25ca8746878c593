/*
 * Describes one detail row of the lot history report, read from the database view
 * LOT_IN_HISTORY_DTL_VIEW. Each column is a static Property descriptor registered with
 * P<LotInHistoryDtlViewModel>.Register, paired with a CLR property whose getter and setter go
 * through GetProperty and SetProperty on that descriptor instead of a backing field. The internal
 * config class at the bottom binds the entity to the view, maps all registered properties, and
 * turns on phantom and inventory-organization handling. Adding a column means adding both a
 * descriptor and its wrapper property here.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.WmsReports
{
    /// <summary>
    /// 批次履历报表明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批次履历报表明细")]
    public class LotInHistoryDtlViewModel : Entity<string>
    {
        #region TransactionDate 交易日期

        /// <summary>
        /// The Label text, not the region title, is the caption registered for the column; the
        /// lambda passed to Register names the CLR property the descriptor belongs to.
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<DateTime> TransactionDateProperty = P<LotInHistoryDtlViewModel>.Register(e => e.TransactionDate);

        /// <summary>
        /// Value lives in the entity's property store under TransactionDateProperty, so reading it
        /// returns whatever SetProperty last stored for that descriptor.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { this.SetProperty(TransactionDateProperty, value); }
        }

        #endregion
        
        #region BillNo 单据号

        /// <summary>
        /// Bill number of the source document the lot movement came from; BillDtlNo below
        /// identifies the line within that bill.
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<LotInHistoryDtlViewModel>.Register(e => e.BillNo);

        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        #endregion
        
        #region TransactionType 交易类型

        /// <summary>
        /// Typed as the TransactionType enum rather than a string, so the view column must hold
        /// values that convert to a member of that enum.
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType> TransactionTypeProperty = P<LotInHistoryDtlViewModel>.Register(e => e.TransactionType);

        public TransactionType TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { this.SetProperty(TransactionTypeProperty, value); }
        }

        #endregion
        
        #region BillDtlNo 单据明细号

        [Label("单据明细号")]
        public static readonly Property<string> BillDtlNoProperty = P<LotInHistoryDtlViewModel>.Register(e => e.BillDtlNo);

        public string BillDtlNo
        {
            get { return GetProperty(BillDtlNoProperty); }
            set { this.SetProperty(BillDtlNoProperty, value); }
        }

        #endregion
        
        #region ItemCode 物料编码

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LotInHistoryDtlViewModel>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        #endregion
        
        #region ItemName 物料名称

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LotInHistoryDtlViewModel>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        #endregion
        
        #region SpecificationModel 料品规格

        /// <summary>
        /// Registered caption is 规格型号 even though the region is titled 料品规格; screens use the Label
        /// text.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<LotInHistoryDtlViewModel>.Register(e => e.SpecificationModel);

        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        #endregion
        
        #region Qty 数量

        /// <summary>
        /// Quantity is a decimal, so fractional amounts are kept without floating-point rounding.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<LotInHistoryDtlViewModel>.Register(e => e.Qty);

        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        #endregion
        
        #region LotCode 批次

        /// <summary>
        /// Lot code this history row belongs to; it is the field the report is organised around.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<LotInHistoryDtlViewModel>.Register(e => e.LotCode);

        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        #endregion
        
        #region WorkOrderNo 工单

        [Label("工单")]
        public static readonly Property<string> WorkOrderNoProperty = P<LotInHistoryDtlViewModel>.Register(e => e.WorkOrderNo);

        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        #endregion
        
        #region EnterpriseName 生产部门

        [Label("生产部门")]
        public static readonly Property<string> EnterpriseNameProperty = P<LotInHistoryDtlViewModel>.Register(e => e.EnterpriseName);

        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }

        #endregion
        
        #region ErpOrderNo Erp订单号

        /// <summary>
        /// Caption reads 生产订单, so this is shown as the production order number; ErpOrderLineNo
        /// below carries the line within it.
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ErpOrderNoProperty = P<LotInHistoryDtlViewModel>.Register(e => e.ErpOrderNo);

        public string ErpOrderNo
        {
            get { return GetProperty(ErpOrderNoProperty); }
            set { this.SetProperty(ErpOrderNoProperty, value); }
        }

        #endregion
        
        #region ErpOrderLineNo 生产订单行号

        [Label("生产订单行号")]
        public static readonly Property<string> ErpOrderLineNoProperty = P<LotInHistoryDtlViewModel>.Register(e => e.ErpOrderLineNo);

        public string ErpOrderLineNo
        {
            get { return GetProperty(ErpOrderLineNoProperty); }
            set { this.SetProperty(ErpOrderLineNoProperty, value); }
        }

        #endregion

        #region WarehouseId 仓库Id

        /// <summary>
        /// Nullable double, so a row with no warehouse reads as null rather than zero; code using
        /// it must check HasValue before taking the number.
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double?> WarehouseIdProperty = P<LotInHistoryDtlViewModel>.Register(e => e.WarehouseId);

        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { this.SetProperty(WarehouseIdProperty, value); }
        }

        #endregion

        #region FromWhCode 仓库

        /// <summary>
        /// Warehouse code shown alongside WarehouseId; the two are separate columns and neither is
        /// derived from the other here.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> FromWhCodeProperty = P<LotInHistoryDtlViewModel>.Register(e => e.FromWhCode);

        public string FromWhCode
        {
            get { return GetProperty(FromWhCodeProperty); }
            set { this.SetProperty(FromWhCodeProperty, value); }
        }

        #endregion
        
        #region ErpWarehouseId ERP子库ID

        /// <summary>
        /// Also a nullable double; null means the row carries no ERP sub-inventory id, and
        /// FromErpWhName below holds its display name.
        /// </summary>
        [Label("ERP子库Id")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<LotInHistoryDtlViewModel>.Register(e => e.ErpWarehouseId);

        public double? ErpWarehouseId
        {
            get { return GetProperty(ErpWarehouseIdProperty); }
            set { this.SetProperty(ErpWarehouseIdProperty, value); }
        }

        #endregion
        
		#region FromErpWhName 转出ERP子库名称

		/// <summary>
		/// Display name of the ERP sub-inventory; captioned simply ERP子库.
		/// </summary>
		[Label("ERP子库")]
		public static readonly Property<string> FromErpWhNameProperty = P<LotInHistoryDtlViewModel>.Register(e => e.FromErpWhName);

		public string FromErpWhName
		{
			get { return GetProperty(FromErpWhNameProperty); }
			set { this.SetProperty(FromErpWhNameProperty, value); }
		}

		#endregion

        #region ItemManagerName 物料责任人

        /// <summary>
        /// Region says 物料责任人 while the caption is 物料负责人; the caption is what is displayed.
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<LotInHistoryDtlViewModel>.Register(e => e.ItemManagerName);

        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { this.SetProperty(ItemManagerNameProperty, value); }
        }

        #endregion

        #region OrderType 单据大类

        /// <summary>
        /// Top-level document category as the OrderType enum, while TransactionName below is the
        /// finer category kept as free text.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty = P<LotInHistoryDtlViewModel>.Register(e => e.OrderType);

        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        #endregion
        
        #region TransactionName 单据小类

        /// <summary>
        /// Plain string, so unlike OrderType it is not limited to enum members.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<LotInHistoryDtlViewModel>.Register(e => e.TransactionName);

        public string TransactionName
        {
            get { return GetProperty(TransactionNameProperty); }
            set { this.SetProperty(TransactionNameProperty, value); }
        }

        #endregion

        #region WoProductModel 工单表产品型号

		/// <summary>
		/// Product model taken from the work order, captioned 产品规格; it is distinct from
		/// SpecificationModel, which describes the item.
		/// </summary>
		[Label("产品规格")]
		public static readonly Property<string> WoProductModelProperty = P<LotInHistoryDtlViewModel>.Register(e => e.WoProductModel);

		public string WoProductModel
		{
			get { return GetProperty(WoProductModelProperty); }
			set { this.SetProperty(WoProductModelProperty, value); }
		}

        #endregion
        
        #region CreateDate 创建时间

        /// <summary>
        /// CreateDate and UpdateDate are non-nullable DateTime, so a missing value cannot be told
        /// apart from a real date by a null check.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<LotInHistoryDtlViewModel>.Register(e => e.CreateDate);

        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        #endregion
        
        #region CreateByName 创建人

        /// <summary>
        /// Creator and updater are kept as names, not ids, so the report can show them without a
        /// further lookup.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<LotInHistoryDtlViewModel>.Register(e => e.CreateByName);

        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { this.SetProperty(CreateByNameProperty, value); }
        }

        #endregion
        
        #region UpdateDate 修改时间

        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<LotInHistoryDtlViewModel>.Register(e => e.UpdateDate);

        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }

        #endregion
        
        #region UpdateByName 修改人

        [Label("修改人")]
        public static readonly Property<string> UpdateByNameProperty = P<LotInHistoryDtlViewModel>.Register(e => e.UpdateByName);

        public string UpdateByName
        {
            get { return GetProperty(UpdateByNameProperty); }
            set { this.SetProperty(UpdateByNameProperty, value); }
        }

        #endregion

    }
    
    /// <summary>
    /// Internal, so only this assembly sees the configuration; it supplies the mapping metadata for
    /// LotInHistoryDtlViewModel through the EntityConfig base.
    /// </summary>
    internal class LotInHistoryDtlViewModelConfig : EntityConfig<LotInHistoryDtlViewModel>
    {
        /// <summary>
        /// Override where the entity's metadata is set up; the three calls below act on the same
        /// Meta object.
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapView targets a database view, not a table, and MapAllProperties is chained on its
            // result so every registered descriptor above is mapped against that view; a new
            // property needs a matching column in LOT_IN_HISTORY_DTL_VIEW.
            Meta.MapView("LOT_IN_HISTORY_DTL_VIEW").MapAllProperties();
            // Enables the framework's phantom support for this entity.
            Meta.EnablePhantoms();
            // Enables inventory-organization handling for this entity in the same metadata.
            Meta.EnableInvOrg();
        }
    }
}
