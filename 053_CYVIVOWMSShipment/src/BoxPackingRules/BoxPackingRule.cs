/*
 * Stores one packing rule for international packing: which item goes into which carton packing
 * specification, and how many make a full box, under a given international packing plan. The three
 * references each keep an id property, and a paired entity property is registered on top of that
 * id. The read-only view properties copy item and carton details through those references for
 * display and querying. BoxPackingRuleConfig maps the entity to table BOX_PACK_RULE and adds a
 * rule that rejects the same item twice under one plan number.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.ShippingBoxs;
namespace CYVIVO.WMS.Shipment.BoxPackingRules
{
	/// <summary>
	/// 箱单装箱规则
	/// </summary>
	[Serializable]
	[RootEntity, CriteriaQuery]
	[Label("箱单装箱规则")]
	public class BoxPackingRule : DataEntity
	{
        /// <summary>
        /// Holds the key of the referenced international packing plan; InterPackingPlanProperty
        /// below is registered against this id property, so the entity and the id describe the same
        /// reference.
        /// </summary>
        [Label("国际装箱计划单")]
        public static readonly IRefIdProperty InterPackingPlanIdProperty = P<BoxPackingRule>.RegisterRefId(e => e.InterPackingPlanId, ReferenceType.Normal);
		/// <summary>
		/// 国际装箱计划ID
		/// </summary>
		public double InterPackingPlanId
        {
            get{return (double)GetRefId(InterPackingPlanIdProperty);}set{ SetRefId(InterPackingPlanIdProperty, value);}
        }

		/// <summary>
		/// Reads and writes go through GetRefEntity/SetRefEntity with the id property given at
		/// registration, so this reference and InterPackingPlanId stay bound together.
		/// </summary>
		public static readonly RefEntityProperty<InterPackingPlan> InterPackingPlanProperty = P<BoxPackingRule>.RegisterRef(e => e.InterPackingPlan, InterPackingPlanIdProperty);
		public InterPackingPlan InterPackingPlan
        {
            get { return GetRefEntity(InterPackingPlanProperty); } set { SetRefEntity(InterPackingPlanProperty, value); }
        }

        /// <summary>
        /// Plan number kept as its own string, not derived from the plan reference; the duplicate
        /// rule in BoxPackingRuleConfig keys on this number rather than on InterPackingPlanId, so
        /// it must be filled for that check to separate plans.
        /// </summary>
        [Label("国际装箱计划单号")]
        public static readonly Property<string> InterPackingPlanNoProperty = P<BoxPackingRule>.Register(e => e.InterPackingPlanNo);
        public string InterPackingPlanNo
        {
            get { return GetProperty(InterPackingPlanNoProperty); }
            set { this.SetProperty(InterPackingPlanNoProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BoxPackingRule>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		/// <summary>
		/// 物料ID
		/// </summary>
		public double ItemId
        {
            get{return (double)GetRefId(ItemIdProperty);}set{ SetRefId(ItemIdProperty, value);}
        }

		/// <summary>
		/// Item reference bound to ItemIdProperty; the ItemCode, ItemName, SpecificationModel and
		/// ItemWeight view properties below all read through this reference.
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<BoxPackingRule>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item
        {
            get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Number of items that fill one box; MinValue(0) lets zero pass the declared minimum, so
        /// callers dividing by this value must allow for zero.
        /// </summary>
        [Label("满箱数量"), MinValue(0)]
        public static readonly Property<decimal> FullQtyProperty = P<BoxPackingRule>.Register(e => e.FullQty);
        public decimal FullQty
        {
            get { return GetProperty(FullQtyProperty); }
            set { this.SetProperty(FullQtyProperty, value); }
        }

        [Label("纸箱装箱规格")]
        public static readonly IRefIdProperty CartonPackSpecificationIdProperty = P<BoxPackingRule>.RegisterRefId(e => e.CartonPackSpecificationId, ReferenceType.Normal);
		/// <summary>
		/// 纸箱装箱规格ID
		/// </summary>
		public double CartonPackSpecificationId
        {
            get{return (double)GetRefId(CartonPackSpecificationIdProperty);}set{ SetRefId(CartonPackSpecificationIdProperty, value);}
        }

		public static readonly RefEntityProperty<CartonPackSpecification> CartonPackSpecificationProperty = P<BoxPackingRule>.RegisterRef(e => e.CartonPackSpecification, CartonPackSpecificationIdProperty);
		public CartonPackSpecification CartonPackSpecification
        {
            get { return GetRefEntity(CartonPackSpecificationProperty); } set { SetRefEntity(CartonPackSpecificationProperty, value); }
        }

        /// <summary>
        /// View properties have no setter; their values come from the path given in RegisterView,
        /// here the code of this rule's Item.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BoxPackingRule>.RegisterView(e => e.ItemCode, m => m.Item.Code);
        /// <summary>
	    /// 物料编码
	    /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BoxPackingRule>.RegisterView(e => e.ItemName, m => m.Item.Name);
        /// <summary>
	    /// 物料名称
	    /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<BoxPackingRule>.RegisterView(e => e.SpecificationModel, m => m.Item.SpecificationModel);
        /// <summary>
	    /// 物料规格型号
	    /// </summary>
        public string SpecificationModel { get { return GetProperty(SpecificationModelProperty); } }

        /// <summary>
        /// Nullable, so a rule can report no net weight and callers must handle the missing value.
        /// </summary>
        [Label("物料净重")]
        public static readonly Property<decimal?> ItemWeightProperty = P<BoxPackingRule>.RegisterView(e => e.ItemWeight, m => m.Item.Weight);
        /// <summary>
		/// 物料净重
		/// </summary>
	    public decimal? ItemWeight{get { return GetProperty(ItemWeightProperty); }}

        /// <summary>
        /// Unlike the name, volume, bubble weight and specification below, this code is read from
        /// the carton packing specification itself, not from its item.
        /// </summary>
        [Label("纸箱编码")]
        public static readonly Property<string> CartonPackSpecificationCodeProperty = P<BoxPackingRule>.RegisterView(e => e.CartonPackSpecificationCode, m => m.CartonPackSpecification.Code);
        /// <summary>
	    /// 纸箱编码
	    /// </summary>
        public string CartonPackSpecificationCode { get { return GetProperty(CartonPackSpecificationCodeProperty); } }

        /// <summary>
        /// Two hops: the name comes from the carton specification's own Item, not from this rule's
        /// Item, so it describes the carton and not the packed goods.
        /// </summary>
        [Label("纸箱名称")]
        public static readonly Property<string> CartonPackSpecificationNameProperty = P<BoxPackingRule>.RegisterView(e => e.CartonPackSpecificationName, m => m.CartonPackSpecification.Item.Name);
        /// <summary>
	    /// 纸箱名称
	    /// </summary>
        public string CartonPackSpecificationName { get { return GetProperty(CartonPackSpecificationNameProperty); } }

        [Label("纸箱体积")]
        public static readonly Property<decimal?> VolumeProperty = P<BoxPackingRule>.RegisterView(e => e.Volume, m => m.CartonPackSpecification.Item.Volume);
        /// <summary>
		/// 纸箱体积
		/// </summary>
	    public decimal? Volume{get { return GetProperty(VolumeProperty); }}

        [Label("纸箱泡重")]
        public static readonly Property<decimal?> BubbleWeightProperty = P<BoxPackingRule>.RegisterView(e => e.BubbleWeight, m => m.CartonPackSpecification.Item.BubbleWeight);
        /// <summary>
		/// 纸箱泡重
		/// </summary>
	    public decimal? BubbleWeight{get { return GetProperty(BubbleWeightProperty); }}

        [Label("纸箱规格")]
        public static readonly Property<string> BoxSpecificationProperty = P<BoxPackingRule>.RegisterView(e => e.BoxSpecification, m => m.CartonPackSpecification.Item.SpecificationModel);
        /// <summary>
		/// 纸箱规格
		/// </summary>
	    public string BoxSpecification{get { return GetProperty(BoxSpecificationProperty); }}

    }
    
    /// <summary>
    /// Registers validation and table mapping for BoxPackingRule with the entity framework.
    /// </summary>
    internal class BoxPackingRuleConfig : EntityConfig<BoxPackingRule>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Uniqueness is judged on the pair of ItemId and InterPackingPlanNo: item 5 added
            // twice under plan number "P1" fails with the message, while item 5 under "P1" and
            // under "P2" passes.
            rules.AddRule(new CYVIVO.Domain.Validation.NotDuplicateRule() { Properties = { BoxPackingRule.ItemIdProperty, BoxPackingRule.InterPackingPlanNoProperty },
                 MessageBuilder = e =>"同一个装箱计划单的物料不能重复添加".L10N() } );
            // Called after the custom rule so the validations declared by the base configuration
            // are still added.
            base.AddValidations(rules);
        }
        protected override void ConfigMeta()
        {
            // All registered properties are mapped to columns of BOX_PACK_RULE in one call;
            // EnablePhantoms is then switched on for this entity.
            this.Meta.MapTable("BOX_PACK_RULE").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
