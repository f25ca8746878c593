/*
 * Defines a serializable root entity, keyed by a double identity, that carries one row of
 * shipping-notice detail: a line number, the item's id, code, name and specification, a line
 * state, a delivery time, several quantities, and the numbers of related sales, outbound and
 * packing documents. Each public property has a matching static Property descriptor registered
 * through P<ShippingNoticeDetailViewModel>.Register. Its getter and setter call GetProperty and
 * SetProperty with that descriptor instead of using a backing field, so the values live in the
 * base Entity's property storage. The class has no logic of its own and only shapes the data for
 * whatever code fills and reads it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan.ShippingNoticePlans;

namespace CYVIVO.ShipPlan.ShippingNotices.Model
{
    /// <summary>
    /// 发货通知明细
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ShippingNoticeDetailViewModel : Entity<double>
    {
        #region property

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<int> LineNoProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.LineNo);
        /// <summary>
        /// LineNo is an int, unlike ShippingOrderLineNo further down, which is text. The static
        /// descriptor above is initialized before any instance exists, so this accessor can rely on
        /// it.
        /// </summary>
        public int LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 物料编号
        /// </summary>
        [Label("物料编号")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemCode is stored independently of ItemId at the end of the class, and nothing here
        /// checks that the two describe the same item.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<LineState> LineStateProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.LineState);
        /// <summary>
        /// LineState is not nullable, so a row always holds some LineState value, whereas
        /// DeliveryDate below can be null.
        /// </summary>
        public LineState LineState
        {
            get { return GetProperty(LineStateProperty); }
            set { SetProperty(LineStateProperty, value); }
        }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<System.DateTime?> DeliveryDateProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.DeliveryDate);
        /// <summary>
        /// Being nullable, DeliveryDate can represent a row with no shipping time as null rather
        /// than as a sentinel date.
        /// </summary>
        public System.DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// 销售数量
        /// </summary>
        [Label("销售数量")]
        public static readonly Property<decimal> SaleOutQtyProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.SaleOutQty);
        /// <summary>
        /// SaleOutQty, OutVmQty, CancelQty and ShippingQty are non-nullable decimals, so code
        /// reading them needs no null check. PickingQty and RePackingNum are nullable and do need
        /// one.
        /// </summary>
        public decimal SaleOutQty
        {
            get { return GetProperty(SaleOutQtyProperty); }
            set { SetProperty(SaleOutQtyProperty, value); }
        }

        /// <summary>
        /// 出库数量
        /// </summary>
        [Label("出库数量")]
        public static readonly Property<decimal> OutVmQtyProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.OutVmQty);
        public decimal OutVmQty
        {
            get { return GetProperty(OutVmQtyProperty); }
            set { SetProperty(OutVmQtyProperty, value); }
        }

        /// <summary>
        /// 取消数量
        /// </summary>
        [Label("取消数量")]
        public static readonly Property<decimal> CancelQtyProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.CancelQty);
        public decimal CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { SetProperty(CancelQtyProperty, value); }
        }

        /// <summary>
        /// 拣货数量
        /// </summary>
        [Label("拣货数量")]
        public static readonly Property<decimal?> PickingQtyProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.PickingQty);
        /// <summary>
        /// PickingQty is nullable, so arithmetic on it follows C# lifted-operator rules. For
        /// example, PickingQty + 5 yields null rather than 5 when PickingQty is null, and
        /// PickingQty &gt; 0 is false in that case.
        /// </summary>
        public decimal? PickingQty
        {
            get { return GetProperty(PickingQtyProperty); }
            set { SetProperty(PickingQtyProperty, value); }
        }

        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.ShippingQty);
        /// <summary>
        /// ShippingQty is stored as its own value. Nothing in this class derives it from the other
        /// quantities, so keeping it consistent with SaleOutQty or CancelQty is up to the code that
        /// sets it.
        /// </summary>
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }
        /// <summary>
        /// 销售出库单
        /// </summary>
        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.ShippingOrderNo);
        /// <summary>
        /// ShippingOrderNo and SaleOrderNo hold document numbers as text, separate from the numeric
        /// ShippingOrderDetailId below.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 装箱单号
        /// </summary>
        [Label("装箱单号")]
        public static readonly Property<string> RePackingNoProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.RePackingNo);
        public string RePackingNo
        {
            get { return GetProperty(RePackingNoProperty); }
            set { SetProperty(RePackingNoProperty, value); }
        }

        /// <summary>
        /// 装箱数量
        /// </summary>
        [Label("装箱数量")]
        public static readonly Property<decimal?> RePackingNumProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.RePackingNum);
        /// <summary>
        /// RePackingNum is nullable like PickingQty, so a row with no packing count reads null
        /// rather than 0.
        /// </summary>
        public decimal? RePackingNum
        {
            get { return GetProperty(RePackingNumProperty); }
            set { SetProperty(RePackingNumProperty, value); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.SaleOrderNo);
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
            set { SetProperty(SaleOrderNoProperty, value); }
        }

        /// <summary>
        /// 销售订单行号
        /// </summary>
        [Label("销售订单行号")]
        public static readonly Property<string> ShippingOrderLineNoProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.ShippingOrderLineNo);
        /// <summary>
        /// ShippingOrderLineNo is a string, so ordinal comparison is textual: "10" sorts before
        /// "9", unlike the int LineNo.
        /// </summary>
        public string ShippingOrderLineNo
        {
            get { return GetProperty(ShippingOrderLineNoProperty); }
            set { SetProperty(ShippingOrderLineNoProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<int?> MarkValProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.MarkVal);
        /// <summary>
        /// MarkVal is a nullable int that nothing in this class reads or sets.
        /// </summary>
        public int? MarkVal
        {
            get { return GetProperty(MarkValProperty); }
            set { SetProperty(MarkValProperty, value); }
        }
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<double?> ShippingOrderDetailIdProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.ShippingOrderDetailId);
        /// <summary>
        /// ShippingOrderDetailId uses the same double type as this entity's Entity&lt;double&gt;
        /// key, and null means no value has been set.
        /// </summary>
        public double? ShippingOrderDetailId
        {
            get { return GetProperty(ShippingOrderDetailIdProperty); }
            set { SetProperty(ShippingOrderDetailIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<ShippingNoticeDetailViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// ItemId is a non-nullable double and a plain value property. It is not registered as a
        /// reference the way CustomerId is in the criteria class, so no related entity is loaded
        /// through it.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        #endregion property
    }
}
