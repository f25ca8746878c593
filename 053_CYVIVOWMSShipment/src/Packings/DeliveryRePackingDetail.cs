/*
 * Describes one packed line of an outgoing repacking list: its line number, carton count, weight,
 * requirement date and the carton specification used. The line is tied to its owning
 * DeliveryRePackingList through a parent reference. The id and entity accessors of that reference
 * are registered as one pair, and the line has its own lazily fetched list of DeliveryReItemList
 * rows. Several values, such as carton code, name and model, bubble and box weight, and the
 * header's state and number, are registered with RegisterView, each naming a path through a
 * reference. DeliveryRePackingDetailConfig then maps the registered properties to one table.
 */
using CYVIVO.WMS.Shipment.ShippingBoxs;
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings
{
	
	#region 实体
	/// <summary>
	/// Marked with ChildEntity. Its owner is DeliveryRePackingList, whose DetailListProperty lists
	/// this type, and DeliveryRePackingListIdProperty points back to it with ReferenceType.Parent.
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("装箱明细")]
	public class DeliveryRePackingDetail : DataEntity
	{
		/// <summary>
		/// Line position backed by LineNoProperty. Nothing in this class assigns or checks it, so
		/// numbering and uniqueness within a list are left to the code that builds the lines.
		/// </summary>
		public int LineNo
		{
			get { return GetProperty(LineNoProperty); }
			set { this.SetProperty(LineNoProperty, value); }
		}
		/// <summary>
		/// 纸箱规格
		/// </summary>
		public double? CartonPackSpecificationId
		{
			// Nullable because the carton reference is a ReferenceType.Normal link that a line may
			// leave unset. It is read with GetRefNullableId and cast to double?, unlike the
			// required parent id further down.
			get {return (double?)GetRefNullableId(CartonPackSpecificationIdProperty); }
			set { this.SetRefNullableId(CartonPackSpecificationIdProperty, value); }
		}
		/// <summary>
		/// 纸箱规格
		/// </summary>
		public CYVIVO.WMS.Shipment.ShippingBoxs.CartonPackSpecification CartonPackSpecification
		{
			// Entity side of the same link as CartonPackSpecificationId.
			// CartonPackSpecificationProperty is registered with
			// CartonPackSpecificationIdProperty, so both accessors describe one reference and
			// should not be set to different cartons.
			get { return GetRefEntity(CartonPackSpecificationProperty); }
			set { SetRefEntity(CartonPackSpecificationProperty, value); }
		}
		/// <summary>
		/// 件数
		/// </summary>
		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { this.SetProperty(QtyProperty, value); }
		}
		/// <summary>
		/// 重量
		/// </summary>
		public decimal Weight
		{
			get { return GetProperty(WeightProperty); }
			set { this.SetProperty(WeightProperty, value); }
		}
		/// <summary>
		/// 出货装箱单
		/// </summary>
		public double DeliveryRePackingListId
		{
			// Non-nullable, unlike the carton id. This is the ReferenceType.Parent link, so every
			// detail line carries the id of the list that owns it.
			get {return (double)GetRefId(DeliveryRePackingListIdProperty); }
			set { this.SetRefId(DeliveryRePackingListIdProperty, value); }
		}
		/// <summary>
		/// 出货装箱单
		/// </summary>
		public DeliveryRePackingList DeliveryRePackingList
		{
			get { return GetRefEntity(DeliveryRePackingListProperty); }
			set { SetRefEntity(DeliveryRePackingListProperty, value); }
		}
		/// <summary>
		/// 包装拣货项明细
		/// </summary>
		public EntityList<DeliveryReItemList> DetailList
		{
			// Getter only, obtained through GetLazyList. Callers work with the returned list
			// rather than replacing it.
			get { return GetLazyList(DetailListProperty);}
		}
		/// <summary>
		/// 需求时间
		/// </summary>
		public DateTime? RequireDate
		{
			get { return GetProperty(RequireDateProperty); }
			set { this.SetProperty(RequireDateProperty, value); }
		}
		/// <summary>
		/// Getter only; the value is defined by the view registered on
		/// CartonPackSpecificationCodeProperty below.
		/// </summary>
		public string CartonPackSpecificationCode
		{
			get { return GetProperty(CartonPackSpecificationCodeProperty); }
		}
		public string CartonPackSpecificationName
		{
			get { return GetProperty(CartonPackSpecificationNameProperty); }
		}
		public string CartonPackSpecificationSpecificationModel
		{
			get { return GetProperty(CartonPackSpecificationSpecificationModelProperty); }
		}
		public decimal? BubbleWeight
		{
			get { return GetProperty(BubbleWeightProperty); }
			set { this.SetProperty(BubbleWeightProperty, value); }
		}
		public decimal? BoxWeight
		{
			get { return GetProperty(BoxWeightProperty); }
			set { this.SetProperty(BoxWeightProperty, value); }
		}

        /// <summary>
        /// 主表状态
        /// </summary>
        public DeliveryRePackingState? State
        {
            // Exposes the header's State on each detail line through the view path
            // DeliveryRePackingList.State. It has no setter, so state changes go through the
            // header.
            get { return GetProperty(StateProperty); }
        }
        /// <summary>
        /// 出货装箱单号
        /// </summary>
        public string DeliveryRePackingListNo
        {
            get { return GetProperty(DeliveryRePackingListNoProperty); }
        }

		#region 属性
		/// <summary>
		/// 行号
		/// </summary>
		[Label("行号")]
		public static readonly Property<int> LineNoProperty = P<DeliveryRePackingDetail>.Register(e => e.LineNo);
		/// <summary>
		/// 纸箱规格
		/// </summary>
		public static readonly IRefIdProperty CartonPackSpecificationIdProperty = P<DeliveryRePackingDetail>.RegisterRefId<double>(e => e.CartonPackSpecificationId, ReferenceType.Normal);
		/// <summary>
		/// 纸箱规格
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.WMS.Shipment.ShippingBoxs.CartonPackSpecification> CartonPackSpecificationProperty = P<DeliveryRePackingDetail>.RegisterRef<CYVIVO.WMS.Shipment.ShippingBoxs.CartonPackSpecification>(e => e.CartonPackSpecification, CartonPackSpecificationIdProperty);
		/// <summary>
		/// 件数
		/// </summary>
		[Label("件数")]
		public static readonly Property<decimal> QtyProperty = P<DeliveryRePackingDetail>.Register(e => e.Qty);
		/// <summary>
		/// 重量
		/// </summary>
		[Label("重量")]
		public static readonly Property<decimal> WeightProperty = P<DeliveryRePackingDetail>.Register(e => e.Weight);
		/// <summary>
		/// 出货装箱单
		/// </summary>
		public static readonly IRefIdProperty DeliveryRePackingListIdProperty = P<DeliveryRePackingDetail>.RegisterRefId<double>(e => e.DeliveryRePackingListId, ReferenceType.Parent);
		/// <summary>
		/// 出货装箱单
		/// </summary>
		public static readonly RefEntityProperty<DeliveryRePackingList> DeliveryRePackingListProperty = P<DeliveryRePackingDetail>.RegisterRef<DeliveryRePackingList>(e => e.DeliveryRePackingList, DeliveryRePackingListIdProperty);
		/// <summary>
		/// 包装拣货项明细
		/// </summary>
		public static readonly ListProperty<EntityList<DeliveryReItemList>> DetailListProperty = P<DeliveryRePackingDetail>.RegisterList(e => e.DetailList);
		/// <summary>
		/// 需求时间
		/// </summary>
		[Label("需求时间")]
		public static readonly Property<DateTime?> RequireDateProperty = P<DeliveryRePackingDetail>.Register(e => e.RequireDate);
		/// <summary>
		/// View over CartonPackSpecification.Code. The next four views go one step further, through
		/// the specification's Item, to reach name, model, bubble weight and weight.
		/// </summary>
		[Label("纸箱编码")]
		public static readonly Property<string> CartonPackSpecificationCodeProperty = P<DeliveryRePackingDetail>.RegisterView(e => e.CartonPackSpecificationCode, p => p.CartonPackSpecification.Code);
		[Label("纸箱名称")]
		public static readonly Property<string> CartonPackSpecificationNameProperty = P<DeliveryRePackingDetail>.RegisterView(e => e.CartonPackSpecificationName, p => p.CartonPackSpecification.Item.Name);
		[Label("纸箱规格")]
		public static readonly Property<string> CartonPackSpecificationSpecificationModelProperty = P<DeliveryRePackingDetail>.RegisterView(e => e.CartonPackSpecificationSpecificationModel, p => p.CartonPackSpecification.Item.SpecificationModel);
		[Label("泡重")]
		public static readonly Property<decimal?> BubbleWeightProperty = P<DeliveryRePackingDetail>.RegisterView(e => e.BubbleWeight, p => p.CartonPackSpecification.Item.BubbleWeight);
		/// <summary>
		/// BoxWeight reads Item.Weight of the carton specification. This makes it the carton's own
		/// weight, separate from the line's stored Weight field.
		/// </summary>
		[Label("纸箱净重")]
		public static readonly Property<decimal?> BoxWeightProperty = P<DeliveryRePackingDetail>.RegisterView(e => e.BoxWeight, p => p.CartonPackSpecification.Item.Weight);

        /// <summary>
        /// 主表状态
        /// </summary>
        [Label("主表状态")]
        public static readonly Property<DeliveryRePackingState?> StateProperty = P<DeliveryRePackingDetail>.RegisterView(e => e.State, p => p.DeliveryRePackingList.State);

        /// <summary>
        /// 发货装箱单号
        /// </summary>
        [Label("发货装箱单号")]
        public static readonly Property<string> DeliveryRePackingListNoProperty = P<DeliveryRePackingDetail>.RegisterView(e => e.DeliveryRePackingListNo,
            p => p.DeliveryRePackingList.No);
        #endregion
    }

	/// <summary>
	/// Internal configuration for DeliveryRePackingDetail, derived from EntityConfig&lt;T&gt;;
	/// ConfigMeta holds its table mapping.
	/// </summary>
	internal class DeliveryRePackingDetailConfig : EntityConfig<DeliveryRePackingDetail>
	{
		protected override void ConfigMeta()
		{
			// Table name DELIVERY_RE_PKG_LIST_DTL, beside the header's DELIVERY_RE_PKG_LIST.
			// MapAllProperties is chained onto MapTable, so no property is mapped one by one here.
			Meta.MapTable("DELIVERY_RE_PKG_LIST_DTL").MapAllProperties();
			// EnablePhantoms is called on both this config and the header's, so the two tables are
			// configured alike.
			Meta.EnablePhantoms();
		}
	}
	#endregion
}
