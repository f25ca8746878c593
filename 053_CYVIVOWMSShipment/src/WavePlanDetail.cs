/*
 * Defines a wave plan detail line, a child entity owned by WavePlan, whose values live in the
 * framework's managed-property store rather than in fields. Each static descriptor is registered
 * once for the type, and the instance accessor reads or writes through GetProperty or SetProperty
 * with that descriptor. References come in pairs: a double id property, plus an entity property
 * registered against that id property. The quantities, manual flag and wave state are plain stored
 * values. The item code, name, specification, unit, weight and volume are read-only views resolved
 * through the referenced Item.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
	///<summary>
	///波次明细
	///</summary>
	[Serializable]
	[CYVIVO.ChildEntity]
	[Label("波次明细")]
	public class WavePlanDetail : DataEntity
	{
		#region Property

		///<summary>
		///行号
		///</summary>
		[Label("行号")]
		public static readonly Property<string> LineNoProperty = P<WavePlanDetail>.Register(e => e.LineNo);
		/// <summary>
		/// The line number is kept as a string, so any sort or comparison on it is textual rather
		/// than numeric; for example, "10" orders before "9".
		/// </summary>
		public string LineNo
		{
			get { return GetProperty(LineNoProperty); }
			set { SetProperty(LineNoProperty, value); }
		}

		///<summary>
		///合并数
		///</summary>
		[Label("合并数")]
		public static readonly Property<decimal> QtyProperty = P<WavePlanDetail>.Register(e => e.Qty);
		/// <summary>
		/// The four quantities (merged, assigned, picked and sown) are independent decimals.
		/// Nothing in this class keeps them in step or bounds one by another, so any such rule
		/// depends on the code that sets them.
		/// </summary>
		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		///<summary>
		///分配数
		///</summary>
		[Label("分配数")]
		public static readonly Property<decimal> AssignQtyProperty = P<WavePlanDetail>.Register(e => e.AssignQty);
		public decimal AssignQty
		{
			get { return GetProperty(AssignQtyProperty); }
			set { SetProperty(AssignQtyProperty, value); }
		}

		///<summary>
		///拣货数
		///</summary>
		[Label("拣货数")]
		public static readonly Property<decimal> PickingQtyProperty = P<WavePlanDetail>.Register(e => e.PickingQty);
		public decimal PickingQty
		{
			get { return GetProperty(PickingQtyProperty); }
			set { SetProperty(PickingQtyProperty, value); }
		}

		///<summary>
		///播种数
		///</summary>
		[Label("播种数")]
		public static readonly Property<decimal> SowQtyProperty = P<WavePlanDetail>.Register(e => e.SowQty);
		public decimal SowQty
		{
			get { return GetProperty(SowQtyProperty); }
			set { SetProperty(SowQtyProperty, value); }
		}

		///<summary>
		///是否人工拣货
		///</summary>
		[Label("是否人工拣货")]
		public static readonly Property<bool> IsManualProperty = P<WavePlanDetail>.Register(e => e.IsManual);
		public bool IsManual
		{
			get { return GetProperty(IsManualProperty); }
			set { SetProperty(IsManualProperty, value); }
		}
		
		///<summary>
		///波次状态
		///</summary>
		[Label("波次状态")]
		public static readonly Property<WaveState> WaveStateProperty = P<WavePlanDetail>.Register(e => e.WaveState);
		/// <summary>
		/// Wave state is held on the detail line itself; this class does not derive it from the
		/// parent WavePlan.
		/// </summary>
		public WaveState WaveState
		{
			get { return GetProperty(WaveStateProperty); }
			set { SetProperty(WaveStateProperty, value); }
		}
		
		///<summary>
		///旧品规则名字
		///</summary>
		public static readonly IRefIdProperty TurnOverRuleIdProperty = P<WavePlanDetail>.RegisterRefId(e => e.TurnOverRuleId, ReferenceType.Default);
		/// <summary>
		/// GetRefId returns an object that is unboxed to double here, so the stored id must be a
		/// boxed double; any other boxed type makes the cast throw InvalidCastException.
		/// </summary>
		public double TurnOverRuleId
		{
			get { return (double)GetRefId(TurnOverRuleIdProperty); }
			set { SetRefId(TurnOverRuleIdProperty, value); }
		}

        /// <summary>
        ///  旧品规则名字
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<WavePlanDetail>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
		/// <summary>
		/// 旧品规则名字
		/// </summary>
		public TurnOverRule TurnOverRule
		{
			// The entity is read and written through TurnOverRuleProperty, which was registered
			// against TurnOverRuleIdProperty, so the id and the entity belong to one reference.
			get { return GetRefEntity(TurnOverRuleProperty) ; }
			set { SetRefEntity(TurnOverRuleProperty, value); }
		}
		
		///<summary>
		///分配规则
		///</summary>
		public static readonly IRefIdProperty AssignRuleIdProperty = P<WavePlanDetail>.RegisterRefId(e => e.AssignRuleId, ReferenceType.Default);
		/// <summary>
		/// This uses the same id and entity pairing as the turnover rule, with the same unboxing
		/// cast to double.
		/// </summary>
		public double AssignRuleId
		{
			get { return (double)GetRefId(AssignRuleIdProperty); }
			set { SetRefId(AssignRuleIdProperty, value); }
		}

        /// <summary>
        ///  分配规则
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<WavePlanDetail>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
		/// <summary>
		/// 分配规则
		/// </summary>
		public AssignRule AssignRule
		{
			get { return GetRefEntity(AssignRuleProperty) ; }
			set { SetRefEntity(AssignRuleProperty, value); }
		}
		
		///<summary>
		///物料
		///</summary>
		public static readonly IRefIdProperty ItemIdProperty = P<WavePlanDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Default);
		public double ItemId
		{
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

        /// <summary>
        ///  物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<WavePlanDetail>.RegisterRef(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 物料
		/// </summary>
		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity(ItemProperty) ; }
			set { SetRefEntity(ItemProperty, value); }
		}

		///<summary>
		///波次计划
		///</summary>
		public static readonly IRefIdProperty WavePlanIdProperty = P<WavePlanDetail>.RegisterRefId(e => e.WavePlanId, ReferenceType.Required);
		/// <summary>
		/// This is the only reference in this class registered as ReferenceType.Required, matching
		/// the ChildEntity attribute: every detail line is tied to a WavePlan.
		/// </summary>
		public double WavePlanId
		{
			get { return (double)GetRefId(WavePlanIdProperty); }
			set { SetRefId(WavePlanIdProperty, value); }
		}

        /// <summary>
        ///  波次计划
        /// </summary>
        public static readonly RefEntityProperty<WavePlan> WavePlanProperty = P<WavePlanDetail>.RegisterRef(e => e.WavePlan, WavePlanIdProperty);
		/// <summary>
		/// 波次计划
		/// </summary>
		public WavePlan WavePlan
		{
			get { return GetRefEntity(WavePlanProperty) ; }
			set { SetRefEntity(WavePlanProperty, value); }
		}

		///<summary>
		///物料扩展属性
		///</summary>
		[MaxLength(120)]
		public static readonly Property<string> ItemExtPropProperty = P<WavePlanDetail>.Register(e => e.ItemExtProp);
		/// <summary>
		/// The attribute caps this at 120, while the config class sets the column length on its
		/// own, so a size change has to be made in both places.
		/// </summary>
		public string ItemExtProp
		{
			get { return GetProperty(ItemExtPropProperty); }
			set { SetProperty(ItemExtPropProperty, value); }
		}

		///<summary>
		///物料扩展属性
		///</summary>
		[Label("物料扩展属性")]
		[MaxLength(500)]
		public static readonly Property<string> ItemExtPropNameProperty = P<WavePlanDetail>.Register(e => e.ItemExtPropName);
		/// <summary>
		/// As with ItemExtProp, the 500 cap here and the column length set in the config class are
		/// maintained separately.
		/// </summary>
		public string ItemExtPropName
		{
			get { return GetProperty(ItemExtPropNameProperty); }
			set { SetProperty(ItemExtPropNameProperty, value); }
		}

		///<summary>
		///来源波次发运单明细Id集合
		///</summary>
		[Label("来源波次发运单明细Id集合")]
		public static readonly Property<string> WaveSoDtlIdsProperty = P<WavePlanDetail>.Register(e => e.WaveSoDtlIds);
		/// <summary>
		/// Ids of the source wave shipment-order detail lines, packed into one string; this class
		/// never splits it, so its separator format is decided by whoever writes it.
		/// </summary>
		public string WaveSoDtlIds
		{
			get { return GetProperty(WaveSoDtlIdsProperty); }
			set { SetProperty(WaveSoDtlIdsProperty, value); }
		}

		///<summary>
		///发运单号
		///</summary>
		[Label("发运单号")]
		public static readonly Property<string> SoNosProperty = P<WavePlanDetail>.Register(e => e.SoNos);
		/// <summary>
		/// Shipment order numbers, also held together in one plain string rather than as
		/// references.
		/// </summary>
		public string SoNos
		{
			get { return GetProperty(SoNosProperty); }
			set { SetProperty(SoNosProperty, value); }
		}

		///<summary>
		///物料编码
		///</summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<WavePlanDetail>.RegisterView<string>(e => e.ItemCode, p=>p.Item.Code);
		/// <summary>
		/// This read-only view is resolved from Item.Code, so it has no setter and changes only
		/// when ItemId points to a different item.
		/// </summary>
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
		}

		///<summary>
		///物料名称
		///</summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<WavePlanDetail>.RegisterView<string>(e => e.ItemName, p=>p.Item.Name);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

		///<summary>
		///规格型号
		///</summary>
		[Label("规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<WavePlanDetail>.RegisterView<string>(e => e.SpecificationModel, p=>p.Item.SpecificationModel);
		public string SpecificationModel
		{
			get { return GetProperty(SpecificationModelProperty); }
		}

		///<summary>
		///基本单位
		///</summary>
		[Label("单位")]
		public static readonly Property<string> UnitProperty = P<WavePlanDetail>.RegisterView<string>(e => e.Unit, p=>p.Item.Unit.Name);
		/// <summary>
		/// The value goes two references deep, first Item and then Item.Unit, to reach the unit
		/// name.
		/// </summary>
		public string Unit
		{
			get { return GetProperty(UnitProperty); }
		}

        /// <summary>
        /// 所依赖的的物料的物料重量
        /// </summary>
        [Label("物料重量")]
        public static readonly Property<decimal?> ItemWeightProperty = P<WavePlanDetail>.RegisterView<decimal?>(e => e.ItemWeight, p => p.Item.Weight);
        /// <summary>
        /// 物料重量
        /// </summary>
        public decimal? ItemWeight
        {
            // The type is nullable because Item.Weight is decimal?; a null means the item has no
            // weight value, so code that sums weights must handle it.
            get { return GetProperty(ItemWeightProperty); }
        }

        /// <summary>
        /// 所依赖的的物料的物料体积
        /// </summary>
        [Label("物料体积")]
        public static readonly Property<decimal?> ItemVolumnProperty = P<WavePlanDetail>.RegisterView<decimal?>(e => e.ItemVolumn, p => p.Item.Volume);
        /// <summary>
        /// 物料体积
        /// </summary>
        public decimal? ItemVolumn
        {
            // The same nullable handling applies to volume, which is taken from Item.Volume.
            get { return GetProperty(ItemVolumnProperty); }
        }
        #endregion
    }
}
