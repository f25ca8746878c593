/*
 * Defines the stored monthly stock balance row. Each record carries an account period, warehouse,
 * item, storer code and order type, together with opening, movement and ending quantities and the
 * date it was produced. Warehouse and item are held as non-nullable references by id. Their codes
 * and the item name are read-only view properties that follow those references rather than stored
 * copies. MonthlyBalanceConfig maps the entity and its properties to a table.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Statistics.MonthlyBalances
{
    /// <summary>
    /// 库存月结：按账期、仓库、物料、单据类型记录期初、发生和期末数量
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库存月结")]
    public class MonthlyBalance : DataEntity
    {
        /// <summary>
        /// 账期
        /// </summary>
        [Label("账期")]
        public static readonly Property<string> AccountPeriodProperty = P<MonthlyBalance>.Register(e => e.AccountPeriod);
        /// <summary>
        /// A free-form string with no format check here, so a query matching it must use the same
        /// text that the writing code stores.
        /// </summary>
        public string AccountPeriod
        {
            get { return GetProperty(AccountPeriodProperty); }
            set { SetProperty(AccountPeriodProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<MonthlyBalance>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// A non-nullable double read with GetRefId rather than the nullable variant, so every
        /// balance row carries a warehouse id.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Shares WarehouseIdProperty with WarehouseId. Assigning the entity sets the id, and
        /// assigning the id changes which warehouse this resolves to.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<MonthlyBalance>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<MonthlyBalance>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// Getter only: the value comes from Warehouse.Code through the view registration, so it
        /// follows the referenced warehouse and cannot be set on the balance.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<MonthlyBalance>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Same non-nullable pattern as WarehouseId. ItemCode and ItemName below both read through
        /// this reference, in the same way as ItemCode reads Item.Code.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<MonthlyBalance>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MonthlyBalance>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MonthlyBalance>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<MonthlyBalance>.Register(e => e.StorerCode);
        /// <summary>
        /// A plain string code rather than a reference, so no storer entity is registered or loaded
        /// for it.
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<MonthlyBalance>.Register(e => e.OrderType);
        /// <summary>
        /// Typed with the OrderType enum from CYVIVO.Core.Enums. The class summary lists it beside
        /// period, warehouse and item as something each record is kept by.
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 期初库存
        /// </summary>
        [Label("期初库存")]
        public static readonly Property<decimal> OpeningInvQtyProperty = P<MonthlyBalance>.Register(e => e.OpeningInvQty);
        /// <summary>
        /// Decimal quantities. Nothing in this class derives EndingInvQty from OpeningInvQty and
        /// Qty, so the code that writes a row must set all three itself.
        /// </summary>
        public decimal OpeningInvQty
        {
            get { return GetProperty(OpeningInvQtyProperty); }
            set { SetProperty(OpeningInvQtyProperty, value); }
        }

        /// <summary>
        /// 发生数量
        /// </summary>
        [Label("发生数量")]
        public static readonly Property<decimal> QtyProperty = P<MonthlyBalance>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 期末库存
        /// </summary>
        [Label("期末库存")]
        public static readonly Property<decimal> EndingInvQtyProperty = P<MonthlyBalance>.Register(e => e.EndingInvQty);
        public decimal EndingInvQty
        {
            get { return GetProperty(EndingInvQtyProperty); }
            set { SetProperty(EndingInvQtyProperty, value); }
        }

        /// <summary>
        /// 生成日期
        /// </summary>
        [Label("生成日期")]
        public static readonly Property<DateTime> GenerationDateProperty = P<MonthlyBalance>.Register(e => e.GenerationDate);
        /// <summary>
        /// Records when the row was produced, separately from AccountPeriod, which names the period
        /// the quantities belong to.
        /// </summary>
        public DateTime GenerationDate
        {
            get { return GetProperty(GenerationDateProperty); }
            set { SetProperty(GenerationDateProperty, value); }
        }
    }

    internal class MonthlyBalanceConfig : EntityConfig<MonthlyBalance>
    {
        protected override void ConfigMeta()
        {
            // Maps MonthlyBalance to its table and each registered property to a column, with no
            // per-column setup here.
            Meta.MapTable().MapAllProperties();
        }
    }
}
