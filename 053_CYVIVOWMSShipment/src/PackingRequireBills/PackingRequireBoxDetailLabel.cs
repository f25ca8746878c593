/*
 * Holds one label row under a packing box detail. Each row links to a parent box detail and to one
 * shipping order serial record, and exposes read-only values reached through those two links.
 * Item, unit, weight, serial, quantity and shipping order values come through ShippingOrderSn. Box
 * number, packing bill id and requirement detail id come through the parent box detail. The config
 * class at the end maps the entity and its properties to a database table.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Runtime.CompilerServices;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 标签清单
    /// </summary>
	[ChildEntity]
	[Label("标签清单")]
	[Serializable]
	public class PackingRequireBoxDetailLabel : DataEntity
	{
        #region 引用

        /// <summary> 装箱明细Id </summary>
        [Label("装箱明细")]
        public static readonly IRefIdProperty PackingRequireBoxDetailIdProperty =
            P<PackingRequireBoxDetailLabel>.RegisterRefId(e => e.PackingRequireBoxDetailId, ReferenceType.Parent);
        /// <summary> 装箱明细Id </summary>
		public double PackingRequireBoxDetailId
		{
			// The stored reference id is read through PackingRequireBoxDetailIdProperty and cast
			// to double, the type this entity uses for all its ids. The property is registered
			// with ReferenceType.Parent, which marks the box detail as the owner of this row.
			get { return (double)(GetRefId(PackingRequireBoxDetailIdProperty)); }
			set { SetRefId(PackingRequireBoxDetailIdProperty, value); }
		}
        /// <summary> 装箱明细 </summary>
        public static readonly RefEntityProperty<PackingRequireBoxDetail> PackingRequireBoxDetailProperty =
            P<PackingRequireBoxDetailLabel>.RegisterRef(e => e.PackingRequireBoxDetail, PackingRequireBoxDetailIdProperty);
		/// <summary> 装箱明细 </summary>
		public PackingRequireBoxDetail PackingRequireBoxDetail
		{
			// Resolves the box detail through the ref property registered against
			// PackingRequireBoxDetailIdProperty, so this entity and PackingRequireBoxDetailId
			// describe the same link.
			get { return GetRefEntity(PackingRequireBoxDetailProperty); }
			set { SetRefEntity(PackingRequireBoxDetailProperty, value); }
		}

        /// <summary> 发运单序列号Id </summary>
        [Label("发运单序列号")]
        public static readonly IRefIdProperty ShippingOrderSnIdProperty =
            P<PackingRequireBoxDetailLabel>.RegisterRefId(e => e.ShippingOrderSnId, ReferenceType.Normal);
        /// <summary> 发运单序列号Id </summary>
		public double ShippingOrderSnId
		{
			// Unlike the box detail link, this reference is registered as ReferenceType.Normal, so
			// the label points at a serial record without being owned by it.
			get { return (double)(GetRefId(ShippingOrderSnIdProperty)); }
			set { SetRefId(ShippingOrderSnIdProperty, value); }
		}
        /// <summary> 发运单序列号 </summary>
        public static readonly RefEntityProperty<ShippingOrderSn> ShippingOrderSnProperty =
            P<PackingRequireBoxDetailLabel>.RegisterRef(e => e.ShippingOrderSn, ShippingOrderSnIdProperty);
		/// <summary> 发运单序列号 </summary>
		public ShippingOrderSn ShippingOrderSn
		{
			// Every view property registered through ShippingOrderSn reads its value over this
			// link.
			get { return GetRefEntity(ShippingOrderSnProperty); }
			set { SetRefEntity(ShippingOrderSnProperty, value); }
		}
        #endregion

        #region 视图属性
        /// <summary> 物料Id </summary>
		[Label("物料Id")]
		public static readonly Property<double> ItemIdProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.ItemId,
			p => p.ShippingOrderSn.ItemId);
		/// <summary> 物料Id </summary>
		public double ItemId
		{
			// A view property has only a getter. Its value comes from the path given at
			// registration, here ShippingOrderSn.ItemId, rather than from a value set on this
			// entity.
			get { return GetProperty(ItemIdProperty); }
		}

        /// <summary> 物料编码 </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.ItemCode,
			p => p.ShippingOrderSn.Item.Code);
		/// <summary> 物料编码 </summary>
		public string ItemCode
		{
			// The path goes two hops, from ShippingOrderSn to Item and then to Code. ItemName and
			// SpecificationModel below follow the same route.
			get { return GetProperty(ItemCodeProperty); }
		}

        /// <summary> 物料名称 </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.ItemName,
			p => p.ShippingOrderSn.Item.Name);
		/// <summary> 物料名称 </summary>
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

        /// <summary> 物料规格型号 </summary>
		[Label("物料规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.SpecificationModel,
			p => p.ShippingOrderSn.Item.SpecificationModel);
		/// <summary> 物料规格型号 </summary>
		public string SpecificationModel
		{
			get { return GetProperty(SpecificationModelProperty); }
		}

        /// <summary> 单位编号 </summary>
		[Label("单位编号")]
		public static readonly Property<string> UnitCodeProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.UnitCode,
			p => p.ShippingOrderSn.Item.Unit.Code);
		/// <summary> 单位编号 </summary>
		public string UnitCode
		{
			// The unit code is three hops away, through ShippingOrderSn, Item and Unit.
			get { return GetProperty(UnitCodeProperty); }
		}

        /// <summary> 物料净重 </summary>
		[Label("物料净重")]
		public static readonly Property<decimal> WeightProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.Weight,
			p => p.ShippingOrderSn.Item.Weight);
		/// <summary> 物料净重 </summary>
		public decimal Weight
		{
			// The weight is the item's own Weight value, read through the serial record's item.
			get { return GetProperty(WeightProperty); }
		}

        /// <summary> 条码号 </summary>
		[Label("条码号")]
		public static readonly Property<string> SnProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.Sn,
			p => p.ShippingOrderSn.SN);
		/// <summary> 条码号 </summary>
		public string Sn
		{
			// The registered path reads the serial record's SN member, spelled in capitals in that
			// path, although the property here is named Sn.
			get { return GetProperty(SnProperty); }
		}

        /// <summary> 出库单号 </summary>
		[Label("出库单号")]
		public static readonly Property<string> BillNoProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.BillNo,
			p => p.ShippingOrderSn.ShippingOrder.No);
		/// <summary> 出库单号 </summary>
		public string BillNo
		{
			// The number comes from the shipping order that owns the serial record, not from the
			// packing requirement bill.
			get { return GetProperty(BillNoProperty); }
		}

        /// <summary> 出库单Id </summary>
		[Label("出库单Id")]
		public static readonly Property<double> ShippingOrderIdProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.ShippingOrderId,
			p => p.ShippingOrderSn.ShippingOrderId);
		/// <summary> 出库单Id </summary>
		public double ShippingOrderId
		{
			get { return GetProperty(ShippingOrderIdProperty); }
		}

        /// <summary> 数量 </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.Qty,
			p => p.ShippingOrderSn.Qty);
		/// <summary> 数量 </summary>
		public decimal Qty
		{
			// Qty is the quantity stored on the serial record itself.
			get { return GetProperty(QtyProperty); }
		}

		/// <summary> 纸箱编号 </summary>
		[Label("纸箱编号")]
		public static readonly Property<string> BoxNoProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.BoxNo,
			p => p.PackingRequireBoxDetail.No);
		/// <summary> 纸箱编号 </summary>
		public string BoxNo
		{
			// From here on the paths run through the parent box detail instead of ShippingOrderSn.
			get { return GetProperty(BoxNoProperty); }
		}

		/// <summary> 装箱需求单Id </summary>
		[Label("装箱需求单Id")]
		public static readonly Property<double> BoxBillIdProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.BoxBillId,
			p => p.PackingRequireBoxDetail.PackingRequireBillId);
		/// <summary> 装箱需求单Id </summary>
		public double BoxBillId
		{
			// BoxBillId reads PackingRequireBillId from the parent box detail, so it always
			// follows whichever detail this label belongs to.
			get { return GetProperty(BoxBillIdProperty); }
		}

		/// <summary> 需求明细Id </summary>
		[Label("需求明细Id")]
		public static readonly Property<double> PackingRequireDetailIdProperty = P<PackingRequireBoxDetailLabel>.RegisterView(e => e.PackingRequireDetailId,
			p => p.PackingRequireBoxDetail.PackingRequireDetailId);
		/// <summary> 需求明细Id </summary>
		public double PackingRequireDetailId
		{
			get { return GetProperty(PackingRequireDetailIdProperty); }
		}
        #endregion
    }

    /// <summary>
    /// Supplies the mapping metadata for PackingRequireBoxDetailLabel.
    /// </summary>
    internal class PackingRequireBoxDetailLabelConfig : CYVIVO.MetaModel.EntityConfig<PackingRequireBoxDetailLabel>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties is chained on the table mapping, so the properties registered above
			// are mapped against PKG_REQ_BILL_BOX_DTL_LABEL.
			this.Meta.MapTable("PKG_REQ_BILL_BOX_DTL_LABEL")
				.MapAllProperties();
			this.Meta.EnablePhantoms();
		}
	}
}
