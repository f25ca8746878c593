/*
 * Defines the international packing plan entity stored in table INTER_PACK_PLAN, together with its
 * mapping configuration. The entity holds its own fields: plan number, quantity, state, creation
 * batch, tail box number, generation flags and customs declaration data. It also refers by id to a
 * shipping notice plan and to a packing requirement bill. Read-only view properties take values
 * along those references, for example the item code through ShippingNoticePlan.Item.Code. Each
 * property is registered once as a static descriptor, and the instance accessors only forward to
 * GetProperty/SetProperty with that descriptor. InterPackingPlanConfig maps every property to a
 * column and then excludes IsCheck and GenerateOrder, so those two exist only in memory.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Utils;
using CYVIVO.WMS.Shipment.InterPackingPlans.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills;
namespace CYVIVO.WMS.Shipment.InterPackingPlans
{
    /// <summary>
    /// 国际装箱计划-对应表INTER_PACK_PLAN
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(InterPackingPlanNoConfig))]
    [CriteriaQuery]
    [Label("国际装箱计划")]
    [DisplayMember("No")]
    public class InterPackingPlan : DataEntity
         

    {
        #region 原始属性

        /// <summary>
        /// 装箱计划单号PK
        /// </summary>
		[Label("装箱计划单号")]
        public static readonly Property<string> NoProperty = P<InterPackingPlan>.Register(e => e.No);
        /// <summary>
        /// 装箱计划单号
        /// </summary>		
		public string No
        {
            // Values are kept by the base entity under NoProperty rather than in a field of this
            // class, so every read and write goes through the registered descriptor; the other
            // accessors follow the same pattern.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 装箱数量
        /// </summary>
		[Label("装箱数量")]
         
        public static readonly Property<decimal> QtyProperty = P<InterPackingPlan>.Register(e => e.Qty);
        /// <summary>
        /// 装箱数量
        /// </summary>		
		public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
		[Label("状态")]
         
        public static readonly Property<InterPackingPlanState> InterPackingPlanStateProperty = P<InterPackingPlan>.Register(e => e.InterPackingPlanState);
        /// <summary>
        /// 状态
        /// </summary>		
		public InterPackingPlanState InterPackingPlanState
        {
            // Stored on this plan and independent of PackingState below, which is read from the
            // linked packing requirement bill.
            get { return GetProperty(InterPackingPlanStateProperty); }
            set { SetProperty(InterPackingPlanStateProperty, value); }
        }
      



        /// <summary>
        /// 发货计划发货计划单
        /// </summary>
        [Label("发货计划")]
        public static readonly IRefIdProperty ShippingNoticePlanIdProperty = P<InterPackingPlan>.RegisterRefId(e => e.ShippingNoticePlanId, ReferenceType.Strong);
        /// <summary>
        /// ID
        /// </summary>
		public double ShippingNoticePlanId
        {
            // The stored id is cast to a non-nullable double, so reading this property when no
            // shipping notice plan id is set fails the cast; the registration marks the reference
            // as Strong.
            get { return (double)GetRefId(ShippingNoticePlanIdProperty); }
            set { SetRefId(ShippingNoticePlanIdProperty, value); }
        }

        /// <summary>
        /// Paired with ShippingNoticePlanIdProperty, so the plan entity is resolved from that id;
        /// most view properties in the extended region read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ShippingNoticePlan> ShippingNoticePlanProperty = P<InterPackingPlan>.RegisterRef(e => e.ShippingNoticePlan, ShippingNoticePlanIdProperty);
        public ShippingNoticePlan ShippingNoticePlan
        {
            get { return GetRefEntity(ShippingNoticePlanProperty); }
            set { SetRefEntity(ShippingNoticePlanProperty, value); }
        }

        /// <summary>
        /// 装箱需求单
        /// </summary>
        [Label("装箱需求单")]
        public static readonly IRefIdProperty PackingRequireBillIdProperty = P<InterPackingPlan>.RegisterRefId(e => e.PackingRequireBillId, ReferenceType.Strong);
        /// <summary>
        /// ID
        /// </summary>
		public double? PackingRequireBillId
        {
            // Nullable, unlike ShippingNoticePlanId, so a packing plan can exist without a packing
            // requirement bill; casting to double? keeps a missing id as null instead of failing.
            get { return (double?)GetRefId(PackingRequireBillIdProperty); }
            set { SetRefId(PackingRequireBillIdProperty, value); }
        }

        /// <summary>
        /// Resolved from PackingRequireBillIdProperty; PackingRequireBillNo and PackingState are
        /// the view properties that read through it.
        /// </summary>
        public static readonly RefEntityProperty<PackingRequireBill> PackingRequireBillProperty = P<InterPackingPlan>.RegisterRef(e => e.PackingRequireBill, PackingRequireBillIdProperty);
        public PackingRequireBill PackingRequireBill
        {
            get { return GetRefEntity(PackingRequireBillProperty); }
            set { SetRefEntity(PackingRequireBillProperty, value); }
        }
        /// <summary>
        /// 创建批次
        /// </summary>
		[Label("创建批次")]
         
        public static readonly Property<string> CreateGuidProperty = P<InterPackingPlan>.Register(e => e.CreateGuid);
        /// <summary>
        /// 创建批次
        /// </summary>		
		public string CreateGuid
        {
            get { return GetProperty(CreateGuidProperty); }
            set { SetProperty(CreateGuidProperty, value); }
        }
        /// <summary>
        /// 尾箱处理单号
        /// </summary>
		[Label("尾箱处理单号")]
         
        public static readonly Property<string> TailBoxNoProperty = P<InterPackingPlan>.Register(e => e.TailBoxNo);
        /// <summary>
        /// 尾箱处理单号
        /// </summary>		
		public string TailBoxNo
        {
            get { return GetProperty(TailBoxNoProperty); }
            set { SetProperty(TailBoxNoProperty, value); }
        }
        /// <summary>
        /// 是否生成箱单
        /// </summary>
		[Label("是否生成箱单")]
         
        public static readonly Property<bool> IsCreateRequireProperty = P<InterPackingPlan>.Register(e => e.IsCreateRequire);
        /// <summary>
        /// 是否生成箱单
        /// </summary>
		public bool IsCreateRequire
        {
            // Plain stored flag; nothing in this class sets it, so whatever creates or updates the
            // plan decides when it becomes true.
            get { return GetProperty(IsCreateRequireProperty); }
            set { SetProperty(IsCreateRequireProperty, value); }
        }
        /// <summary>
        /// 是否生成尾箱
        /// </summary>
		[Label("是否生成尾箱")]
         
        public static readonly Property<bool> IsCreateTailProperty = P<InterPackingPlan>.Register(e => e.IsCreateTail);
        /// <summary>
        /// 是否生成尾箱
        /// </summary>
		public bool IsCreateTail
        {
            get { return GetProperty(IsCreateTailProperty); }
            set { SetProperty(IsCreateTailProperty, value); }
        }


        #endregion


        #region 扩展属性


        /// <summary>
        /// 发货计划单号
        /// </summary>	
        [Label("发货计划单号")]
        public static readonly Property<string> ShippingNoticePlanNoProperty = P<InterPackingPlan>.RegisterView(e => e.ShippingNoticePlanNo, p => p.ShippingNoticePlan.No);

        /// <summary>
        /// Read-only view value taken from ShippingNoticePlan.No; there is no setter, so changing
        /// it means changing the referenced shipping notice plan, not this entity.
        /// </summary>
        public string ShippingNoticePlanNo
        {
            get { return GetProperty(ShippingNoticePlanNoProperty); }
        }

        /// <summary>
        /// 发货计划行号
        /// </summary>	
        [Label("发货计划行号")]
        public static readonly Property<string> LineNoProperty = P<InterPackingPlan>.RegisterView(e => e.LineNo, p => p.ShippingNoticePlan.LineNo);

        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
        }
        /// <summary>
        /// 产品类型
        /// </summary>	
        [Label("产品类型")]
        public static readonly Property<ProductType?> ProductTypeProperty = P<InterPackingPlan>.RegisterView(e => e.ProductType, p => p.ShippingNoticePlan.ProductType);

        /// <summary>
        /// Nullable because the source ProductType on the shipping notice plan is registered as
        /// ProductType?, so a plan without a product type gives null here.
        /// </summary>
        public ProductType? ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
        }
        /// <summary>
        /// 箱单需求数
        /// </summary>	
        [Label("箱单需求数")]
        public static readonly Property<decimal> BoxRequireQtyProperty = P<InterPackingPlan>.RegisterView(e => e.BoxRequireQty, p => p.ShippingNoticePlan.BoxRequireQty);

        /// <summary>
        /// Copied from the shipping notice plan, not computed here; compare it with the stored Qty,
        /// which is this plan's own packing quantity.
        /// </summary>
        public decimal BoxRequireQty
        {
            get { return GetProperty(BoxRequireQtyProperty); }
        }
        /// <summary>
        /// 未建箱单数
        /// </summary>	
        [Label("未建箱单数")]
        public static readonly Property<decimal> CanBuildQtyProperty = P<InterPackingPlan>.RegisterView(e => e.CanBuildQty, p => p.ShippingNoticePlan.CanBuildQty);

        /// <summary>
        /// Also read from the shipping notice plan, so it reflects that plan's count rather than
        /// anything tracked on this entity.
        /// </summary>
        public decimal CanBuildQty
        {
            get { return GetProperty(CanBuildQtyProperty); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>	
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<InterPackingPlan>.RegisterView(e => e.ItemId, p => p.ShippingNoticePlan.ItemId);

        /// <summary>
        /// Read-only copy of the shipping notice plan's ItemId; the code, name and specification
        /// below come one step further, from that plan's Item.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>	
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InterPackingPlan>.RegisterView(e => e.ItemCode, p => p.ShippingNoticePlan.Item.Code);

        /// <summary>
        /// Two-step path through ShippingNoticePlan and then its Item, so ItemCode, ItemName and
        /// SpecificationModel all depend on the item referenced by the shipping notice plan.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>	
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InterPackingPlan>.RegisterView(e => e.ItemName, p => p.ShippingNoticePlan.Item.Name);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>	
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<InterPackingPlan>.RegisterView(e => e.SpecificationModel, p => p.ShippingNoticePlan.Item.SpecificationModel);

        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }
        /// <summary>
        /// 客户Id
        /// </summary>	
        [Label("客户Id")]
        public static readonly Property<double> CustomerIdProperty = P<InterPackingPlan>.RegisterView(e => e.CustomerId, p => p.ShippingNoticePlan.CustomerId);

        /// <summary>
        /// The customer fields follow the same pattern as the item fields: the id comes from the
        /// shipping notice plan, and the code and name come from its Customer reference.
        /// </summary>
        public double CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>	
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<InterPackingPlan>.RegisterView(e => e.CustomerCode, p => p.ShippingNoticePlan.Customer.Code);

        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>	
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<InterPackingPlan>.RegisterView(e => e.CustomerName, p => p.ShippingNoticePlan.Customer.Name);

        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }


        /// <summary>
        /// Bom版本
        /// </summary>	
        [Label("Bom版本")]
        public static readonly Property<string> BomNumberProperty = P<InterPackingPlan>.RegisterView(e => e.BomNumber, p => p.ShippingNoticePlan.FBomIdFNumber);

        /// <summary>
        /// Taken from the shipping notice plan's FBomIdFNumber, exposed here under a different
        /// name.
        /// </summary>
        public string BomNumber
        {
            get { return GetProperty(BomNumberProperty); }
        }

        /// <summary>
        /// 装箱需求单号
        /// </summary>	
        [Label("装箱需求单号")]
        public static readonly Property<string> PackingRequireBillNoProperty = P<InterPackingPlan>.RegisterView(e => e.PackingRequireBillNo, p => p.PackingRequireBill.No);

        /// <summary>
        /// Only this property and PackingState read through the packing requirement bill reference
        /// instead of the shipping notice plan.
        /// </summary>
        public string PackingRequireBillNo
        {
            get { return GetProperty(PackingRequireBillNoProperty); }
        }

        /// <summary>
        /// 行标识
        /// </summary>	
        [Label("行标识")]
        public static readonly Property<string> FRowIdProperty = P<InterPackingPlan>.RegisterView(e => e.FRowId, p => p.ShippingNoticePlan.FRowId );

        /// <summary>
        /// FRowId and FParentRowId are both passed through unchanged from the shipping notice plan.
        /// </summary>
        public string FRowId
        {
            get { return GetProperty(FRowIdProperty); }
        }

        /// <summary>
        /// 父行标识
        /// </summary>	
        [Label("父行标识")]
        public static readonly Property<string> FParentRowIdProperty = P<InterPackingPlan>.RegisterView(e => e.FParentRowId, p => p.ShippingNoticePlan.FParentRowId);

        public string FParentRowId
        {
            get { return GetProperty(FParentRowIdProperty); }
        }

        /// <summary>
        /// 装箱需求单状态
        /// </summary>	
        [Label("装箱需求单状态")]
        public static readonly Property<PackingState> PackingStateProperty = P<InterPackingPlan>.RegisterView(e => e.PackingState, p => p.PackingRequireBill.PackingState);

        /// <summary>
        /// Reads the state of the linked packing requirement bill, which is separate from
        /// InterPackingPlanState stored on this plan.
        /// </summary>
        public PackingState PackingState
        {
            get { return GetProperty(PackingStateProperty); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        [Label("是否选中")]
        public static readonly Property<bool> IsCheckProperty = P<InterPackingPlan>.Register(e => e.IsCheck);

        /// <summary>
        /// Selection flag kept only in memory: the config removes it from column mapping, so it is
        /// neither saved nor loaded.
        /// </summary>
        public bool IsCheck
        {
            get { return GetProperty(IsCheckProperty); }
            set { SetProperty(IsCheckProperty, value); }
        }
        /// <summary>
        /// 生成顺序
        /// </summary>
        [Label("生成顺序")]
        public static readonly Property<int?> GenerateOrderProperty = P<InterPackingPlan>.Register(e => e.GenerateOrder);

        /// <summary>
        /// Also excluded from column mapping by the config, so any order set here is lost once the
        /// entity is reloaded; it is null until something assigns it.
        /// </summary>
        public int? GenerateOrder
        {
            get { return GetProperty(GenerateOrderProperty); }
            set { SetProperty(GenerateOrderProperty, value); }
        }

        /// <summary>
        /// 是否已生成报关单
        /// </summary>
        [Label("是否已生成报关单")]
        public static readonly Property<IsGeneratedDeclara> IsGeneratedDeclaraProperty = P<InterPackingPlan>.Register(e => e.IsGeneratedDeclara);
        /// <summary>
        /// Unlike IsCheck and GenerateOrder, this and DeclaraFormNo are mapped columns and are
        /// persisted with the plan.
        /// </summary>
        public IsGeneratedDeclara IsGeneratedDeclara
        {
            get { return GetProperty(IsGeneratedDeclaraProperty); }
            set { SetProperty(IsGeneratedDeclaraProperty, value); }
        }

        /// <summary>
        /// 报关单号
        /// </summary>
        [Label("报关单号")]
        public static readonly Property<string> DeclaraFormNoProperty = P<InterPackingPlan>.Register(e => e.DeclaraFormNo);
        public string DeclaraFormNo
        {
            get { return GetProperty(DeclaraFormNoProperty); }
            set { SetProperty(DeclaraFormNoProperty, value); }
        }
        #endregion

       
    }


    /// <summary>
    /// Supplies the storage mapping for InterPackingPlan: the table name and which properties get
    /// columns.
    /// </summary>
    internal class InterPackingPlanConfig : EntityConfig<InterPackingPlan>
    {

        protected override void ConfigMeta()
        {

            // MapAllProperties must run before the two DontMapColumn calls, which then remove the
            // in-memory-only properties from the mapping set up here.
            Meta.MapTable("INTER_PACK_PLAN").MapAllProperties();
            Meta.Property(InterPackingPlan.IsCheckProperty).DontMapColumn();
            Meta.Property(InterPackingPlan.GenerateOrderProperty).DontMapColumn();

            Meta.EnablePhantoms();

        }
    }



}
