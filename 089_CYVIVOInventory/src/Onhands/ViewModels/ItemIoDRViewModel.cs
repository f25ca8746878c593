/*
 * Defines the columns of the item receipt/issue/balance detail report. Every column is a managed
 * property registered on this type with a Label and reached through GetProperty and SetProperty.
 * Every value-type column is nullable, so a cell can stay empty. Descriptive fields are copied
 * text rather than references, and four decimal columns hold the opening, receipt, issue and
 * balance figures. ItemIoDRPageViewModel derives from this class and reuses every column, while
 * ConditionQueryType ties this type to ItemIoDRViewModelCriteria.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 物料收发存明细报表：每个物料一行期初，其后每笔交易一行（结存逐笔累计）
    /// </summary>
    [Serializable, RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(ItemIoDRViewModelCriteria))]
    public class ItemIoDRViewModel : CYVIVO.Domain.ViewModel
    {
        #region "PropertyDefine"

        /// <summary>
        /// Nullable, so a row can carry no transaction time without a placeholder date.
        /// </summary>
        [Label("交易时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> TransactionDateProperty = P<ItemIoDRViewModel>.Register(e => e.TransactionDate);
        /// <summary>
        /// 交易时间
        /// </summary>
        public DateTime? TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Item code, name, specification and unit are text for display. With no item id column, a
        /// row cannot be tied back to its item from this model alone.
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<String> ItemCodeProperty = P<ItemIoDRViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<String> ItemNameProperty = P<ItemIoDRViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("物料规格")]
        public static readonly CYVIVO.Domain.Property<String> SpecificationsProperty = P<ItemIoDRViewModel>.Register(e => e.Specifications);
        /// <summary>
        /// 物料规格
        /// </summary>
        public String Specifications
        {
            get { return GetProperty(SpecificationsProperty); }
            set { SetProperty(SpecificationsProperty, value); }
        }

        /// <summary>
        /// Holds the stock unit's name; the quantity columns on the row are read in that unit.
        /// </summary>
        [Label("库存单位")]
        public static readonly CYVIVO.Domain.Property<String> UnitNameProperty = P<ItemIoDRViewModel>.Register(e => e.UnitName);
        /// <summary>
        /// 库存单位
        /// </summary>
        public String UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// Bill number and line number are both strings, so line numbers order as text, for
        /// instance "10" before "9".
        /// </summary>
        [Label("单据号")]
        public static readonly CYVIVO.Domain.Property<String> BillNoProperty = P<ItemIoDRViewModel>.Register(e => e.BillNo);
        /// <summary>
        /// 单据号
        /// </summary>
        public String BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        [Label("单据行号")]
        public static readonly CYVIVO.Domain.Property<String> BillLineNoProperty = P<ItemIoDRViewModel>.Register(e => e.BillLineNo);
        /// <summary>
        /// 单据行号
        /// </summary>
        public String BillLineNo
        {
            get { return GetProperty(BillLineNoProperty); }
            set { SetProperty(BillLineNoProperty, value); }
        }

        /// <summary>
        /// Uses the same CYVIVO.Core.Enums.OrderType as the OrderType condition on
        /// ItemIoDRPageViewModelCriteria, so a row value and that filter are the same enum.
        /// </summary>
        [Label("单据类型")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Core.Enums.OrderType?> OrderTypeProperty = P<ItemIoDRViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// 单据类型
        /// </summary>
        public CYVIVO.Core.Enums.OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// TransactionName is free text, while TransactionType below is the enum from
        /// CYVIVO.Inventory.Transactions. Both sit on the row, and nothing here keeps them in
        /// agreement.
        /// </summary>
        [Label("交易类别")]
        public static readonly CYVIVO.Domain.Property<String> TransactionNameProperty = P<ItemIoDRViewModel>.Register(e => e.TransactionName);
        /// <summary>
        /// 交易类别
        /// </summary>
        public String TransactionName
        {
            get { return GetProperty(TransactionNameProperty); }
            set { SetProperty(TransactionNameProperty, value); }
        }

        [Label("交易类型")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Inventory.Transactions.TransactionType?> TransactionTypeProperty = P<ItemIoDRViewModel>.Register(e => e.TransactionType);
        /// <summary>
        /// 交易类型
        /// </summary>
        public CYVIVO.Inventory.Transactions.TransactionType? TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        /// <summary>
        /// Opening, receipt, issue and balance are nullable decimals, so a cell with no figure
        /// stays blank instead of showing 0.
        /// </summary>
        [Label("期初")]
        public static readonly CYVIVO.Domain.Property<Decimal?> OpeningInvQtyProperty = P<ItemIoDRViewModel>.Register(e => e.OpeningInvQty);
        /// <summary>
        /// 期初
        /// </summary>
        public Decimal? OpeningInvQty
        {
            get { return GetProperty(OpeningInvQtyProperty); }
            set { SetProperty(OpeningInvQtyProperty, value); }
        }

        [Label("收入")]
        public static readonly CYVIVO.Domain.Property<Decimal?> ReceiveQtyProperty = P<ItemIoDRViewModel>.Register(e => e.ReceiveQty);
        /// <summary>
        /// 收入
        /// </summary>
        public Decimal? ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
            set { SetProperty(ReceiveQtyProperty, value); }
        }

        [Label("发出")]
        public static readonly CYVIVO.Domain.Property<Decimal?> ShipmentQtyProperty = P<ItemIoDRViewModel>.Register(e => e.ShipmentQty);
        /// <summary>
        /// 发出
        /// </summary>
        public Decimal? ShipmentQty
        {
            get { return GetProperty(ShipmentQtyProperty); }
            set { SetProperty(ShipmentQtyProperty, value); }
        }

        /// <summary>
        /// The balance runs forward row by row: an opening of 100, then a receipt of 20, gives 120,
        /// and a following issue of 5 gives 115. This class only stores the figure.
        /// </summary>
        [Label("结存")]
        public static readonly CYVIVO.Domain.Property<Decimal?> BalanceQtyProperty = P<ItemIoDRViewModel>.Register(e => e.BalanceQty);
        /// <summary>
        /// 结存
        /// </summary>
        public Decimal? BalanceQty
        {
            get { return GetProperty(BalanceQtyProperty); }
            set { SetProperty(BalanceQtyProperty, value); }
        }

        /// <summary>
        /// Warehouse and location each appear as a code and a name, with no ids.
        /// </summary>
        [Label("仓库编码")]
        public static readonly CYVIVO.Domain.Property<String> WarehouseCodeProperty = P<ItemIoDRViewModel>.Register(e => e.WarehouseCode);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public String WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        [Label("仓库名称")]
        public static readonly CYVIVO.Domain.Property<String> WarehouseNameProperty = P<ItemIoDRViewModel>.Register(e => e.WarehouseName);
        /// <summary>
        /// 仓库名称
        /// </summary>
        public String WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        [Label("库位编码")]
        public static readonly CYVIVO.Domain.Property<String> LocationCodeProperty = P<ItemIoDRViewModel>.Register(e => e.LocationCode);
        /// <summary>
        /// 库位编码
        /// </summary>
        public String LocationCode
        {
            get { return GetProperty(LocationCodeProperty); }
            set { SetProperty(LocationCodeProperty, value); }
        }

        [Label("库位名称")]
        public static readonly CYVIVO.Domain.Property<String> LocationNameProperty = P<ItemIoDRViewModel>.Register(e => e.LocationName);
        /// <summary>
        /// 库位名称
        /// </summary>
        public String LocationName
        {
            get { return GetProperty(LocationNameProperty); }
            set { SetProperty(LocationNameProperty, value); }
        }

        /// <summary>
        /// A text column kept apart from the warehouse code and name above.
        /// </summary>
        [Label("ERP子库")]
        public static readonly CYVIVO.Domain.Property<String> ErpWarehouseNameProperty = P<ItemIoDRViewModel>.Register(e => e.ErpWarehouseName);
        /// <summary>
        /// ERP子库
        /// </summary>
        public String ErpWarehouseName
        {
            get { return GetProperty(ErpWarehouseNameProperty); }
            set { SetProperty(ErpWarehouseNameProperty, value); }
        }

        /// <summary>
        /// LotCode and ProductionLot are distinct columns, so one row can show both.
        /// </summary>
        [Label("批次号")]
        public static readonly CYVIVO.Domain.Property<String> LotCodeProperty = P<ItemIoDRViewModel>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public String LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("生产批次")]
        public static readonly CYVIVO.Domain.Property<String> ProductionLotProperty = P<ItemIoDRViewModel>.Register(e => e.ProductionLot);
        /// <summary>
        /// 生产批次
        /// </summary>
        public String ProductionLot
        {
            get { return GetProperty(ProductionLotProperty); }
            set { SetProperty(ProductionLotProperty, value); }
        }

        /// <summary>
        /// Holds the creator's display name as text, not a user id.
        /// </summary>
        [Label("创建人")]
        public static readonly CYVIVO.Domain.Property<String> CreateByNameProperty = P<ItemIoDRViewModel>.Register(e => e.CreateByName);
        /// <summary>
        /// 创建人
        /// </summary>
        public String CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }

        #endregion
    }
}
