/*
 * Describes one line of a ShippingInCn, stored as a child entity: its Required ShippingInCnId
 * reference ties the line to its parent, while the notice plan and the item are Unlimit references
 * held by id. Besides its own stored columns, it has read-only view properties (plan number, plan
 * line number, item name and specification) that are read through the ShippingNoticePlan and Item
 * references. It also has a list of ShippingInCnRecord children. All quantities except RequireQty
 * are nullable, so an unset quantity stays null instead of becoming zero. ShippingInCnDetailConfig
 * maps the registered properties to a table.
 */
#region using

using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using System;

#endregion

namespace CYVIVO.ShipPlan.ShippingInCns
{
    [Serializable, ChildEntity, Label("国内装箱明细")]
    public class ShippingInCnDetail : DataEntity
    {
        #region 构造函数

        #endregion

        #region 属性

        /// <summary>
        /// 发货计划
        /// </summary>
        [Label("发货计划")]
        public static readonly IRefIdProperty ShippingNoticePlanIdProperty =
          P<ShippingInCnDetail>.RegisterRefId(e => e.ShippingNoticePlanId, ReferenceType.Unlimit);
        /// <summary>
        /// Non-nullable double id. The ShippingNoticePlan reference below is registered against
        /// this id property, and the PlanNo and PlanLineNo views read through that reference.
        /// </summary>
        public double ShippingNoticePlanId
        {
            get { return this.GetRefId(ShippingNoticePlanIdProperty); }
            set { this.SetRefId(ShippingNoticePlanIdProperty, value); }
        }
        public static readonly RefEntityProperty<ShippingNoticePlan> ShippingNoticePlanProperty =
          P<ShippingInCnDetail>.RegisterRef(e => e.ShippingNoticePlan, ShippingNoticePlanIdProperty);
        public ShippingNoticePlan ShippingNoticePlan
        {
            get { return this.GetRefEntity(ShippingNoticePlanProperty); }
            set { this.SetRefEntity(ShippingNoticePlanProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty =
          P<ShippingInCnDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Unlimit);
        /// <summary>
        /// Id of the referenced Item. ItemName and SpecificationModel below are views read through
        /// the Item reference bound to this id.
        /// </summary>
        public double ItemId
        {
            get { return this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty =
          P<ShippingInCnDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号"), MaxLength(50)]
        public static readonly Property<string> SaleOrderNoProperty =
          P<ShippingInCnDetail>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// The MaxLength attribute here says 50, but ShippingInCnDetailConfig sets the column
        /// length to 100; changing one does not change the other.
        /// </summary>
        public string SaleOrderNo
        {
            get { return this.GetProperty(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }

        /// <summary>
        /// 需求时间
        /// </summary>
        [Label("需求时间")]
        public static readonly Property<DateTime> RequireDateProperty =
          P<ShippingInCnDetail>.Register(e => e.RequireDate);
        public DateTime RequireDate
        {
            get { return this.GetProperty(RequireDateProperty); }
            set { this.SetProperty(RequireDateProperty, value); }
        }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShippingDateProperty =
          P<ShippingInCnDetail>.Register(e => e.ShippingDate);
        /// <summary>
        /// Nullable, unlike RequireDate, so a line with no shipping date set holds null.
        /// </summary>
        public DateTime? ShippingDate
        {
            get { return this.GetProperty(ShippingDateProperty); }
            set { this.SetProperty(ShippingDateProperty, value); }
        }

        /// <summary>
        /// 发运单Id
        /// </summary>
        [Label("发运单Id")]
        public static readonly Property<double> ShippingOrderIdProperty =
          P<ShippingInCnDetail>.Register(e => e.ShippingOrderId);
        /// <summary>
        /// Plain double value, not a registered reference, so there is no navigation entity for the
        /// shipping order. ShippingOrderDetailId is handled the same way, and ShippingOrderNo is
        /// kept as its own string.
        /// </summary>
        public double ShippingOrderId
        {
            get { return this.GetProperty(ShippingOrderIdProperty); }
            set { this.SetProperty(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// 发运单明细Id
        /// </summary>
        [Label("发运单明细Id")]
        public static readonly Property<double> ShippingOrderDetailIdProperty =
          P<ShippingInCnDetail>.Register(e => e.ShippingOrderDetailId);
        public double ShippingOrderDetailId
        {
            get { return this.GetProperty(ShippingOrderDetailIdProperty); }
            set { this.SetProperty(ShippingOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号"), MaxLength(50)]
        public static readonly Property<string> ShippingOrderNoProperty =
          P<ShippingInCnDetail>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return this.GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<LineState> LineStateProperty =
          P<ShippingInCnDetail>.Register(e => e.LineState);
        /// <summary>
        /// Stored LineState value. Nothing in this class derives it from the quantities, so only
        /// callers set it.
        /// </summary>
        public LineState LineState
        {
            get { return this.GetProperty(LineStateProperty); }
            set { this.SetProperty(LineStateProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty =
          P<ShippingInCnDetail>.Register(e => e.RequireQty);
        /// <summary>
        /// The only non-nullable quantity. CancelQty, PickQty, ShippingQty and RePakingQty below
        /// are decimal?, so null (not set) is distinct from an entered 0.
        /// </summary>
        public decimal RequireQty
        {
            get { return this.GetProperty(RequireQtyProperty); }
            set { this.SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// 取消数量
        /// </summary>
        [Label("取消数量")]
        public static readonly Property<decimal?> CancelQtyProperty =
          P<ShippingInCnDetail>.Register(e => e.CancelQty);
        public decimal? CancelQty
        {
            get { return this.GetProperty(CancelQtyProperty); }
            set { this.SetProperty(CancelQtyProperty, value); }
        }

        /// <summary>
        /// 拣货数量
        /// </summary>
        [Label("拣货数量")]
        public static readonly Property<decimal?> PickQtyProperty =
          P<ShippingInCnDetail>.Register(e => e.PickQty);
        public decimal? PickQty
        {
            get { return this.GetProperty(PickQtyProperty); }
            set { this.SetProperty(PickQtyProperty, value); }
        }

        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal?> ShippingQtyProperty =
          P<ShippingInCnDetail>.Register(e => e.ShippingQty);
        public decimal? ShippingQty
        {
            get { return this.GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// 装箱数量
        /// </summary>
        [Label("装箱数量")]
        public static readonly Property<decimal?> RePakingQtyProperty =
          P<ShippingInCnDetail>.Register(e => e.RePakingQty);
        public decimal? RePakingQty
        {
            get { return this.GetProperty(RePakingQtyProperty); }
            set { this.SetProperty(RePakingQtyProperty, value); }
        }

        /// <summary>
        /// 销售订单行号
        /// </summary>
        [Label("销售订单行号")]
        public static readonly Property<string> SaleOrderLineNoProperty =
          P<ShippingInCnDetail>.Register(e => e.SaleOrderLineNo);
        /// <summary>
        /// String line number, kept next to SaleOrderNo as a plain value rather than a reference.
        /// </summary>
        public string SaleOrderLineNo
        {
            get { return this.GetProperty(SaleOrderLineNoProperty); }
            set { this.SetProperty(SaleOrderLineNoProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注"), MaxLength(1000)]
        public static readonly Property<string> RemarkProperty =
          P<ShippingInCnDetail>.Register(e => e.Remark);
        /// <summary>
        /// The attribute gives MaxLength 1000, while ShippingInCnDetailConfig sets the column
        /// length to 2000. DtlRemark below is a separate field with MaxLength 500 and no length
        /// override in the config.
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        [Label("明细备注"), MaxLength(500)]
        public static readonly Property<string> DtlRemarkProperty =
          P<ShippingInCnDetail>.Register(e => e.DtlRemark);
        public string DtlRemark
        {
            get { return this.GetProperty(DtlRemarkProperty); }
            set { this.SetProperty(DtlRemarkProperty, value); }
        }

        /// <summary>
        /// 国内发货主表
        /// </summary>
        [Label("国内发货主表")]
        public static readonly IRefIdProperty ShippingInCnIdProperty =
          P<ShippingInCnDetail>.RegisterRefId(e => e.ShippingInCnId, ReferenceType.Required);
        /// <summary>
        /// Registered with ReferenceType.Required, unlike the Unlimit references above, so each
        /// detail has to point to a ShippingInCn parent; this link is what makes the line a child
        /// of that entity.
        /// </summary>
        public double ShippingInCnId
        {
            get { return this.GetRefId(ShippingInCnIdProperty); }
            set { this.SetRefId(ShippingInCnIdProperty, value); }
        }
        public static readonly RefEntityProperty<ShippingInCn> ShippingInCnProperty =
          P<ShippingInCnDetail>.RegisterRef(e => e.ShippingInCn, ShippingInCnIdProperty);
        public ShippingInCn ShippingInCn
        {
            get { return this.GetRefEntity(ShippingInCnProperty); }
            set { this.SetRefEntity(ShippingInCnProperty, value); }
        }

        /// <summary>
        /// View property with no setter: its value comes from the No of the referenced
        /// ShippingNoticePlan through the path given to RegisterView. To change it, change
        /// ShippingNoticePlanId or the plan itself.
        /// </summary>
        [Label("发货通知单")]
        public static readonly Property<string> PlanNoProperty =
          P<ShippingInCnDetail>.RegisterView(e => e.PlanNo, p => p.ShippingNoticePlan.No);
        public string PlanNo
        {
            get { return this.GetProperty(PlanNoProperty); }
        }

        /// <summary>
        /// Read-only like PlanNo and taken from the plan's LineNo. It is an int, separate from the
        /// string SaleOrderLineNo stored on this line.
        /// </summary>
        [Label("发货通知单行号")]
        public static readonly Property<int> PlanLineNoProperty =
          P<ShippingInCnDetail>.RegisterView(e => e.PlanLineNo, p => p.ShippingNoticePlan.LineNo);
        public int PlanLineNo
        {
            get { return this.GetProperty(PlanLineNoProperty); }
        }

        /// <summary>
        /// Read-only views over the referenced Item; ItemName and SpecificationModel change only
        /// when ItemId points to another item or that item changes.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
         P<ShippingInCnDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty =
         P<ShippingInCnDetail>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// Child record list with only a getter, obtained through GetLazyList. Callers read or add
        /// to the returned EntityList rather than assigning a new one.
        /// </summary>
        public static readonly ListProperty<EntityList<ShippingInCnRecord>> ShippingInCnRecordListProperty =
          P<ShippingInCnDetail>.RegisterList<EntityList<ShippingInCnRecord>>(e => e.ShippingInCnRecordList);
        public EntityList<ShippingInCnRecord> ShippingInCnRecordList
        {
            get { return this.GetLazyList(ShippingInCnRecordListProperty); }
        }

        /// <summary>
        /// Stored string with no MaxLength attribute and no length set in ShippingInCnDetailConfig.
        /// </summary>
        [Label("产品类型")]
        public static readonly Property<string> ProductTypeProperty =
          P<ShippingInCnDetail>.Register(e => e.ProductType);
        public string ProductType
        {
            get { return this.GetProperty(ProductTypeProperty); }
            set { this.SetProperty(ProductTypeProperty, value); }
        }
        #endregion
    }
}
