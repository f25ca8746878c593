/*
 * Describes one line of a sales order as a child entity whose parent reference points at
 * SaleOrder. Lines are therefore reached through SaleOrder.SaleOrderDetailList, or queried by the
 * order's code and a line number. Each field is a registered managed property. Item and unit are
 * id-plus-reference pairs, and the item code is a read-only view through the item. The approval
 * state uses the LineState enum, and the config maps everything to the table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.SO.SaleOrders
{
    /// <summary>
    /// 销售订单明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("销售订单明细")]
    public class SaleOrderDetail : DataEntity
    {
        /// <summary>
        /// Registered as ReferenceType.Parent, which ties the line to the SaleOrder that owns the
        /// list. The getter casts to a non-nullable double, so every line is expected to belong to
        /// an order.
        /// </summary>
        public static readonly IRefIdProperty SaleOrderIdProperty = P<SaleOrderDetail>.RegisterRefId(e => e.SaleOrderId, ReferenceType.Parent);
        public double SaleOrderId
        {
            get { return (double)GetRefId(SaleOrderIdProperty); }
            set { SetRefId(SaleOrderIdProperty, value); }
        }

        /// <summary>
        /// Navigation that GetSaleOrderDetialQty filters on, through p.SaleOrder.Code.
        /// </summary>
        public static readonly RefEntityProperty<SaleOrder> SaleOrderProperty = P<SaleOrderDetail>.RegisterRef(e => e.SaleOrder, SaleOrderIdProperty);
        /// <summary>
        /// 销售订单
        /// </summary>
        public SaleOrder SaleOrder
        {
            get { return GetRefEntity(SaleOrderProperty); }
            set { SetRefEntity(SaleOrderProperty, value); }
        }

        /// <summary>
        /// The line number is a string, compared exactly. Together with the order code it picks the
        /// line whose quantity GetSaleOrderDetialQty returns.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<SaleOrderDetail>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// Holds the approval state as a LineState value, with 0 for unapproved and 1 for approved.
        /// </summary>
        [Label("行状态")]
        public static readonly Property<LineState> LineStateProperty = P<SaleOrderDetail>.Register(e => e.LineState);
        public LineState LineState
        {
            get { return GetProperty(LineStateProperty); }
            set { SetProperty(LineStateProperty, value); }
        }

        [Label("订单类别")]
        public static readonly Property<string> OrderCategoryProperty = P<SaleOrderDetail>.Register(e => e.OrderCategory);
        public string OrderCategory
        {
            get { return GetProperty(OrderCategoryProperty); }
            set { SetProperty(OrderCategoryProperty, value); }
        }

        /// <summary>
        /// Quantity already shipped against this line, kept separate from the ordered Qty.
        /// </summary>
        [Label("已出货数量")]
        public static readonly Property<decimal> IssuedQuantityProperty = P<SaleOrderDetail>.Register(e => e.IssuedQuantity);
        public decimal IssuedQuantity
        {
            get { return GetProperty(IssuedQuantityProperty); }
            set { SetProperty(IssuedQuantityProperty, value); }
        }

        /// <summary>
        /// The getter casts to a non-nullable double, so the item reference is treated as required.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SaleOrderDetail>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<SaleOrderDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Read-only value taken from Item.Code. It is filled when the line is loaded with view
        /// properties.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SaleOrderDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Unlike the item, the unit is optional, because the nullable id accessors allow it to be
        /// empty.
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<SaleOrderDetail>.RegisterRefId(e => e.UnitId);
        public double? UnitId
        {
            get { return GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }

        public static readonly RefEntityProperty<Unit> UnitProperty = P<SaleOrderDetail>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// Ordered quantity as a decimal. GetSaleOrderDetialQty returns it, or 0 when no line
        /// matches.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<SaleOrderDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }

    /// <summary>
    /// 销售订单行状态
    /// </summary>
    public enum LineState
    {
        /// <summary>
        /// Each label gives a state's display text, and the explicit values 0 and 1 fix each
        /// state's number.
        /// </summary>
        [Label("未审核")]
        Unapproved = 0,
        [Label("已审核")]
        Approved = 1,
    }

    /// <summary>
    /// Maps SaleOrderDetail to its table, including every registered property.
    /// </summary>
    internal class SaleOrderDetailConfig : EntityConfig<SaleOrderDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
