/*
 * Defines the stored root entity for one outbound packing-list row: a labelled item placed in a
 * numbered carton, with its quantity, unit, weights and volume, and the shipping-notice and
 * sales-outbound document numbers it came from. It links strongly to the packing requirement bill
 * and weakly to a customer and to the creating and updating employees. Each reference is a pair:
 * an id property, and an entity property registered against that same id property. Every other
 * value is a plain registered property with no backing field, so each public member only reads or
 * writes through GetProperty and SetProperty. The attributes make LabelNo the display text and
 * attach OutboundPackingListTemplateConfig as the entity's configuration.
 */
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Shipment.PackingRequireBills.Configs;
using System;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 出库装箱清单
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("出库装箱清单")]
    [DisplayMember("LabelNo")]
    [EntityWithConfig(typeof(OutboundPackingListTemplateConfig))]
    public class OutboundPackingList : Entity<double>
    {
        #region PackingRequireBill-装箱需求单
        /// <summary>
        /// 装箱需求单
        /// </summary>
        [Label("装箱需求单")]
        public static readonly IRefIdProperty PackingRequireBillIdProperty = P<OutboundPackingList>.RegisterRefId(e => e.PackingRequireBillId, ReferenceType.Strong);
        /// <summary>
        /// 装箱需求单
        /// </summary>
        public static readonly RefEntityProperty<PackingRequireBill> PackingRequireBillProperty = P<OutboundPackingList>.RegisterRef(e => e.PackingRequireBill, PackingRequireBillIdProperty);
		/// <summary>
		/// 装箱需求单
		/// </summary>
		public double PackingRequireBillId
		{
			// The id is unboxed to a non-nullable double. This reference is the only one
			// registered as Strong; Customer, CreateBy and UpdateBy are all Weak.
			get { return (double)this.GetRefId(PackingRequireBillIdProperty); }
			// Only the id is written here. The PackingRequireBill entity is reached through
			// PackingRequireBillProperty, which was registered with this same id property.
			set { this.SetRefId(PackingRequireBillIdProperty, value); }
		}
		/// <summary>
		/// 装箱需求单
		/// </summary>
		public PackingRequireBill PackingRequireBill
		{
			// No cast is needed because RefEntityProperty<PackingRequireBill> already carries the
			// type, unlike the id getter above, which unboxes an object.
			get { return this.GetRefEntity(PackingRequireBillProperty); }
			set { this.SetRefEntity(PackingRequireBillProperty, value); }
		}
		#endregion


		/// <summary>
		/// 装箱需求单号
		/// </summary>
		[Label("装箱需求单号")]
		public static readonly Property<string> PackingRequireBillNoProperty = P<OutboundPackingList>.Register(e => e.PackingRequireBillNo);
        /// <summary>
        /// 装箱需求单号
        /// </summary>
        public string PackingRequireBillNo
        {
            // This bill number is stored as its own string and is not read from
            // PackingRequireBill. Nothing in this class keeps the two in step, so whoever sets the
            // reference must also set the number.
            get { return GetProperty(PackingRequireBillNoProperty); }
            set { SetProperty(PackingRequireBillNoProperty, value); }
        }

        /// <summary>
        /// 装箱状态
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<PackingState> PackingStateProperty = P<OutboundPackingList>.Register(e => e.PackingState);
        /// <summary>
        /// 装箱状态
        /// </summary>
        public PackingState PackingState
        {
            // The value is typed by the PackingState enum, so GetProperty returns it without a
            // cast. It is separate from BoxState, which holds the state of the box rather than of
            // the packing.
            get { return GetProperty(PackingStateProperty); }
            set { SetProperty(PackingStateProperty, value); }
        }

        /// <summary>
        /// 发货装箱单号
        /// </summary>
        [Label("发货装箱单号")]
        public static readonly Property<string> ShipmentPackingBillNoProperty = P<OutboundPackingList>.Register(e => e.ShipmentPackingBillNo);
        /// <summary>
        /// 发货装箱单号
        /// </summary>
        public string ShipmentPackingBillNo
        {
            // The shipment packing bill number is plain text. It is not tied to any reference
            // property on this entity.
            get { return GetProperty(ShipmentPackingBillNoProperty); }
            set { SetProperty(ShipmentPackingBillNoProperty, value); }
        }

        /// <summary>
        /// 唛头号
        /// </summary>
        [Label("唛头号")]
        public static readonly Property<string> MarkNoProperty = P<OutboundPackingList>.Register(e => e.MarkNo);
        /// <summary>
        /// 唛头号
        /// </summary>
        public string MarkNo
        {
            // The mark number is free text with no reference or lookup behind it in this class.
            get { return GetProperty(MarkNoProperty); }
            set { SetProperty(MarkNoProperty, value); }
        }

        /// <summary>
        /// 纸箱条码
        /// </summary>
        [Label("纸箱条码")]
        public static readonly Property<string> BoxNoProperty = P<OutboundPackingList>.Register(e => e.BoxNo);
        /// <summary>
        /// 纸箱条码
        /// </summary>
        public string BoxNo
        {
            // BoxNo, the carton barcode, is one of three separate identifiers, along with
            // PackageNo for the outer label and LabelNo for the item label. Only LabelNo is the
            // display member.
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }

        /// <summary>
        /// 纸箱编码
        /// </summary>
        [Label("纸箱编码")]
        public static readonly Property<string> CartonPackSpecificationCodeProperty = P<OutboundPackingList>.Register(e => e.CartonPackSpecificationCode);
        /// <summary>
        /// 纸箱编码
        /// </summary>
        public string CartonPackSpecificationCode
        {
            // The carton specification code is stored as a copy, not as a reference. Changing the
            // specification elsewhere does not update it.
            get { return GetProperty(CartonPackSpecificationCodeProperty); }
            set { SetProperty(CartonPackSpecificationCodeProperty, value); }
        }

        /// <summary>
        /// 纸箱名称
        /// </summary>
        [Label("纸箱名称")]
        public static readonly Property<string> CartonPackSpecificationNameProperty = P<OutboundPackingList>.Register(e => e.CartonPackSpecificationName);
        /// <summary>
        /// 纸箱名称
        /// </summary>
        public string CartonPackSpecificationName
        {
            // The carton name is copied alongside the code and is kept only by whoever fills both.
            get { return GetProperty(CartonPackSpecificationNameProperty); }
            set { SetProperty(CartonPackSpecificationNameProperty, value); }
        }

        /// <summary>
        /// 泡重
        /// </summary>
        [Label("泡重")]
        public static readonly Property<decimal?> BubbleWeightProperty = P<OutboundPackingList>.Register(e => e.BubbleWeight);
        /// <summary>
        /// 泡重
        /// </summary>
        public decimal? BubbleWeight
        {
            // BubbleWeight is nullable per box, so null can mean not measured. The total
            // BoxBubbleWeight is a non-nullable decimal, so totals always read as a number.
            get { return GetProperty(BubbleWeightProperty); }
            set { SetProperty(BubbleWeightProperty, value); }
        }

        /// <summary>
        /// 体积
        /// </summary>
        [Label("体积")]
        public static readonly Property<decimal?> VolumeProperty = P<OutboundPackingList>.Register(e => e.Volume);
        /// <summary>
        /// 体积
        /// </summary>
        public decimal? Volume
        {
            // Volume is nullable like the per-box weights. Callers summing it must handle null.
            get { return GetProperty(VolumeProperty); }
            set { SetProperty(VolumeProperty, value); }
        }

        /// <summary>
        /// 箱状态
        /// </summary>
        [Label("箱状态")]
        public static readonly Property<BoxState> BoxStateProperty = P<OutboundPackingList>.Register(e => e.BoxState);
        /// <summary>
        /// 箱状态
        /// </summary>
        public BoxState BoxState
        {
            // BoxState is typed by its own enum. It is kept apart from PackingState, so each can
            // change without the other.
            get { return GetProperty(BoxStateProperty); }
            set { SetProperty(BoxStateProperty, value); }
        }

        /// <summary>
        /// 外箱标签号
        /// </summary>
        [Label("外箱标签号")]
        public static readonly Property<string> PackageNoProperty = P<OutboundPackingList>.Register(e => e.PackageNo);
        /// <summary>
        /// 外箱标签号
        /// </summary>
        public string PackageNo
        {
            // The outer label number is held separately from BoxNo. The two can differ for the
            // same carton.
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// 物料标签号
        /// </summary>
        [Label("物料标签号")]
        public static readonly Property<string> LabelNoProperty = P<OutboundPackingList>.Register(e => e.LabelNo);
        /// <summary>
        /// 物料标签号
        /// </summary>
        public string LabelNo
        {
            // LabelNo is named by the DisplayMember attribute, so this string is what identifies a
            // row wherever the entity is displayed.
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<OutboundPackingList>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty is a non-nullable decimal, which allows fractional quantities. It is expressed
            // in the unit given by UnitName and UnitCode.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<OutboundPackingList>.Register(e => e.UnitName);
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            // The unit name is text copied next to UnitCode rather than a reference. The two can
            // drift apart if only one is set.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 单位编码
        /// </summary>
        [Label("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<OutboundPackingList>.Register(e => e.UnitCode);
        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode
        {
            get { return GetProperty(UnitCodeProperty); }
            set { SetProperty(UnitCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OutboundPackingList>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // The item code is stored as text together with ItemName and SpecificationModel, with
            // no item reference on this entity.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OutboundPackingList>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<OutboundPackingList>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // The specification model is descriptive text only.
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 发货通知单号
        /// </summary>
        [Label("发货通知单号")]
        public static readonly Property<string> ShippingNoticePlanNoProperty = P<OutboundPackingList>.Register(e => e.ShippingNoticePlanNo);
        /// <summary>
        /// 发货通知单号
        /// </summary>
        public string ShippingNoticePlanNo
        {
            // The shipping notice number and its line number are both strings. Line numbers
            // therefore compare as text, for example "10" orders before "9".
            get { return GetProperty(ShippingNoticePlanNoProperty); }
            set { SetProperty(ShippingNoticePlanNoProperty, value); }
        }

        /// <summary>
        /// 发货行号
        /// </summary>
        [Label("发货行号")]
        public static readonly Property<string> ShippingNoticePlanLineNoProperty = P<OutboundPackingList>.Register(e => e.ShippingNoticePlanLineNo);
        /// <summary>
        /// 发货行号
        /// </summary>
        public string ShippingNoticePlanLineNo
        {
            // Pairs with ShippingNoticePlanNo to point at one notice line. Neither is validated
            // here.
            get { return GetProperty(ShippingNoticePlanLineNoProperty); }
            set { SetProperty(ShippingNoticePlanLineNoProperty, value); }
        }

        /// <summary>
        /// 销售出库单号
        /// </summary>
        [Label("销售出库单号")]
        public static readonly Property<string> SaleOutSONoProperty = P<OutboundPackingList>.Register(e => e.SaleOutSONo);
        /// <summary>
        /// 销售出库单号
        /// </summary>
        public string SaleOutSONo
        {
            // The sales outbound number pairs with SaleOutSOLineNo in the same way as the shipping
            // notice fields.
            get { return GetProperty(SaleOutSONoProperty); }
            set { SetProperty(SaleOutSONoProperty, value); }
        }

        /// <summary>
        /// 出库行号
        /// </summary>
        [Label("出库行号")]
        public static readonly Property<string> SaleOutSOLineNoProperty = P<OutboundPackingList>.Register(e => e.SaleOutSOLineNo);
        /// <summary>
        /// 出库行号
        /// </summary>
        public string SaleOutSOLineNo
        {
            // Like the other line numbers it is a string, so numeric ordering needs a conversion.
            get { return GetProperty(SaleOutSOLineNoProperty); }
            set { SetProperty(SaleOutSOLineNoProperty, value); }
        }

        /// <summary>
        /// 物料净重
        /// </summary>
        [Label("物料净重")]
        public static readonly Property<decimal?> ItemWeightProperty = P<OutboundPackingList>.Register(e => e.ItemWeight);
        /// <summary>
        /// 物料净重
        /// </summary>
        public decimal? ItemWeight
        {
            // The item net weight is nullable per row. BoxWeight holds the non-nullable total.
            get { return GetProperty(ItemWeightProperty); }
            set { SetProperty(ItemWeightProperty, value); }
        }

        #region Customer-客户
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<OutboundPackingList>.RegisterRefId(e => e.CustomerId, ReferenceType.Weak);
        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<OutboundPackingList>.RegisterRef(e => e.Customer, CustomerIdProperty);
		/// <summary>
		/// 客户
		/// </summary>
		public double? CustomerId
		{
			// Unlike PackingRequireBillId, this casts to double?, so a row with no customer reads
			// as null instead of failing to unbox.
			get { return (double?)this.GetRefId(CustomerIdProperty); }
			set { this.SetRefId(CustomerIdProperty, value); }
		}
		/// <summary>
		/// 客户
		/// </summary>
		public Customer Customer
		{
			// Returns the customer through CustomerProperty, which shares CustomerIdProperty with
			// the getter above.
			get { return this.GetRefEntity(CustomerProperty); }
			set { this.SetRefEntity(CustomerProperty, value); }
		}
		#endregion


		/// <summary>
		/// 客户编码
		/// </summary>
		[Label("客户编码")]
		public static readonly Property<string> CustomerCodeProperty = P<OutboundPackingList>.Register(e => e.CustomerCode);
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode
        {
            // CustomerCode and CustomerName are copies held beside the weak Customer reference.
            // They stay on the row whatever the reference holds.
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OutboundPackingList>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 总箱数
        /// </summary>
        [Label("总箱数")]
        public static readonly Property<decimal> BoxQtyProperty = P<OutboundPackingList>.Register(e => e.BoxQty);
        /// <summary>
        /// 总箱数
        /// </summary>
        public decimal BoxQty
        {
            // The total box count is typed decimal, not int. Comparisons with BoxIndex, which is
            // int, need a conversion.
            get { return GetProperty(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }

        /// <summary>
        /// 总泡重
        /// </summary>
        [Label("总泡重")]
        public static readonly Property<decimal> BoxBubbleWeightProperty = P<OutboundPackingList>.Register(e => e.BoxBubbleWeight);
        /// <summary>
        /// 总泡重
        /// </summary>
        public decimal BoxBubbleWeight
        {
            // The total bubble weight is non-nullable, unlike the per-box BubbleWeight. Nothing in
            // this class computes it from the rows.
            get { return GetProperty(BoxBubbleWeightProperty); }
            set { SetProperty(BoxBubbleWeightProperty, value); }
        }

        /// <summary>
        /// 总重量
        /// </summary>
        [Label("总重量")]
        public static readonly Property<decimal> BoxWeightProperty = P<OutboundPackingList>.Register(e => e.BoxWeight);
        /// <summary>
        /// 总重量
        /// </summary>
        public decimal BoxWeight
        {
            // The total weight is likewise a stored value, not derived here from ItemWeight or
            // Qty.
            get { return GetProperty(BoxWeightProperty); }
            set { SetProperty(BoxWeightProperty, value); }
        }

        /// <summary>
        /// 打印次数
        /// </summary>
        [Label("打印次数")]
        public static readonly Property<int> PrintTimeProperty = P<OutboundPackingList>.Register(e => e.PrintTime);
        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintTime
        {
            // The print count is an int. Nothing in this class increments it.
            get { return GetProperty(PrintTimeProperty); }
            set { SetProperty(PrintTimeProperty, value); }
        }

        #region CreateBy-创建人
		/// <summary>
		/// 创建人
		/// </summary>
		[Label("创建人")]
		public static readonly IRefIdProperty CreateByIdProperty = P<OutboundPackingList>.RegisterRefId(e => e.CreateById, ReferenceType.Weak);
		/// <summary>
		/// 创建人
		/// </summary>
		public static readonly RefEntityProperty<Employee> CreateByProperty = P<OutboundPackingList>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
		/// <summary>
		/// 创建人
		/// </summary>
		public double CreateById
		{
			// The creator id is unboxed to a non-nullable double even though the reference is
			// Weak, whereas CustomerId uses double?.
			get { return (double)this.GetRefId(CreateByIdProperty); }
			set { this.SetRefId(CreateByIdProperty, value); }
		}
		/// <summary>
		/// 创建人
		/// </summary>
		public Employee CreateBy
		{
			// Resolves the creating employee through CreateByProperty, which is registered against
			// CreateByIdProperty.
			get { return this.GetRefEntity(CreateByProperty); }
			set { this.SetRefEntity(CreateByProperty, value); }
		}
		#endregion


		/// <summary>
		/// 创建时间
		/// </summary>
		[Label("创建时间")]
		public static readonly Property<DateTime> CreateDateProperty = P<OutboundPackingList>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // CreateDate is a non-nullable DateTime, so it always holds a value.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        #region UpdateBy-修改人
		/// <summary>
		/// 修改人
		/// </summary>
		[Label("修改人")]
		public static readonly IRefIdProperty UpdateByIdProperty = P<OutboundPackingList>.RegisterRefId(e => e.UpdateById, ReferenceType.Weak);
		/// <summary>
		/// 修改人
		/// </summary>
		public static readonly RefEntityProperty<Employee> UpdateByProperty = P<OutboundPackingList>.RegisterRef(e => e.UpdateBy, UpdateByIdProperty);
		/// <summary>
		/// 修改人
		/// </summary>
		public double UpdateById
		{
			// The updater id follows the same non-nullable double cast as CreateById.
			get { return (double)this.GetRefId(UpdateByIdProperty); }
			set { this.SetRefId(UpdateByIdProperty, value); }
		}
		/// <summary>
		/// 修改人
		/// </summary>
		public Employee UpdateBy
		{
			// Resolves the updating employee through UpdateByProperty, registered against
			// UpdateByIdProperty.
			get { return this.GetRefEntity(UpdateByProperty); }
			set { this.SetRefEntity(UpdateByProperty, value); }
		}
		#endregion


		/// <summary>
		/// 修改时间
		/// </summary>
		[Label("修改时间")]
		public static readonly Property<DateTime> UpdateDateProperty = P<OutboundPackingList>.Register(e => e.UpdateDate);
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            // UpdateDate is non-nullable like CreateDate.
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }

        /// <summary>
        /// 箱编号
        /// </summary>
        [Label("箱编号")]
        public static readonly Property<int> IndexProperty = P<OutboundPackingList>.Register(e => e.BoxIndex);
        /// <summary>
        /// 箱编号
        /// </summary>
        public int BoxIndex
        {
            // The box number is held by IndexProperty, not by a property named after BoxIndex.
            // Code that addresses it by descriptor must use IndexProperty.
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }
    }
}
