/*
 * Records one box group of a packing requirement bill: a box definition, a box count, start and
 * end numbers, an optional carton specification, three weights, two flags and a list of item
 * lines. Each value is registered once as a static descriptor. The matching instance property
 * reads and writes it through GetProperty and SetProperty, with no backing field. View descriptors
 * get their values along reference paths to the parent bill and to the carton specification. The
 * config class at the end binds the entity to its table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.WMS.Shipment.ShippingBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	/// <summary>
	/// A child entity: its owner is the bill referenced through PackingRequireBillIdProperty, and
	/// it owns the RequireDetailItem rows in DetailList.
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("需求明细")]
	public class PackingRequireDetail : DataEntity
	{
		#region PropertyDefines

		[Label("箱定义号")]
		public static readonly Property<string> BoxDefinitionProperty = P<PackingRequireDetail>.Register(e => e.BoxDefinition);

		[Label("箱数")]
		public static readonly Property<int> BoxQtyProperty = P<PackingRequireDetail>.Register(e => e.BoxQty);

		/// <summary>
		/// StartAt and EndAt are stored as separate integers, and this class enforces no relation
		/// between them or to BoxQty.
		/// </summary>
		[Label("开始")]
		public static readonly Property<int> StartAtProperty = P<PackingRequireDetail>.Register(e => e.StartAt);

		[Label("结束")]
		public static readonly Property<int> EndAtProperty = P<PackingRequireDetail>.Register(e => e.EndAt);

		/// <summary>
		/// Registered as ReferenceType.Normal and read through GetRefNullableId, so the carton id
		/// is a double? that may be null.
		/// </summary>
		public static readonly IRefIdProperty CartonPackSpecificationIdProperty = P<PackingRequireDetail>.RegisterRefId(e => e.CartonPackSpecificationId, ReferenceType.Normal);
		public static readonly RefEntityProperty<CYVIVO.WMS.Shipment.ShippingBoxs.CartonPackSpecification> CartonPackSpecificationProperty = P<PackingRequireDetail>.RegisterRef(e => e.CartonPackSpecification, CartonPackSpecificationIdProperty);

		/// <summary>
		/// The three stored weights are independent decimals, and none is computed here.
		/// BubbleWeight, further down, is instead read from the carton's item.
		/// </summary>
		[Label("毛重")]
		public static readonly Property<decimal> GrossWeightProperty = P<PackingRequireDetail>.Register(e => e.GrossWeight);

		[Label("泡重")]
		public static readonly Property<decimal> FullBubbleWeightProperty = P<PackingRequireDetail>.Register(e => e.FullBubbleWeight);

		[Label("重量")]
		public static readonly Property<decimal> WeightProperty = P<PackingRequireDetail>.Register(e => e.Weight);

		/// <summary>
		/// This row's own flag. It is separate from the view IsCreate, which follows the parent
		/// bill's IsCreate.
		/// </summary>
		[Label("是否生成箱码")]
		public static readonly Property<bool> IsCreateBoxProperty = P<PackingRequireDetail>.Register(e => e.IsCreateBox);

		[Label("是否样机")]
		public static readonly Property<CYVIVO.Core.Enums.IsSample?> IsMachineProperty = P<PackingRequireDetail>.Register(e => e.IsMachine);

		/// <summary>
		/// ReferenceType.Parent marks the owning bill. Its id is a non-nullable double read through
		/// GetRefId.
		/// </summary>
		public static readonly IRefIdProperty PackingRequireBillIdProperty = P<PackingRequireDetail>.RegisterRefId(e => e.PackingRequireBillId, ReferenceType.Parent);
		public static readonly RefEntityProperty<PackingRequireBill> PackingRequireBillProperty = P<PackingRequireDetail>.RegisterRef(e => e.PackingRequireBill, PackingRequireBillIdProperty);

		/// <summary>
		/// Holds the RequireDetailItem rows whose PackingRequireDetailIdProperty points back to
		/// this row.
		/// </summary>
		public static readonly ListProperty<EntityList<RequireDetailItem>> DetailListProperty = P<PackingRequireDetail>.RegisterList(e => e.DetailList);

		/// <summary>
		/// Each view descriptor takes its value from the path in its second lambda. For example,
		/// PackingRequireBillNo follows PackingRequireBill, then No.
		/// </summary>
		[Label("装箱需求单号")]
		public static readonly Property<string> PackingRequireBillNoProperty = P<PackingRequireDetail>.RegisterView(e => e.PackingRequireBillNo, p => p.PackingRequireBill.No);

		[Label("纸箱编码")]
		public static readonly Property<string> CartonPackSpecificationCodeProperty = P<PackingRequireDetail>.RegisterView(e => e.CartonPackSpecificationCode, p => p.CartonPackSpecification.Code);

		/// <summary>
		/// Name, model and BubbleWeight go two hops, through CartonPackSpecification to its Item,
		/// so they rely on both references being present.
		/// </summary>
		[Label("纸箱名称")]
		public static readonly Property<string> CartonPackSpecificationNameProperty = P<PackingRequireDetail>.RegisterView(e => e.CartonPackSpecificationName, p => p.CartonPackSpecification.Item.Name);

		[Label("纸箱规格")]
		public static readonly Property<string> CartonPackSpecificationModelProperty = P<PackingRequireDetail>.RegisterView(e => e.CartonPackSpecificationModel, p => p.CartonPackSpecification.Item.SpecificationModel);

		[Label("泡重")]
		public static readonly Property<decimal?> BubbleWeightProperty = P<PackingRequireDetail>.RegisterView(e => e.BubbleWeight, p => p.CartonPackSpecification.Item.BubbleWeight);

		/// <summary>
		/// PackingState and IsCreate follow the parent bill, so every detail row of one bill
		/// reports that bill's values.
		/// </summary>
		[Label("装箱状态")]
		public static readonly Property<PackingState> PackingStateProperty = P<PackingRequireDetail>.RegisterView(e => e.PackingState, p => p.PackingRequireBill.PackingState);

		[Label("生成条码")]
		public static readonly Property<bool> IsCreateProperty = P<PackingRequireDetail>.RegisterView(e => e.IsCreate, p => p.PackingRequireBill.IsCreate);
		#endregion PropertyDefines

		#region Properties

		public string BoxDefinition
		{
			get { return GetProperty(BoxDefinitionProperty); }
			set { SetProperty(BoxDefinitionProperty, value); }
		}

		public CYVIVO.Core.Enums.IsSample? IsMachine
		{
			get { return GetProperty(IsMachineProperty); }
			set { SetProperty(IsMachineProperty, value); }
		}

		public int BoxQty
		{
			get { return GetProperty(BoxQtyProperty); }
			set { SetProperty(BoxQtyProperty, value); }
		}

		public int StartAt
		{
			get { return GetProperty(StartAtProperty); }
			set { SetProperty(StartAtProperty, value); }
		}

		public int EndAt
		{
			get { return GetProperty(EndAtProperty); }
			set { SetProperty(EndAtProperty, value); }
		}

		public double? CartonPackSpecificationId
		{
			get
			{
				return GetRefNullableId(CartonPackSpecificationIdProperty);
			}
			set { SetRefNullableId(CartonPackSpecificationIdProperty, value); }
		}

		public CYVIVO.WMS.Shipment.ShippingBoxs.CartonPackSpecification CartonPackSpecification
		{
			get
			{
				return GetRefEntity(CartonPackSpecificationProperty);
			}
			set
			{
				SetRefEntity(CartonPackSpecificationProperty, value);
			}
		}

		public decimal GrossWeight
		{
			get { return GetProperty(GrossWeightProperty); }
			set { SetProperty(GrossWeightProperty, value); }
		}

		public decimal FullBubbleWeight
		{
			get { return GetProperty(FullBubbleWeightProperty); }
			set { SetProperty(FullBubbleWeightProperty, value); }
		}

		public decimal Weight
		{
			get { return GetProperty(WeightProperty); }
			set { SetProperty(WeightProperty, value); }
		}

		public bool IsCreateBox
		{
			get { return GetProperty(IsCreateBoxProperty); }
			set { SetProperty(IsCreateBoxProperty, value); }
		}

		public double PackingRequireBillId
		{
			get
			{
				return GetRefId(PackingRequireBillIdProperty);
			}
			set { SetRefId(PackingRequireBillIdProperty, value); }
		}

		public PackingRequireBill PackingRequireBill
		{
			get
			{
				return GetRefEntity(PackingRequireBillProperty);
			}
			set
			{
				SetRefEntity(PackingRequireBillProperty, value);
			}
		}

		/// <summary>
		/// Has no setter. Rows are added to the EntityList that GetLazyList returns instead of
		/// assigning a new list.
		/// </summary>
		public EntityList<RequireDetailItem> DetailList
		{
			get { return GetLazyList<EntityList<RequireDetailItem>>(DetailListProperty); }
		}

		public string PackingRequireBillNo
		{
			get { return GetProperty(PackingRequireBillNoProperty); }
		}

		public string CartonPackSpecificationCode
		{
			get { return GetProperty(CartonPackSpecificationCodeProperty); }
		}

		public string CartonPackSpecificationName
		{
			get { return GetProperty(CartonPackSpecificationNameProperty); }
		}

		public string CartonPackSpecificationModel
		{
			get { return GetProperty(CartonPackSpecificationModelProperty); }
		}

		/// <summary>
		/// Unlike the other view properties in this class, this one exposes a setter, which writes
		/// through SetProperty on the view descriptor.
		/// </summary>
		public decimal? BubbleWeight
		{
			get { return GetProperty(BubbleWeightProperty); }
			set { SetProperty(BubbleWeightProperty, value); }
		}

		public PackingState PackingState
		{
			get { return GetProperty(PackingStateProperty); }
		}

		public bool IsCreate
		{
			get { return GetProperty(IsCreateProperty); }
		}
		#endregion Properties
	}

	#region Configuration
	/// <summary>
	/// Persistence settings: MapTable names table PKG_REQ_BILL_DTL, MapAllProperties is chained
	/// onto it, and EnablePhantoms is switched on for the entity.
	/// </summary>
	internal class PackingRequireDetailConfig : EntityConfig<PackingRequireDetail>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("PKG_REQ_BILL_DTL").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
	#endregion Configuration
}
