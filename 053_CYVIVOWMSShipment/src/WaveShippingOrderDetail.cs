/*
 * Describes one row linking a wave plan to a shipping order detail line. It is a child entity, and
 * its WavePlanId reference is registered as the parent link. Only a few values are stored on the
 * row itself: its own line number, the referenced ids, the shipping order id, and the sow and
 * unsow quantities. Every other property is registered as a view, whose lambda path reads through
 * ShippingOrderDetail, WaveShippingOrder or WavePlan and which has a getter only. Those values
 * therefore change on the referenced records, not here.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次-发运单明细
    /// </summary>
    [Serializable, ChildEntity, Label("波次计划发运单明细")]
    public class WaveShippingOrderDetail : DataEntity
    {

        #region 行号

        /// <summary>
        /// 行号属性定义
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<WaveShippingOrderDetail>.Register(e => e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Stored on this row and separate from DetailLineNo further down, which instead shows
            // the line number of the referenced ShippingOrderDetail.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        #endregion 行号

        #region ShippingOrderDetailId

        /// <summary>
        /// ShippingOrderDetailId属性定义
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<WaveShippingOrderDetail>.RegisterRefId<double>(e => e.ShippingOrderDetailId);

        /// <summary>
        /// ShippingOrderDetailId
        /// </summary>
        public double ShippingOrderDetailId
        {
            // GetRefId returns the key untyped, and the cast unboxes it to double. This matches
            // the RegisterRefId<double> registration, so the cast and the registration have to
            // change together.
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            // This key is the one ShippingOrderDetailProperty was registered against, so the
            // ShippingOrderDetail navigation below resolves from the value written here.
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        #endregion ShippingOrderDetailId

        #region ShippingOrderDetail

        /// <summary>
        /// ShippingOrderDetail属性定义
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty = P<WaveShippingOrderDetail>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);

        /// <summary>
        /// ShippingOrderDetail
        /// </summary>
        public ShippingOrderDetail ShippingOrderDetail
        {
            // Resolved through ShippingOrderDetailIdProperty. Most view properties in this class
            // start their path from this reference, so they all follow whichever detail it points
            // to.
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        #endregion ShippingOrderDetail

        #region 发运单Id

        /// <summary>
        /// 发运单Id属性定义
        /// </summary>
        [Label("发运单Id")]
        public static readonly Property<double> ShippingOrderIdProperty = P<WaveShippingOrderDetail>.Register(e => e.ShippingOrderId);

        /// <summary>
        /// 发运单Id
        /// </summary>
        public double ShippingOrderId
        {
            // Unlike the reference ids, this is a plain double property with no navigation.
            // Nothing in this class keeps it matched to the shipping order of ShippingOrderDetail,
            // so whoever fills the row sets both.
            get { return GetProperty(ShippingOrderIdProperty); }
            set { SetProperty(ShippingOrderIdProperty, value); }
        }

        #endregion 发运单Id

        #region WaveShippingOrderId

        /// <summary>
        /// 波次发运单Id属性定义
        /// </summary>
        [Label("属性名")]
        public static readonly IRefIdProperty WaveShippingOrderIdProperty = P<WaveShippingOrderDetail>.RegisterRefId<double>(e => e.WaveShippingOrderId);

        /// <summary>
        /// 波次发运单Id
        /// </summary>
        public double WaveShippingOrderId
        {
            // Uses the same unboxing cast as the other reference ids. This key backs the
            // WaveShippingOrder navigation and, through it, the GridNum view.
            get { return (double)GetRefId(WaveShippingOrderIdProperty); }
            set { SetRefId(WaveShippingOrderIdProperty, value); }
        }

        #endregion WaveShippingOrderId

        #region WaveShippingOrder

        /// <summary>
        /// WaveShippingOrder属性定义
        /// </summary>
        public static readonly RefEntityProperty<WaveShippingOrder> WaveShippingOrderProperty = P<WaveShippingOrderDetail>.RegisterRef(e => e.WaveShippingOrder, WaveShippingOrderIdProperty);

        /// <summary>
        /// WaveShippingOrder
        /// </summary>
        public WaveShippingOrder WaveShippingOrder
        {
            // Only GridNum reads through this reference; every other view goes through
            // ShippingOrderDetail or WavePlan.
            get { return GetRefEntity(WaveShippingOrderProperty); }
            set { SetRefEntity(WaveShippingOrderProperty, value); }
        }

        #endregion WaveShippingOrder

        #region WavePlan

        /// <summary>
        /// WavePlanId属性定义
        /// </summary>
        public static readonly IRefIdProperty WavePlanIdProperty = P<WaveShippingOrderDetail>.RegisterRefId<double>(e => e.WavePlanId, ReferenceType.Parent);

        /// <summary>
        /// WavePlanId
        /// </summary>
        public double WavePlanId
        {
            // WavePlanIdProperty is the only reference id in this class registered with
            // ReferenceType.Parent. Together with the ChildEntity attribute on the class, this
            // marks WavePlan as the parent link, while the other two references are plain ones.
            get { return (double)GetRefId(WavePlanIdProperty); }
            set { SetRefId(WavePlanIdProperty, value); }
        }

        /// <summary>
        /// WavePlan属性定义
        /// </summary>
        public static readonly RefEntityProperty<WavePlan> WavePlanProperty = P<WaveShippingOrderDetail>.RegisterRef(e => e.WavePlan, WavePlanIdProperty);

        /// <summary>
        /// WavePlan
        /// </summary>
        public WavePlan WavePlan
        {
            // Resolved from WavePlanId; the WavePlanCode view at the end of the class reads its
            // Code through this reference.
            get { return GetRefEntity(WavePlanProperty); }
            set { SetRefEntity(WavePlanProperty, value); }
        }
        #endregion WavePlan

        #region 播种数
        /// <summary>
        /// 播种数属性定义。
        /// </summary>
        [Label("播种数")]
        public static readonly Property<decimal> SowQtyProperty = P<WaveShippingOrderDetail>.Register(e => e.SowQty);
        /// <summary>
        /// 播种数
        /// </summary>
        public decimal SowQty
        {
            // Stored on the row rather than derived; nothing here computes it from ExpectQty or
            // any of the detail quantities.
            get { return this.GetProperty(SowQtyProperty); }
            set { this.SetProperty(SowQtyProperty, value); }
        }

        #endregion 播种数

        #region 未播数
        /// <summary>
        /// 未播数属性定义。
        /// </summary>
        [Label("未播数")]
        public static readonly Property<decimal> UnSowQtyProperty = P<WaveShippingOrderDetail>.Register(e => e.UnSowQty);
        /// <summary>
        /// 未播数
        /// </summary>
        public decimal UnSowQty
        {
            // Stored independently of SowQty; the class neither derives it nor checks it against
            // SowQty or ExpectQty.
            get { return this.GetProperty(UnSowQtyProperty); }
            set { this.SetProperty(UnSowQtyProperty, value); }
        }

        #endregion 未播数

        #region 发运单号

        /// <summary>
        /// 发运单号属性定义
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrderDetail.ShippingOrder.No);

        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            // Read-only view that hops two references, first ShippingOrderDetail and then its
            // ShippingOrder, to show that order's No. It has no setter because the value lives on
            // the shipping order.
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        #endregion 发运单号

        #region 行号

        /// <summary>
        /// 行号属性定义
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> DetailLineNoProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.DetailLineNo, p => p.ShippingOrderDetail.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string DetailLineNo
        {
            // Shows the referenced detail's LineNo, which is a different value from this row's own
            // LineNo stored near the top of the class.
            get { return GetProperty(DetailLineNoProperty); }
        }

        #endregion 行号

        #region 状态

        /// <summary>
        /// 状态属性定义
        /// </summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.State, p => p.ShippingOrderDetail.OrderState);

        /// <summary>
        /// 状态
        /// </summary>
        public ShippingOrderState State
        {
            // Typed as ShippingOrderState and taken from the detail's OrderState, so the state
            // shown follows the shipping order detail, not anything stored on this row.
            get { return GetProperty(StateProperty); }
        }

        #endregion 状态

        #region 物料Id

        /// <summary>
        /// 物料Id属性定义
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ItemId, p => p.ShippingOrderDetail.ItemId);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // Copies the detail's ItemId as a number. The code, name, spec and unit below go one
            // step further, through ShippingOrderDetail.Item.
            get { return GetProperty(ItemIdProperty); }
        }

        #endregion 物料Id

        #region 物料编码

        /// <summary>
        /// 物料编码属性定义
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ItemCode, p => p.ShippingOrderDetail.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // The path ShippingOrderDetail.Item.Code crosses two references, and both must resolve
            // for a value to appear.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称属性定义
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ItemName, p => p.ShippingOrderDetail.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 物料规格属性定义
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.SpecificationModel, p => p.ShippingOrderDetail.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// 单位属性定义
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.Unit, p => p.ShippingOrderDetail.Item.Unit.Name);

        /// <summary>
        /// 单位名称
        /// </summary>
        public string Unit
        {
            // The deepest path in the class, with four steps: ShippingOrderDetail, its Item, the
            // item's Unit, then Name. Only the unit's name string is exposed, not the unit entity.
            get { return GetProperty(UnitProperty); }
        }

        #endregion 物料编码

        #region 订货数

        /// <summary>
        /// 订货数属性定义
        /// </summary>
        [Label("订货数")]
        public static readonly Property<decimal> ExpectQtyProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ExpectQty, p => p.ShippingOrderDetail.ExpectQty);

        /// <summary>
        /// 订货数
        /// </summary>
        public decimal ExpectQty
        {
            // Read from the detail, whereas SowQty and UnSowQty beside it are stored on this row.
            get { return GetProperty(ExpectQtyProperty); }
        }

        #endregion 订货数

        #region 周转规则

        /// <summary>
        /// 周转规则属性定义
        /// </summary>
        [Label("周转规则")]
        public static readonly Property<string> TurnOverRuleProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.TurnOverRule, p => p.ShippingOrderDetail.TurnOverRule.Name);

        /// <summary>
        /// 周转规则
        /// </summary>
        public string TurnOverRule
        {
            // Exposes only the Name string of the detail's TurnOverRule, not the rule entity, so
            // it cannot be used to reach the rule itself.
            get { return GetProperty(TurnOverRuleProperty); }
        }

        #endregion 周转规则

        #region 分配规则

        /// <summary>
        /// 分配规则属性定义
        /// </summary>
        [Label("分配规则")]
        public static readonly Property<string> AssignRuleProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.AssignRule, p => p.ShippingOrderDetail.AssignRule.Name);

        /// <summary>
        /// 分配规则
        /// </summary>
        public string AssignRule
        {
            // Like TurnOverRule, only the Name of the detail's AssignRule is surfaced.
            get { return GetProperty(AssignRuleProperty); }
        }

        #endregion 分配规则

        #region OrderNo

        /// <summary>
        /// 相关单号属性定义
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.OrderNo, p => p.ShippingOrderDetail.OrderNo);

        /// <summary>
        /// 相关单号
        /// </summary>
        public string OrderNo
        {
            // Taken from the detail's own OrderNo field, which is distinct from ShippingOrderNo;
            // that value comes from the ShippingOrder the detail belongs to.
            get { return GetProperty(OrderNoProperty); }
        }

        #endregion OrderNo

        #region 分配数

        /// <summary>
        /// 分配数属性定义
        /// </summary>
        [Label("分配数")]
        public static readonly Property<decimal> AssignQtyProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.AssignQty, p => p.ShippingOrderDetail.AssignQty);

        /// <summary>
        /// 分配数
        /// </summary>
        public decimal AssignQty
        {
            // AssignQty, PickingQty and ShippingQty are all read from the detail and none is
            // stored on the wave row, so they track whatever the detail currently holds.
            get { return GetProperty(AssignQtyProperty); }
        }

        #endregion 分配数

        #region 拣货数

        /// <summary>
        /// 拣货数属性定义
        /// </summary>
        [Label("拣货数")]
        public static readonly Property<decimal> PickingQtyProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.PickingQty, p => p.ShippingOrderDetail.PickingQty);

        /// <summary>
        /// 拣货数
        /// </summary>
        public decimal PickingQty
        {
            get { return GetProperty(PickingQtyProperty); }
        }

        #endregion 拣货数

        #region 发货数

        /// <summary>
        /// 发货数属性定义
        /// </summary>
        [Label("发货数")]
        public static readonly Property<decimal> ShippingQtyProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ShippingQty, p => p.ShippingOrderDetail.ShippingQty);

        /// <summary>
        /// 发货数
        /// </summary>
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
        }
        #endregion 发货数

        #region  Shipper
        /// <summary>
        /// 发货人属性定义
        /// </summary>
        [Label("发货人")]
        public static readonly Property<string> ShipperProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.Shipper, p => p.ShippingOrderDetail.Shipper.Name);

        /// <summary>
        /// 发货人
        /// </summary>
        public string Shipper
        {
            // Only the Shipper's Name is surfaced, as a string.
            get { return GetProperty(ShipperProperty); }
        }
        #endregion Shipper

        #region  ShippingDate

        /// <summary>
        /// 发货时间属性定义
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShippingDateProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ShippingDate, p => p.ShippingOrderDetail.ShippingDate);

        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime? ShippingDate
        {
            // The nullable DateTime mirrors the detail's ShippingDate, so a null there shows as
            // null here.
            get { return GetProperty(ShippingDateProperty); }
        }
        #endregion  ShippingDate

        #region ItemExtProp
        /// <summary>
        /// 属性名属性定义
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> ItemExtPropProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ItemExtProp, p => p.ShippingOrderDetail.ItemExtProp);

        /// <summary>
        ///属性名
        /// </summary>
        public string ItemExtProp
        {
            // Both this and ItemExtPropName below are taken as-is from the detail's fields of the
            // same names.
            get { return GetProperty(ItemExtPropProperty); }
        }
        #endregion ItemExtProp

        #region ItemExtPropName
        /// <summary>
        /// 物料扩展属性属性定义
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<WaveShippingOrderDetail>.RegisterView(e => e.ItemExtPropName, p => p.ShippingOrderDetail.ItemExtPropName);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
        }
        #endregion ItemExtPropName

        #region GridNum
        /// <summary>
        /// 格口数属性定义。
        /// </summary>
        public static readonly Property<int?> GridNumProperty =
           P<WaveShippingOrderDetail>.RegisterView(e => e.GridNum, p => p.WaveShippingOrder.GridNum);
        /// <summary>
        /// 格口数
        /// </summary>
        public int? GridNum
        {
            // A nullable int read from the WaveShippingOrder reference rather than from
            // ShippingOrderDetail, so rows pointing at the same wave shipping order show the same
            // value.
            get { return GetProperty(GridNumProperty); }
        }

        #endregion GridNum

        #region 波次号
        /// <summary>
        /// 波次号属性定义。
        /// </summary>
        [Label("波次号")]
        public static readonly Property<string> WavePlanCodeProperty =
           P<WaveShippingOrderDetail>.RegisterView(e => e.WavePlanCode, p => p.WavePlan.Code);
        /// <summary>
        /// 波次号
        /// </summary>
        public string WavePlanCode
        {
            // Read through the WavePlan parent reference, so rows under the same wave plan all
            // show the same code.
            get { return GetProperty(WavePlanCodeProperty); }
        }

        #endregion 波次号
    }
}
