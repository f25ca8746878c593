/*
 * Defines a stored child record for one item line packed under a delivery packing detail. It holds
 * copies of shipping-order, item, label, quantity and weight values, plus two read-only values
 * taken through the packing detail's carton specification. Each value is declared once as a static
 * registered property and is read or written through the base entity's GetProperty/SetProperty or
 * GetRefId/GetRefEntity calls, so the static field is the key under which the value is kept. Each
 * of the two references pairs an id property with an entity property registered against it.
 * DeliveryReItemListConfig maps the type to DELIVERY_RE_ITEM_DTL, leaving the specification model
 * out.
 */
using CYVIVO.Resources.Employees;
using CYVIVO.ShipPlan.DeliveryPlans;

using System;
using System.ComponentModel.DataAnnotations.Schema;

using CYVIVO.Core.Items;
using CYVIVO.Core.Warehouses;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.Packings
{
    /// <summary>
    /// 物料清单
    /// </summary>
	[Serializable]
    [ChildEntityAttribute]
    [Label("物料清单")]
    public class DeliveryReItemList : DataEntity
    {
        /// <summary>
        /// Does no set-up of its own; every value lives in the registered properties declared
        /// below.
        /// </summary>
        public DeliveryReItemList()
        {
        }

        /// <summary>
        /// Id of the owning packing detail, registered as a Strong reference typed double; the
        /// getter casts what GetRefId returns to double, so if that is a boxed value it must box a
        /// double for the unboxing cast to succeed.
        /// </summary>
        [Label("装箱明细")]
        public static readonly IRefIdProperty DeliveryRePackingDetailIdProperty =
            P<DeliveryReItemList>.RegisterRefId<double>(e => e.DeliveryRePackingDetailId, ReferenceType.Strong);
        public double DeliveryRePackingDetailId
        {
            get { return (double)GetRefId(DeliveryRePackingDetailIdProperty); }
            set { SetRefId(DeliveryRePackingDetailIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the same link, registered against DeliveryRePackingDetailIdProperty so
        /// the entity and the id describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<DeliveryRePackingDetail> DeliveryRePackingDetailProperty =
            P<DeliveryReItemList>.RegisterRef(e => e.DeliveryRePackingDetail, DeliveryRePackingDetailIdProperty);
        public DeliveryRePackingDetail DeliveryRePackingDetail
        {
            get { return GetRefEntity(DeliveryRePackingDetailProperty); }
            set { SetRefEntity(DeliveryRePackingDetailProperty, value); }
        }

        /// <summary>
        /// Link to the shipping order serial number, registered with ReferenceType.Default rather
        /// than Strong as the packing detail link is.
        /// </summary>
        [Label("发运单序列号")]
        public static readonly IRefIdProperty ShippingOrderSnIdProperty =
            P<DeliveryReItemList>.RegisterRefId<double>(e => e.ShippingOrderSnId, ReferenceType.Default);
        public double ShippingOrderSnId
        {
            get { return (double)GetRefId(ShippingOrderSnIdProperty); }
            set { SetRefId(ShippingOrderSnIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingOrderSn> ShippingOrderSnProperty =
            P<DeliveryReItemList>.RegisterRef(e => e.ShippingOrderSn, ShippingOrderSnIdProperty);
        public ShippingOrderSn ShippingOrderSn
        {
            get { return GetRefEntity(ShippingOrderSnProperty); }
            set { SetRefEntity(ShippingOrderSnProperty, value); }
        }

        /// <summary>
        /// This and the string fields after it are plain stored values with no link to the
        /// referenced entities; nothing in this class keeps them in step with ShippingOrderSn or
        /// the packing detail.
        /// </summary>
        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<DeliveryReItemList>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

        [Label("出库行号")]
        public static readonly Property<string> LineNoProperty = P<DeliveryReItemList>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeliveryReItemList>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DeliveryReItemList>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Left out of column mapping in ConfigMeta, so unlike its siblings it has no column in
        /// DELIVERY_RE_ITEM_DTL.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DeliveryReItemList>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        [Label("外箱标签号")]
        public static readonly Property<string> OutBoxLabelNoProperty = P<DeliveryReItemList>.Register(e => e.OutBoxLabelNo);
        public string OutBoxLabelNo
        {
            get { return GetProperty(OutBoxLabelNoProperty); }
            set { this.SetProperty(OutBoxLabelNoProperty, value); }
        }

        [Label("物料标签号")]
        public static readonly Property<string> LabelNoProperty = P<DeliveryReItemList>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { this.SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// No range check is made here, so zero or negative quantities are stored as set; the same
        /// holds for Weight.
        /// </summary>
        [Label("发货数")]
        public static readonly Property<decimal> QtyProperty = P<DeliveryReItemList>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        [Label("重量")]
        public static readonly Property<decimal> WeightProperty = P<DeliveryReItemList>.Register(e => e.Weight);
        public decimal Weight
        {
            get { return GetProperty(WeightProperty); }
            set { this.SetProperty(WeightProperty, value); }
        }

        [Label("ERP销售出库单")]
        public static readonly Property<string> ErpBillNoProperty = P<DeliveryReItemList>.Register(e => e.ErpBillNo);
        public string ErpBillNo
        {
            get { return GetProperty(ErpBillNoProperty); }
            set { this.SetProperty(ErpBillNoProperty, value); }
        }

        /// <summary>
        /// Registered as a plain double, not as a reference, so unlike ShippingOrderSnId no entity
        /// property is tied to it.
        /// </summary>
        [Label("发运单Id")]
        public static readonly Property<double> ShippingOrderIdProperty = P<DeliveryReItemList>.Register(e => e.ShippingOrderId);
        public double ShippingOrderId
        {
            get { return GetProperty(ShippingOrderIdProperty); }
            set { this.SetProperty(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// Kept as a string, while the other ids on this entity are doubles.
        /// </summary>
        [Label("分配明细Id")]
        public static readonly Property<string> AssignIdProperty = P<DeliveryReItemList>.Register(e => e.AssignId);
        public string AssignId
        {
            get { return GetProperty(AssignIdProperty); }
            set { this.SetProperty(AssignIdProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unset date is held as null rather than a default date.
        /// </summary>
        [Label("属性名")]
        public static readonly Property<DateTime?> RequireDateProperty = P<DeliveryReItemList>.Register(e => e.RequireDate);
        public DateTime? RequireDate
        {
            get { return GetProperty(RequireDateProperty); }
            set { this.SetProperty(RequireDateProperty, value); }
        }

        [Label("产品类型")]
        public static readonly Property<ProductType?> ProductTypeProperty = P<DeliveryReItemList>.Register(e => e.ProductType);
        public ProductType? ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { this.SetProperty(ProductTypeProperty, value); }
        }

        /// <summary>
        /// View property registered with the path
        /// DeliveryRePackingDetail.CartonPackSpecification.Item.Code, so its value comes from the
        /// item of the linked packing detail's carton specification; it has only a getter and
        /// cannot be written on this entity.
        /// </summary>
        [Label("装箱规格编码")]
        public static readonly Property<string> CartonPackSpecificationCodeProperty =
            P<DeliveryReItemList>.RegisterView(e => e.CartonPackSpecificationCode, p => p.DeliveryRePackingDetail.CartonPackSpecification.Item.Code);
        public string CartonPackSpecificationCode
        {
            get { return GetProperty(CartonPackSpecificationCodeProperty); }
        }

        /// <summary>
        /// Same view path as above, ending at the item's Name instead of its Code.
        /// </summary>
        [Label("装箱规格名称")]
        public static readonly Property<string> CartonPackSpecificationNameProperty =
            P<DeliveryReItemList>.RegisterView(e => e.CartonPackSpecificationName, p => p.DeliveryRePackingDetail.CartonPackSpecification.Item.Name);
        public string CartonPackSpecificationName
        {
            get { return GetProperty(CartonPackSpecificationNameProperty); }
        }
    }


    internal class DeliveryReItemListConfig : CYVIVO.MetaModel.EntityConfig<DeliveryReItemList>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property onto DELIVERY_RE_ITEM_DTL; the next line then removes
            // SpecificationModel from that set.
            this.Meta.MapTable("DELIVERY_RE_ITEM_DTL").MapAllProperties();
            this.Meta.Property(DeliveryReItemList.SpecificationModelProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}
