/*
 * Defines a persisted row entity and the configuration that maps it to a database table. The row
 * stores a line number, a reference to an item, several nullable quantities, a reference to a
 * purchase order detail, a lot code and a non-nullable returned quantity. The read-only view
 * properties ItemCode, ItemName, Unit and Quantity are not set on the row. They are read through
 * the two references, so they follow whatever item and order detail the ids point at.
 * PurchaseOutsourcingDetailConfig maps all properties to PO_OUTSOURCING_DTL and gives ActualRetQty
 * a column default.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.MetaModel;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// 委外明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("委外明细")]
    public class PurchaseOutsourcingDetail : DataEntity
    {
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PurchaseOutsourcingDetail>.Register(e => e.LineNo);
        /// <summary>
        /// There is no backing field. Reads and writes go through the static LineNoProperty
        /// registration, which is the pattern every property in this class follows.
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PurchaseOutsourcingDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Association);
        /// <summary>
        /// The id is registered as a double and the getter casts the stored reference id back to
        /// double. ItemProperty is registered against this same id property, so setting either one
        /// describes the same item link.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Binds the Item entity to ItemIdProperty, which makes the id and the loaded entity two
        /// views of one reference.
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<PurchaseOutsourcingDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal?> RequiredQtyProperty = P<PurchaseOutsourcingDetail>.Register(e => e.RequiredQty);
        /// <summary>
        /// The quantities are nullable, so an unset value stays distinct from zero. No getter here
        /// derives one quantity from another; UnissuedQty, for example, is stored as given and not
        /// computed from RequiredQty and SendQty.
        /// </summary>
        public decimal? RequiredQty
        {
            get { return GetProperty(RequiredQtyProperty); }
            set { SetProperty(RequiredQtyProperty, value); }
        }

        /// <summary>
        /// 已发数量
        /// </summary>
        [Label("已发数量")]
        public static readonly Property<decimal?> SendQtyProperty = P<PurchaseOutsourcingDetail>.Register(e => e.SendQty);
        public decimal? SendQty
        {
            get { return GetProperty(SendQtyProperty); }
            set { SetProperty(SendQtyProperty, value); }
        }

        /// <summary>
        /// 未发数量
        /// </summary>
        [Label("未发数量")]
        public static readonly Property<decimal?> UnissuedQtyProperty = P<PurchaseOutsourcingDetail>.Register(e => e.UnissuedQty);
        public decimal? UnissuedQty
        {
            get { return GetProperty(UnissuedQtyProperty); }
            set { SetProperty(UnissuedQtyProperty, value); }
        }

        /// <summary>
        /// 应发数量
        /// </summary>
        [Label("应发数量")]
        public static readonly Property<decimal?> PayableQtyProperty = P<PurchaseOutsourcingDetail>.Register(e => e.PayableQty);
        public decimal? PayableQty
        {
            get { return GetProperty(PayableQtyProperty); }
            set { SetProperty(PayableQtyProperty, value); }
        }

        /// <summary>
        /// 未到货数
        /// </summary>
        [Label("未到货数")]
        public static readonly Property<decimal?> QuantityNotQtyProperty = P<PurchaseOutsourcingDetail>.Register(e => e.QuantityNotQty);
        public decimal? QuantityNotQty
        {
            get { return GetProperty(QuantityNotQtyProperty); }
            set { SetProperty(QuantityNotQtyProperty, value); }
        }

        /// <summary>
        /// 采购订单明细
        /// </summary>
        [Label("采购订单明细")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<PurchaseOutsourcingDetail>.RegisterRefId<double>(e => e.PurchaseOrderDetailId, ReferenceType.Normal);
        /// <summary>
        /// Registered with ReferenceType.Normal, whereas the item link uses
        /// ReferenceType.Association. The Quantity view property reads through this reference.
        /// </summary>
        public double PurchaseOrderDetailId
        {
            get { return (double)GetRefId(PurchaseOrderDetailIdProperty); }
            set { SetRefId(PurchaseOrderDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<PurchaseOutsourcingDetail>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
        public PurchaseOrderDetail PurchaseOrderDetail
        {
            get { return GetRefEntity(PurchaseOrderDetailProperty); }
            set { SetRefEntity(PurchaseOrderDetailProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<PurchaseOutsourcingDetail>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// 实际退料量
        /// </summary>
        [Label("实际退料量")]
        public static readonly Property<decimal> ActualRetQtyProperty = P<PurchaseOutsourcingDetail>.Register(e => e.ActualRetQty);

        /// <summary>
        /// Unlike the other quantities, this one is a non-nullable decimal, and the config gives
        /// its column a default value of 0.
        /// </summary>
        public decimal ActualRetQty
        {
            get { return GetProperty(ActualRetQtyProperty); }
            set { SetProperty(ActualRetQtyProperty, value); }
        }


        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurchaseOutsourcingDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// This is a view property built with RegisterView and p.Item.Code. It has no setter, and
        /// its value follows whichever item ItemId points at.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurchaseOutsourcingDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<PurchaseOutsourcingDetail>.RegisterView(e => e.Unit, p => p.Item.Unit.Name);
        /// <summary>
        /// Reads two references deep, from Item to its Unit and then to the unit's Name, so it
        /// depends on both links being present.
        /// </summary>
        public string Unit
        {
            get { return GetProperty(UnitProperty); }
        }

        /// <summary>
        /// 采购数量
        /// </summary>
        [Label("采购数量")]
        public static readonly Property<decimal> QuantityProperty = P<PurchaseOutsourcingDetail>.RegisterView(e => e.Quantity, p => p.PurchaseOrderDetail.Quantity);
        /// <summary>
        /// Taken from the linked PurchaseOrderDetail's Quantity rather than stored on this row.
        /// Changing PurchaseOrderDetailId therefore changes this value.
        /// </summary>
        public decimal Quantity
        {
            get { return GetProperty(QuantityProperty); }
        }
    }

    /// <summary>
    /// Supplies the metadata for the entity. MapAllProperties maps the registered properties to the
    /// table in one call, and the next line adjusts a single column afterward.
    /// </summary>
    internal class PurchaseOutsourcingDetailConfig : EntityConfig<PurchaseOutsourcingDetail>
    {
        protected override void ConfigMeta()
        {
            //设置主表
            this.Meta.MapTable("PO_OUTSOURCING_DTL").MapAllProperties();
            // Sets a default of 0 for the ActualRetQty column, matching that property's
            // non-nullable decimal type.
            this.Meta.Property(PurchaseOutsourcingDetail.ActualRetQtyProperty).ColumnMeta.DefaultValue=0;
            this.Meta.EnablePhantoms();
        }
    }
}
