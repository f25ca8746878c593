/*
 * Builds a report entity whose rows come from a joined query instead of a table of its own. Each
 * row pairs one supply-to-demand relation record with the demand detail it points at and the
 * demand that detail belongs to. The nested config supplies that query as a factory and maps every
 * registered property onto it. The stored properties are filled from the projection's columns,
 * while ItemName, ItemCode, DetailItemName and DetailItemCode are read through the Item and
 * DetailItem references. The relation fields carry the allocation data, and the demand and detail
 * fields carry order codes, kitting status, items and quantities.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Query;
using CYVIVO.Security;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.KittingProjects;


namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{ 
   
    /// <summary>
    /// 供应明细
    /// </summary>
    [Serializable, RootEntity, Label("供应明细")]
    public class MrpSupplyDetailViewModel : Entity<string>
    { 
        #region - 属性 - 
             

        /// <summary>
        ///供应物料
        /// </summary>
        [Label("供应物料")]
        public static readonly IRefIdProperty MrpAssignSupplyIdProperty = P<MrpSupplyDetailViewModel>.RegisterRefId<double>(e => e.MrpAssignSupplyId, ReferenceType.Strong);        
        
        
		/// <summary>
		/// 表示依赖属性供应物料,用以存取模型属性供应物料的值
		/// </summary>
		public double MrpAssignSupplyId
		{
            // This reference is registered as Strong and exposed as a non-nullable double, unlike
            // ItemId and DetailItemId, which are Nullable and typed double?. Its value comes from
            // the relation row's MrpAssignSupplyId column.
            get { return (double)GetRefId(MrpAssignSupplyIdProperty); }
            set { SetRefId(MrpAssignSupplyIdProperty, value); }
		}

        /// <summary>
        /// Ties the MrpAssignSupply navigation to MrpAssignSupplyIdProperty, so the supply entity
        /// is found from the id stored above rather than from a column of its own.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignSupply> MrpAssignSupplyProperty = P<MrpSupplyDetailViewModel>.RegisterRef(e => e.MrpAssignSupply, MrpAssignSupplyIdProperty);

        /// <summary>
		/// 表示外键供应物料对应的数值
		/// </summary> 
        public MrpAssignSupply MrpAssignSupply
		{
            // The supply entity is not part of the query projection; only its id is, and this
            // getter goes through the reference property registered with that id.
            get { return GetRefEntity<MrpAssignSupply>(MrpAssignSupplyProperty); }
            set { SetRefEntity(MrpAssignSupplyProperty, value); }
		}                
             

        /// <summary>
        ///分配顺序号
        /// </summary>
        [Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpSupplyDetailViewModel>.Register(e => e.ExecuteNo);        
        
		/// <summary>
		/// 表示依赖属性分配顺序号,用以存取模型属性分配顺序号的值
		/// </summary>
		public int ExecuteNo
		{
            // Filled from the relation row's ExecuteNo column, so it numbers the allocation within
            // the relation data, not within the demand.
            get { return GetProperty(ExecuteNoProperty); }
            set { SetProperty(ExecuteNoProperty, value); }
		}
                
             

        /// <summary>
        ///供应日期
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime> SupplyDateProperty = P<MrpSupplyDetailViewModel>.Register(e => e.SupplyDate);        
        
		/// <summary>
		/// 表示依赖属性供应日期,用以存取模型属性供应日期的值
		/// </summary>
		public DateTime SupplyDate
		{
            // Comes from the relation row, so it is the date of this particular supply allocation
            // rather than of the demand.
            get { return GetProperty(SupplyDateProperty); }
            set { SetProperty(SupplyDateProperty, value); }
		}
                
             

        /// <summary>
        ///供应数量
        /// </summary>
        [Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty = P<MrpSupplyDetailViewModel>.Register(e => e.SupplyQty);        
        
		/// <summary>
		/// 表示依赖属性供应数量,用以存取模型属性供应数量的值
		/// </summary>
		public decimal SupplyQty
		{
            // Read from the relation row; it is the quantity on this supply-demand link, distinct
            // from DemandQty and KittingQty, which come from the demand side.
            get { return GetProperty(SupplyQtyProperty); }
            set { SetProperty(SupplyQtyProperty, value); }
		}
                
             

        /// <summary>
        ///分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpSupplyDetailViewModel>.Register(e => e.AssignBasis);        
        
		/// <summary>
		/// 表示依赖属性分配依据,用以存取模型属性分配依据的值
		/// </summary>
		public string AssignBasis
		{
            // Copied as-is from the relation row's AssignBasis column.
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
		}
                
             

        /// <summary>
        ///当前可用数量
        /// </summary>
        [Label("当前可用数量")]
        public static readonly Property<decimal> CurAvailableQtyProperty = P<MrpSupplyDetailViewModel>.Register(e => e.CurAvailableQty);        
        
		/// <summary>
		/// 表示依赖属性当前可用数量,用以存取模型属性当前可用数量的值
		/// </summary>
		public decimal CurAvailableQty
		{
            // Read from the relation row's CurAvailableQty column, so it reflects the figure
            // stored with that allocation record.
            get { return GetProperty(CurAvailableQtyProperty); }
            set { SetProperty(CurAvailableQtyProperty, value); }
		}
                
             

        /// <summary>
        ///齐套状态
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpSupplyDetailViewModel>.Register(e => e.KittingState);        
        
		/// <summary>
		/// 表示依赖属性齐套状态,用以存取模型属性齐套状态的值
		/// </summary>
		public KittingState KittingState
		{
            // Taken from the projection's demand parameter; DetailKittingState is the separate
            // status taken from demand_detail, so the two can differ on the same row.
            get { return GetProperty(KittingStateProperty); }
            set { SetProperty(KittingStateProperty, value); }
		}
                
             

        /// <summary>
        ///下达状态
        /// </summary>
        [Label("下达状态")]
        public static readonly Property<ReleaseStatus> ReleaseStatusProperty = P<MrpSupplyDetailViewModel>.Register(e => e.ReleaseStatus);        
        
		/// <summary>
		/// 表示依赖属性下达状态,用以存取模型属性下达状态的值
		/// </summary>
		public ReleaseStatus ReleaseStatus
		{
            // Taken from the projection's demand parameter, as are the other order-level fields
            // from here through PlanCode and WoNo.
            get { return GetProperty(ReleaseStatusProperty); }
            set { SetProperty(ReleaseStatusProperty, value); }
		}
                
             

        /// <summary>
        ///齐套数量
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpSupplyDetailViewModel>.Register(e => e.KittingQty);        
        
		/// <summary>
		/// 表示依赖属性齐套数量,用以存取模型属性齐套数量的值
		/// </summary>
		public decimal KittingQty
		{
            // Taken from the projection's demand parameter, not from the relation or the detail.
            get { return GetProperty(KittingQtyProperty); }
            set { SetProperty(KittingQtyProperty, value); }
		}
                
             

        /// <summary>
        ///需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpSupplyDetailViewModel>.Register(e => e.DemandSourceType);        
        
		/// <summary>
		/// 表示依赖属性需求来源类型,用以存取模型属性需求来源类型的值
		/// </summary>
		public DemandSourceType DemandSourceType
		{
            // Read from demand.DemandSourceType; it stays at the enum's default only if the source
            // column holds that value.
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
		}
                
             

        /// <summary>
        ///销售订单
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpSupplyDetailViewModel>.Register(e => e.SaleOrderCode);        
        
		/// <summary>
		/// 表示依赖属性销售订单,用以存取模型属性销售订单的值
		/// </summary>
		public string SaleOrderCode
		{
            // This and the following order codes (product, above, top, process, plan, work order)
            // are plain strings copied from the demand parameter; none of them is a reference with
            // a navigation property.
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
		}
                
             

        /// <summary>
        ///生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpSupplyDetailViewModel>.Register(e => e.ProductOrderCode);        
        
		/// <summary>
		/// 表示依赖属性生产订单,用以存取模型属性生产订单的值
		/// </summary>
		public string ProductOrderCode
		{
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
		}
                
             

        /// <summary>
        ///上层订单
        /// </summary>
        [Label("上层订单")]
        public static readonly Property<string> AboveOrderCodeProperty = P<MrpSupplyDetailViewModel>.Register(e => e.AboveOrderCode);        
        
		/// <summary>
		/// 表示依赖属性上层订单,用以存取模型属性上层订单的值
		/// </summary>
		public string AboveOrderCode
		{
            get { return GetProperty(AboveOrderCodeProperty); }
            set { SetProperty(AboveOrderCodeProperty, value); }
		}
                
             

        /// <summary>
        ///顶层订单
        /// </summary>
        [Label("顶层订单")]
        public static readonly Property<string> TopOrderCodeProperty = P<MrpSupplyDetailViewModel>.Register(e => e.TopOrderCode);        
        
		/// <summary>
		/// 表示依赖属性顶层订单,用以存取模型属性顶层订单的值
		/// </summary>
		public string TopOrderCode
		{
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
		}
                
             

        /// <summary>
        ///制程工艺单
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpSupplyDetailViewModel>.Register(e => e.ProcessOrderCode);        
        
		/// <summary>
		/// 表示依赖属性制程工艺单,用以存取模型属性制程工艺单的值
		/// </summary>
		public string ProcessOrderCode
		{
            get { return GetProperty(ProcessOrderCodeProperty); }
            set { SetProperty(ProcessOrderCodeProperty, value); }
		}
                
             

        /// <summary>
        ///计划编号
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<MrpSupplyDetailViewModel>.Register(e => e.PlanCode);        
        
		/// <summary>
		/// 表示依赖属性计划编号,用以存取模型属性计划编号的值
		/// </summary>
		public string PlanCode
		{
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
		}
                
             

        /// <summary>
        ///在制工单编号
        /// </summary>
        [Label("在制工单编号")]
        public static readonly Property<string> WoNoProperty = P<MrpSupplyDetailViewModel>.Register(e => e.WoNo);        
        
		/// <summary>
		/// 表示依赖属性在制工单编号,用以存取模型属性在制工单编号的值
		/// </summary>
		public string WoNo
		{
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
		}
                
             

        /// <summary>
        ///物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<MrpSupplyDetailViewModel>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Nullable);        
        
        
		/// <summary>
		/// 表示依赖属性物料编码,用以存取模型属性物料编码的值
		/// </summary>
		public double? ItemId
		{
            // Comes from demand.ItemId, the item of the demand itself; DetailItemId below comes
            // from demand_detail.ItemId. A null id leaves no Item for ItemName and ItemCode to
            // read through.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
		}

        /// <summary>
        /// Binds the Item navigation to ItemIdProperty, and that navigation is the path the
        /// ItemName and ItemCode view properties follow.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpSupplyDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
		/// 表示外键物料编码对应的数值
		/// </summary> 
        public Item Item
		{
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
		}
                
             

        /// <summary>
        ///物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpSupplyDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);        
        
		/// <summary>
		/// 视图字段ItemName,用以存取物料编码.名称的值
		/// </summary>
		public string ItemName
		{
            // There is no setter because the value is defined by the Item.Name path given to
            // RegisterView. It changes only when ItemId points at a different item.
            get { return GetProperty(ItemNameProperty); }
		}
                
             

        /// <summary>
        ///物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpSupplyDetailViewModel>.Register(e => e.ItemExtPropName);        
        
		/// <summary>
		/// 表示依赖属性物料扩展属性,用以存取模型属性物料扩展属性的值
		/// </summary>
		public string ItemExtPropName
		{
            // Taken from demand.ItemExtPropName, pairing with ItemId from the same source.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
		}
                
             

        /// <summary>
        ///需求日期
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> RequireDateProperty = P<MrpSupplyDetailViewModel>.Register(e => e.RequireDate);        
        
		/// <summary>
		/// 表示依赖属性需求日期,用以存取模型属性需求日期的值
		/// </summary>
		public DateTime RequireDate
		{
            // Read from demand.RequireDate.
            get { return GetProperty(RequireDateProperty); }
            set { SetProperty(RequireDateProperty, value); }
		}
                
             

        /// <summary>
        ///客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<MrpSupplyDetailViewModel>.Register(e => e.RequireDelivery);        
        
		/// <summary>
		/// 表示依赖属性客户交期,用以存取模型属性客户交期的值
		/// </summary>
		public DateTime RequireDelivery
		{
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
		}
                
             

        /// <summary>
        ///需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpSupplyDetailViewModel>.Register(e => e.DemandQty);        
        
		/// <summary>
		/// 表示依赖属性需求数量,用以存取模型属性需求数量的值
		/// </summary>
		public decimal DemandQty
		{
            // Filled from demand_detail.DemandQty, while DetailDemandQty is filled from
            // relation.DemandQty. Despite the names, this is the detail's figure and
            // DetailDemandQty is the relation's.
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
		}
                
             

        /// <summary>
        ///生产提前期
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<decimal> ProductAdvanceProperty = P<MrpSupplyDetailViewModel>.Register(e => e.ProductAdvance);        
        
		/// <summary>
		/// 表示依赖属性生产提前期,用以存取模型属性生产提前期的值
		/// </summary>
		public decimal ProductAdvance
		{
            // Copied from demand.ProductAdvance as a decimal.
            get { return GetProperty(ProductAdvanceProperty); }
            set { SetProperty(ProductAdvanceProperty, value); }
		}
                
             

        /// <summary>
        ///需求齐套状态
        /// </summary>
        [Label("需求齐套状态")]
        public static readonly Property<KittingState> DetailKittingStateProperty = P<MrpSupplyDetailViewModel>.Register(e => e.DetailKittingState);        
        
		/// <summary>
		/// 表示依赖属性需求齐套状态,用以存取模型属性需求齐套状态的值
		/// </summary>
		public KittingState DetailKittingState
		{
            // Taken from demand_detail.KittingState, the status of the detail line rather than of
            // the whole demand held in KittingState.
            get { return GetProperty(DetailKittingStateProperty); }
            set { SetProperty(DetailKittingStateProperty, value); }
		}
                
             

        /// <summary>
        ///需求物料编码
        /// </summary>
        [Label("需求物料编码")]
        public static readonly IRefIdProperty DetailItemIdProperty = P<MrpSupplyDetailViewModel>.RegisterRefId<double>(e => e.DetailItemId, ReferenceType.Nullable);        
        
        
		/// <summary>
		/// 表示依赖属性需求物料编码,用以存取模型属性需求物料编码的值
		/// </summary>
		public double? DetailItemId
		{
            // Filled from demand_detail.ItemId, the item on the detail line. Like ItemId it is
            // Nullable, so a row may have no DetailItem.
            get { return (double?)GetRefNullableId(DetailItemIdProperty); }
            set { SetRefNullableId(DetailItemIdProperty, value); }
		}

        /// <summary>
        /// Binds DetailItem to DetailItemIdProperty, so DetailItemName and DetailItemCode resolve
        /// through the detail line's item rather than the demand's.
        /// </summary>
        public static readonly RefEntityProperty<Item> DetailItemProperty = P<MrpSupplyDetailViewModel>.RegisterRef(e => e.DetailItem, DetailItemIdProperty);

        /// <summary>
		/// 表示外键需求物料编码对应的数值
		/// </summary> 
        public Item DetailItem
		{
            // Resolves the Item whose id is in DetailItemId; the entity itself is not part of the
            // projection.
            get { return GetRefEntity<Item>(DetailItemProperty); }
            set { SetRefEntity(DetailItemProperty, value); }
		}
                
             

        /// <summary>
        ///需求物料名称
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> DetailItemNameProperty = P<MrpSupplyDetailViewModel>.RegisterView(e => e.DetailItemName, p => p.DetailItem.Name);        
        
		/// <summary>
		/// 视图字段DetailItemName,用以存取需求物料编码.名称的值
		/// </summary>
		public string DetailItemName
		{
            // Read-only and derived from DetailItem.Name, so it follows DetailItemId just as
            // ItemName follows ItemId.
            get { return GetProperty(DetailItemNameProperty); }
		}
                
             

        /// <summary>
        ///需求物料扩展属性
        /// </summary>
        [Label("需求物料扩展属性")]
        public static readonly Property<string> DetailItemExtPropNameProperty = P<MrpSupplyDetailViewModel>.Register(e => e.DetailItemExtPropName);        
        
		/// <summary>
		/// 表示依赖属性需求物料扩展属性,用以存取模型属性需求物料扩展属性的值
		/// </summary>
		public string DetailItemExtPropName
		{
            // Copied from demand_detail.ItemExtPropName, pairing with DetailItemId from the same
            // source.
            get { return GetProperty(DetailItemExtPropNameProperty); }
            set { SetProperty(DetailItemExtPropNameProperty, value); }
		}
                
             

        /// <summary>
        ///单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<MrpSupplyDetailViewModel>.Register(e => e.UnitQty);        
        
		/// <summary>
		/// 表示依赖属性单位用量,用以存取模型属性单位用量的值
		/// </summary>
		public decimal UnitQty
		{
            // Copied from demand_detail.UnitQty.
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
		}
                
             

        /// <summary>
        ///需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DetailDemandQtyProperty = P<MrpSupplyDetailViewModel>.Register(e => e.DetailDemandQty);        
        
		/// <summary>
		/// 表示依赖属性需求数量,用以存取模型属性需求数量的值
		/// </summary>
		public decimal DetailDemandQty
		{
            // Comes from relation.DemandQty, the quantity on the supply-demand link. DemandQty
            // above holds the detail line's quantity instead.
            get { return GetProperty(DetailDemandQtyProperty); }
            set { SetProperty(DetailDemandQtyProperty, value); }
		}
                
             

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpSupplyDetailViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);        
        
		/// <summary>
		/// 视图字段ItemCode,用以存取物料编码的值
		/// </summary>
		public string ItemCode
		{
            // Derived from Item.Code through the ItemId reference; the projection has no column
            // for it.
            get { return GetProperty(ItemCodeProperty); }
		}
                
             

        /// <summary>
        /// 需求物料编码
        /// </summary>
        [Label("需求物料编码")]
        public static readonly Property<string> DetailItemCodeProperty = P<MrpSupplyDetailViewModel>.RegisterView(e => e.DetailItemCode, p => p.DetailItem.Code);        
        
		/// <summary>
		/// 视图字段DetailItemCode,用以存取需求物料编码的值
		/// </summary>
		public string DetailItemCode
		{
            // Derived from DetailItem.Code through DetailItemId, with no column of its own in the
            // projection.
            get { return GetProperty(DetailItemCodeProperty); }
		}
        #endregion - 属性 - 

        /// <summary>
        /// Supplies the metadata for MrpSupplyDetailViewModel: the query that produces its rows and
        /// how its properties map onto it.
        /// </summary>
        internal class MrpSupplyDetailViewModelEntityConfig : EntityConfig<MrpSupplyDetailViewModel> 
        {
		    /// <summary>
		    /// Nothing is read from the database here; the query is only described and handed to
		    /// MapView.
		    /// </summary>
		    protected override void ConfigMeta()
			{
			    // The delegate is not invoked inside ConfigMeta; MapView receives it as a factory.
			    // The query starts from the relation rows and joins each one to the detail whose
			    // Id matches MrpAssignDemandDetailId, then joins that detail to the demand whose
			    // Id matches MrpAssignDemandId. Row Id comes from relation.Id, so there is one row
			    // per relation match. The projection's lambda names its inputs overall, demand,
			    // demand_detail and relation, and the columns are drawn from the last three.
			    Func<IQuery> func = () =>
                    DB.Query<MrpSupplyDemandRelation>("relation")
                        .Join<MrpAssignDemandDetail>("demand_detail", (re, ded) => re.MrpAssignDemandDetailId == ded.Id)
                        .Join<MrpAssignDemandDetail, MrpAssignDemand>("demand", (ded, de) => ded.MrpAssignDemandId == de.Id)
                        .Select<MrpAssignDemand, MrpAssignDemandDetail, MrpSupplyDemandRelation>((overall, demand, demand_detail, relation) => new
                        {
                            Id=relation.Id,
                            Mrp_Assign_Supply_Id=relation.MrpAssignSupplyId,
                            Execute_No = relation.ExecuteNo,
                            Supply_Date = relation.SupplyDate,
                            Supply_Qty = relation.SupplyQty,
                            Assign_Basis = relation.AssignBasis,
                            Cur_Available_Qty = relation.CurAvailableQty,
                            Kitting_State = demand.KittingState,
                            Release_Status = demand.ReleaseStatus,
                            Kitting_Qty = demand.KittingQty,
                            Demand_Source_Type = demand.DemandSourceType,
                            Sale_Order_Code = demand.SaleOrderCode,
                            Product_Order_Code = demand.ProductOrderCode,
                            Above_Order_Code = demand.AboveOrderCode,
                            Top_Order_Code = demand.TopOrderCode,
                            Process_Order_Code = demand.ProcessOrderCode,
                            Plan_Code = demand.PlanCode,
                            Wo_No = demand.WoNo,
                            Item_Id = demand.ItemId,
                            Item_Ext_Prop_Name = demand.ItemExtPropName,
                            Require_Date = demand.RequireDate,
                            Require_Delivery = demand.RequireDate,
                            Demand_Qty = demand_detail.DemandQty,
                            Product_Advance = demand.ProductAdvance,
                            Detail_Kitting_State = demand_detail.KittingState,
                            Detail_Item_Id = demand_detail.ItemId,
                            Detail_Item_Ext_Prop_Name = demand_detail.ItemExtPropName,
                            Unit_Qty = demand_detail.UnitQty,
                            Detail_Demand_Qty = relation.DemandQty
                        }).ToQuery();

                // Each stored property has a projection column named as its property name split
                // into underscore-separated words, for example ExecuteNo as Execute_No and
                // MrpAssignSupplyId as Mrp_Assign_Supply_Id. Keep that spelling when adding or
                // renaming a property. The four RegisterView properties have no column and are
                // read through the Item and DetailItem references.
                Meta.MapView(func).MapAllProperties();
                // The rows are a flat list; no parent-child tree is built over them.
                Meta.IsTreeEntity = false;			    
			}
        }
    }
}
