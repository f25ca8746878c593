/*
 * Declares the detail line of a shipping notice and its mapping to table SHIPPING_NOTICE_DTL. Each
 * line carries a line number, an item, a line state, four separate quantities, sales and shipping
 * order identifiers, a delivery date and a link to a ShippingNoticePlan. Each line also holds its
 * own list of ShippingNoticeDtlRecord items. The line reaches its parent notice through
 * ShippingNoticeId, registered as a Parent reference, while Item and NoticePlan are ordinary
 * references. Remark, ItemName and SpecificationModel have no setters: each is a view read through
 * a reference, so each depends on that reference being set.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.EventMessages;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Common;
using CYVIVO.Resources;
using CYVIVO.Items;

namespace CYVIVO.ShipPlan.ShippingNoticePlans
{
    /// <summary>
    /// As a ChildEntity, a line lives in a ShippingNotice's ShippingNoticeDetailList; its link back
    /// to that notice is ShippingNoticeIdProperty further down.
    /// </summary>
    [Serializable]
    [ChildEntity, Label("发货通知详情")]
    public class ShippingNoticeDetail : DataEntity
    {
        #region 属性
        /// <summary>
        /// LineNo is required, but this class does nothing to keep line numbers unique or in
        /// sequence within a notice.
        /// </summary>
        [Required, Label("行号")]
        public static readonly Property<int> LineNoProperty = P<ShippingNoticeDetail>.Register(e => e.LineNo);
        public int LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// ItemIdProperty and ItemProperty form one reference, because ItemProperty is registered
        /// with this id descriptor. ItemName and SpecificationModel read through this same
        /// reference.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ShippingNoticeDetail>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ShippingNoticeDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("行状态")]
        public static readonly Property<LineState> LineStateProperty = P<ShippingNoticeDetail>.Register(e => e.LineState);
        /// <summary>
        /// 行状态
        /// </summary>
        public LineState LineState
        {
            get { return GetProperty(LineStateProperty); }
            set { SetProperty(LineStateProperty, value); }
        }

        /// <summary>
        /// SaleOutQty, OutVmQty, CancelQty and ShippingQty are stored as independent decimals. This
        /// class derives none of them from the others and checks no bound between them, so, for
        /// example, a CancelQty above SaleOutQty is accepted here.
        /// </summary>
        [Label("销售数量")]
        public static readonly Property<decimal> SaleOutQtyProperty = P<ShippingNoticeDetail>.Register(e => e.SaleOutQty);
        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal SaleOutQty
        {
            get { return GetProperty(SaleOutQtyProperty); }
            set { SetProperty(SaleOutQtyProperty, value); }
        }

        [Label("出库数量")]
        public static readonly Property<decimal> OutVmQtyProperty = P<ShippingNoticeDetail>.Register(e => e.OutVmQty);
        /// <summary>
        /// 出库数量
        /// </summary>
        public decimal OutVmQty
        {
            get { return GetProperty(OutVmQtyProperty); }
            set { SetProperty(OutVmQtyProperty, value); }
        }

        [Label("取消数量")]
        public static readonly Property<decimal> CancelQtyProperty = P<ShippingNoticeDetail>.Register(e => e.CancelQty);
        /// <summary>
        /// 取消数量
        /// </summary>
        public decimal CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { SetProperty(CancelQtyProperty, value); }
        }
        [Label("发货数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<ShippingNoticeDetail>.Register(e => e.ShippingQty);
        /// <summary>
        /// 发货数量
        /// </summary>
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// SaleOrderNo and ShippingOrderLineNo are plain strings, not references. The order line
        /// number is text, unlike the int LineNo of the detail line itself.
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<ShippingNoticeDetail>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// 销售订单号
        /// </summary>
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
            set { SetProperty(SaleOrderNoProperty, value); }
        }

        [Label("销售订单行号")]
        public static readonly Property<string> ShippingOrderLineNoProperty = P<ShippingNoticeDetail>.Register(e => e.ShippingOrderLineNo);
        /// <summary>
        /// 销售行号
        /// </summary>
        public string ShippingOrderLineNo
        {
            get { return GetProperty(ShippingOrderLineNoProperty); }
            set { SetProperty(ShippingOrderLineNoProperty, value); }
        }


        /// <summary>
        /// The line is itself a parent of ShippingNoticeDtlRecord items, exposed getter-only in the
        /// same way as the notice's detail list.
        /// </summary>
        public static readonly ListProperty<EntityList<ShippingNoticeDtlRecord>> ShippingNoticeDtlRecordListProperty = P<ShippingNoticeDetail>.RegisterList(e => e.ShippingNoticeDtlRecordList);
        public EntityList<ShippingNoticeDtlRecord> ShippingNoticeDtlRecordList
        {
            get { return GetLazyList(ShippingNoticeDtlRecordListProperty); }
        }



        /// <summary>
        /// ReferenceType.Parent marks this id as the link to the owning notice. It is the only
        /// parent-typed reference in this class, which sets it apart from ItemId and NoticePlanId.
        /// </summary>
        public static readonly IRefIdProperty ShippingNoticeIdProperty = P<ShippingNoticeDetail>.RegisterRefId<double>(e => e.ShippingNoticeId, ReferenceType.Parent);
        /// <summary>
        /// 发货通知单Id
        /// </summary>
        public double ShippingNoticeId
        {
            get { return GetRefId(ShippingNoticeIdProperty); }
            set { SetRefId(ShippingNoticeIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingNotice> ShippingNoticeProperty = P<ShippingNoticeDetail>.RegisterRef(e => e.ShippingNotice, ShippingNoticeIdProperty);
        /// <summary>
        /// 发货通知单
        /// </summary>
        public ShippingNotice ShippingNotice
        {
            get { return GetRefEntity(ShippingNoticeProperty); }
            set { SetRefEntity(ShippingNoticeProperty, value); }
        }

        /// <summary>
        /// ShippingOrderNo is a separate string from SaleOrderNo; this class sets up no link
        /// between the two.
        /// </summary>
        [Label("发运订单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingNoticeDetail>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }


        /// <summary>
        /// Remark has no setter: RegisterView reads it from NoticePlan.DtlRemark, so changing a
        /// line's remark means changing the linked plan. The remark also depends on NoticePlanId
        /// being set.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ShippingNoticeDetail>.RegisterView(e => e.Remark, e => e.NoticePlan.DtlRemark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
        }

        /// <summary>
        /// The date is nullable, so a line can exist with no delivery date.
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<ShippingNoticeDetail>.Register(e => e.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// This reference is registered without a reference type, unlike ShippingNoticeId, so the
        /// plan is a plain reference and not the line's owner.
        /// </summary>
        [Label("发货计划")]
        public static readonly IRefIdProperty NoticePlanIdProperty = P<ShippingNoticeDetail>.RegisterRefId<double>(e => e.NoticePlanId);
        public double NoticePlanId
        {
            get { return GetRefId(NoticePlanIdProperty); }
            set { SetRefId(NoticePlanIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingNoticePlan> NoticePlanProperty = P<ShippingNoticeDetail>.RegisterRef(e => e.NoticePlan, NoticePlanIdProperty);
        public ShippingNoticePlan NoticePlan
        {
            get { return GetRefEntity(NoticePlanProperty); }
            set { SetRefEntity(NoticePlanProperty, value); }
        }


        /// <summary>
        /// ItemName and SpecificationModel are read-only views through Item, so they follow
        /// whatever ItemId points to.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingNoticeDetail>.RegisterView(e => e.ItemName, e => e.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ShippingNoticeDetail>.RegisterView(e => e.SpecificationModel, e => e.Item.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// This is registered with Register, not RegisterRefId, so it is a plain nullable value
        /// with no navigation entity. A null value means no order detail id is recorded on the
        /// line.
        /// </summary>
        [Label("销售订单明细")]
        public static readonly Property<double?>  ShippingOrderDetailIdProperty = P<ShippingNoticeDetail>.Register(e => e.ShippingOrderDetailId);
        public double? ShippingOrderDetailId
        {
            get { return GetProperty(ShippingOrderDetailIdProperty); }
            set { SetProperty(ShippingOrderDetailIdProperty, value); }
        }

        
        #endregion
    }

    internal class ShippingNoticeDetailConfig : EntityConfig<ShippingNoticeDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to SHIPPING_NOTICE_DTL.
            // EnablePhantoms is called here just as in ShippingNoticeConfig, so the notice and its
            // lines share that setting.
            Meta.MapTable("SHIPPING_NOTICE_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
