/*
 * Defines a reporting entity whose rows come from a database query rather than from a table of its
 * own. Each row joins one supply–demand history relation with the demand detail it points to and
 * with that detail's demand header. The nested config wraps the query in a delegate and passes it
 * to MapView, then maps the properties onto the columns the query selects by alias. Most
 * properties are plain managed values with getters and setters. ItemName, ItemCode, DetailItemName
 * and DetailItemCode have getters only and are read through the Item and DetailItem references.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 供应明细视图模型。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("供应明细")]
    public class MrpHisSupplyDetailViewModel : Entity<string>
	{
        /// <summary>
        /// 供应物料外键编号。
        /// </summary>
        [Label("供应物料")]
		public static readonly IRefIdProperty HistorySupplyIdProperty = P<MrpHisSupplyDetailViewModel>.RegisterRefId(e => e.HistorySupplyId, ReferenceType.Strong);
        /// <summary>
        /// 供应物料外键编号。
        /// </summary>
        public double HistorySupplyId
        {
            // This id is non-nullable and its reference is registered with ReferenceType.Strong,
            // unlike ItemId and DetailItemId, which use the nullable ref-id accessors. In the view
            // it is filled from the relation row's HistorySupplyId.
            get { return (double)this.GetRefId(HistorySupplyIdProperty); }
            // Only the id is stored here; HistorySupply below is looked up from this value through
            // HistorySupplyIdProperty.
            set { this.SetRefId(HistorySupplyIdProperty, value); }
        }
        /// <summary>
        /// 供应物料属性。
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistorySupply> HistorySupplyProperty = P<MrpHisSupplyDetailViewModel>.RegisterRef(e => e.HistorySupply, HistorySupplyIdProperty);
        /// <summary>
        /// 供应物料。
        /// </summary>
        public MrpAssignHistorySupply HistorySupply
        {
            // HistorySupplyProperty was registered against HistorySupplyIdProperty, so the supply
            // entity returned here is the one whose id HistorySupplyId holds.
            get { return this.GetRefEntity(HistorySupplyProperty); }
            set { this.SetRefEntity(HistorySupplyProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 顺序号。
        /// </summary>
        [Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.ExecuteNo);
        /// <summary>
        /// 分配顺序号。
        /// </summary>
        public int ExecuteNo
        {
            // Filled from the relation row (rel.ExecuteNo), as are SupplyDate, SupplyQty,
            // AssignBasis and CurAvailableQty. These five describe the allocation step recorded on
            // the relation, not the demand.
            get { return this.GetProperty(ExecuteNoProperty); }
            set { this.SetProperty(ExecuteNoProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 供应日期。
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime> SupplyDateProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.SupplyDate);
        /// <summary>
        /// 供应日期。
        /// </summary>
        public DateTime SupplyDate
        {
            get { return this.GetProperty(SupplyDateProperty); }
            set { this.SetProperty(SupplyDateProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 供应数量。
        /// </summary>
        [Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.SupplyQty);
        /// <summary>
        /// 供应数量。
        /// </summary>
        public decimal SupplyQty
        {
            get { return this.GetProperty(SupplyQtyProperty); }
            set { this.SetProperty(SupplyQtyProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 分配依据。
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.AssignBasis);
        /// <summary>
        /// 分配依据。
        /// </summary>
        public string AssignBasis
        {
            get { return this.GetProperty(AssignBasisProperty); }
            set { this.SetProperty(AssignBasisProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 当前可用量。
        /// </summary>
        [Label("当前可用数量")]
        public static readonly Property<decimal> CurAvailableQtyProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.CurAvailableQty);
        /// <summary>
        /// 当前可用数量。
        /// </summary>
        public decimal CurAvailableQty
        {
            // Comes from the relation row (rel.CurAvailableQty), so it is the figure stored with
            // that history relation. It is not recomputed from any item or stock data in this
            // class.
            get { return this.GetProperty(CurAvailableQtyProperty); }
            set { this.SetProperty(CurAvailableQtyProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 齐套状态。
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.KittingState);
        /// <summary>
        /// 齐套状态。
        /// </summary>
        public KittingState KittingState
        {
            // This is the demand header's state (de.KittingState). The detail line's own state is
            // held separately in DetailKittingState, so the two can differ on the same row.
            get { return this.GetProperty(KittingStateProperty); }
            set { this.SetProperty(KittingStateProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 下达状态。
        /// </summary>
        [Label("下达状态")]
        public static readonly Property<ReleaseStatus> ReleaseStatusProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.ReleaseStatus);
        /// <summary>
        /// 下达状态。
        /// </summary>
        public ReleaseStatus ReleaseStatus
        {
            // ReleaseStatus, KittingQty, DemandSourceType and ProductAdvance are all taken from
            // the demand header alias de.
            get { return this.GetProperty(ReleaseStatusProperty); }
            set { this.SetProperty(ReleaseStatusProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 齐套量。
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.KittingQty);
        /// <summary>
        /// 齐套数量。
        /// </summary>
        public decimal KittingQty
        {
            // KittingQty is the header's de.KittingQty. It is not derived from SupplyQty or
            // DemandQty on this row.
            get { return this.GetProperty(KittingQtyProperty); }
            set { this.SetProperty(KittingQtyProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求来源。
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.DemandSourceType);
        /// <summary>
        /// 需求来源类型。
        /// </summary>
        public DemandSourceType DemandSourceType
        {
            get { return this.GetProperty(DemandSourceTypeProperty); }
            set { this.SetProperty(DemandSourceTypeProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 销售订单号。
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 销售订单号。
        /// </summary>
        public string SaleOrderCode
        {
            // SaleOrderCode, ProductOrderCode, AboveOrderCode, TopOrderCode, ProcessOrderCode,
            // PlanCode and WoNo are copied from the demand header's fields of the same names.
            get { return this.GetProperty(SaleOrderCodeProperty); }
            set { this.SetProperty(SaleOrderCodeProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 生产订单号。
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 生产订单号。
        /// </summary>
        public string ProductOrderCode
        {
            get { return this.GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 上层订单。
        /// </summary>
        [Label("上层订单")]
        public static readonly Property<string> AboveOrderCodeProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.AboveOrderCode);
        /// <summary>
        /// 上层订单。
        /// </summary>
        public string AboveOrderCode
        {
            get { return this.GetProperty(AboveOrderCodeProperty); }
            set { this.SetProperty(AboveOrderCodeProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 顶层订单。
        /// </summary>
        [Label("顶层订单")]
        public static readonly Property<string> TopOrderCodeProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.TopOrderCode);
        /// <summary>
        /// 顶层订单。
        /// </summary>
        public string TopOrderCode
        {
            get { return this.GetProperty(TopOrderCodeProperty); }
            set { this.SetProperty(TopOrderCodeProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 制程订单号。
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.ProcessOrderCode);
        /// <summary>
        /// 制程工艺单。
        /// </summary>
        public string ProcessOrderCode
        {
            get { return this.GetProperty(ProcessOrderCodeProperty); }
            set { this.SetProperty(ProcessOrderCodeProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 计划单号。
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.PlanCode);
        /// <summary>
        /// 计划编号。
        /// </summary>
        public string PlanCode
        {
            get { return this.GetProperty(PlanCodeProperty); }
            set { this.SetProperty(PlanCodeProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 工单号。
        /// </summary>
        [Label("在制工单编号")]
        public static readonly Property<string> WoNoProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.WoNo);
        /// <summary>
        /// 在制工单编号。
        /// </summary>
        public string WoNo
        {
            get { return this.GetProperty(WoNoProperty); }
            set { this.SetProperty(WoNoProperty, value); }
        }
        /// <summary>
        /// 物料外键编号。
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<MrpHisSupplyDetailViewModel>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料外键编号。
        /// </summary>
        public double? ItemId
        {
            // This is the demand header's item (de.ItemId) and it may be null, which is why it
            // goes through the nullable ref-id accessors. DetailItemId holds the detail line's
            // item instead.
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料属性。
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpHisSupplyDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料。
        /// </summary>
        public Item Item
        {
            // Loads the Item referenced by ItemId. ItemName and ItemCode read Name and Code
            // through this reference.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 物料名称。
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpHisSupplyDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称。
        /// </summary>
        public string ItemName
        {
            // This property has a getter only. It is registered with RegisterView over
            // p.Item.Name, so its value follows the Item reference and the query selects no column
            // for it.
            get { return this.GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 物料扩展属性。
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性。
        /// </summary>
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求日期。
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> RequireDateProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.RequireDate);
        /// <summary>
        /// 需求日期。
        /// </summary>
        public DateTime RequireDate
        {
            // In the query, Require_Date and Require_Delivery are both filled from the demand
            // header's RequireDate. As written, RequireDate and RequireDelivery therefore hold the
            // same value on every row.
            get { return this.GetProperty(RequireDateProperty); }
            set { this.SetProperty(RequireDateProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 客户交期。
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 客户交期。
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return this.GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求数量。
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.DemandQty);
        /// <summary>
        /// 需求数量。
        /// </summary>
        public decimal DemandQty
        {
            // DemandQty is taken from the detail line (dtl.DemandQty). DetailDemandQty further
            // down is taken from the relation row (rel.DemandQty). Both properties carry the label
            // 需求数量.
            get { return this.GetProperty(DemandQtyProperty); }
            set { this.SetProperty(DemandQtyProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 生产提前期。
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<decimal> ProductAdvanceProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.ProductAdvance);
        /// <summary>
        /// 生产提前期。
        /// </summary>
        public decimal ProductAdvance
        {
            get { return this.GetProperty(ProductAdvanceProperty); }
            set { this.SetProperty(ProductAdvanceProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求齐套状态。
        /// </summary>
        [Label("需求齐套状态")]
        public static readonly Property<KittingState> DetailKittingStateProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.DetailKittingState);
        /// <summary>
        /// 需求齐套状态。
        /// </summary>
        public KittingState DetailKittingState
        {
            // This is the detail line's state (dtl.KittingState), kept beside the header-level
            // KittingState.
            get { return this.GetProperty(DetailKittingStateProperty); }
            set { this.SetProperty(DetailKittingStateProperty, value); }
        }
        /// <summary>
        /// 需求物料外键编号。
        /// </summary>
        [Label("需求物料编码")]
        public static readonly IRefIdProperty DetailItemIdProperty = P<MrpHisSupplyDetailViewModel>.RegisterRefId(e => e.DetailItemId);
        /// <summary>
        /// 需求物料外键编号。
        /// </summary>
        public double? DetailItemId
        {
            // Like ItemId, this is nullable. It is filled from dtl.ItemId and resolved to
            // DetailItem, whose Name and Code feed DetailItemName and DetailItemCode.
            get { return (double?)this.GetRefNullableId(DetailItemIdProperty); }
            set { this.SetRefNullableId(DetailItemIdProperty, value); }
        }
        /// <summary>
        /// 需求物料属性。
        /// </summary>
        public static readonly RefEntityProperty<Item> DetailItemProperty = P<MrpHisSupplyDetailViewModel>.RegisterRef(e => e.DetailItem, DetailItemIdProperty);
        /// <summary>
        /// 需求物料。
        /// </summary>
        public Item DetailItem
        {
            get { return this.GetRefEntity(DetailItemProperty); }
            set { this.SetRefEntity(DetailItemProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求物料名称。
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> DetailItemNameProperty = P<MrpHisSupplyDetailViewModel>.RegisterView(e => e.DetailItemName, p => p.DetailItem.Name);
        /// <summary>
        /// 需求物料名称。
        /// </summary>
        public string DetailItemName
        {
            // This is a view property over p.DetailItem.Name with a getter only, so it changes
            // only when DetailItem does.
            get { return this.GetProperty(DetailItemNameProperty); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求物料扩展属性。
        /// </summary>
        [Label("需求物料扩展属性")]
        public static readonly Property<string> DetailItemExtPropNameProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.DetailItemExtPropName);
        /// <summary>
        /// 需求物料扩展属性。
        /// </summary>
        public string DetailItemExtPropName
        {
            get { return this.GetProperty(DetailItemExtPropNameProperty); }
            set { this.SetProperty(DetailItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 单位用量。
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.UnitQty);
        /// <summary>
        /// 单位用量。
        /// </summary>
        public decimal UnitQty
        {
            // UnitQty comes from the detail line (dtl.UnitQty). The query does not compute it from
            // the quantities on this row.
            get { return this.GetProperty(UnitQtyProperty); }
            set { this.SetProperty(UnitQtyProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求数量。
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DetailDemandQtyProperty = P<MrpHisSupplyDetailViewModel>.Register(e => e.DetailDemandQty);
        /// <summary>
        /// 需求明细数量。
        /// </summary>
        public decimal DetailDemandQty
        {
            // This is the relation row's DemandQty (rel.DemandQty), not the detail line's; the
            // detail line's figure is in DemandQty.
            get { return this.GetProperty(DetailDemandQtyProperty); }
            set { this.SetProperty(DetailDemandQtyProperty, value); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 物料编码。
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpHisSupplyDetailViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码。
        /// </summary>
        public string ItemCode
        {
            // This is a view property over p.Item.Code. Its label 物料编码 is the same label given to
            // ItemIdProperty.
            get { return this.GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 该属性定义了类型 <see cref="MrpHisSupplyDetailViewModel" /> 需求物料编码。
        /// </summary>
        [Label("需求物料编码")]
        public static readonly Property<string> DetailItemCodeProperty = P<MrpHisSupplyDetailViewModel>.RegisterView(e => e.DetailItemCode, p => p.DetailItem.Code);
        /// <summary>
        /// 需求物料编码。
        /// </summary>
        public string DetailItemCode
        {
            // This is a view property over p.DetailItem.Code. It shares the label 需求物料编码 with
            // DetailItemIdProperty.
            get { return this.GetProperty(DetailItemCodeProperty); }
        }
        /// <summary>
		/// 供应明细视图模型类的元数据构造器。
		/// </summary>
		internal class MrpHisSupplyDetailViewModelEntityConfig : MetaModel.EntityConfig<MrpHisSupplyDetailViewModel>
		{
            /// <summary>
			/// 配置实体类型的元数据。
			/// </summary>
			protected override void ConfigMeta()
			{
				// The query is wrapped in a Func and handed to MapView rather than run here. Each
				// anonymous-type member name is the underscore form of a property name, for
				// example HistorySupplyId becomes History_Supply_Id. Keep the alias and the
				// property name in step when renaming either one.
				Func<IQuery> MetaProcessor = () =>
				{
                    // The query starts from the relation table aliased rel. The first Join reaches
                    // the demand detail by rel.HistoryDemandDetailId. The second Join goes from
                    // that detail (its first type argument) to the demand header by
                    // dtl.HistoryDemandId. Both joins match on the target's Id, and each row's Id
                    // is the relation's Id. In Select, the lambda's second and third parameters
                    // are de and dtl, in the order of the type arguments.
                    return DB.Query<MrpSupplyDemandHistoryRelation>("rel")
                        .Join<MrpAssignHistoryDemandDetail>("dtl", (rel, dtl) => rel.HistoryDemandDetailId == dtl.Id)
                        .Join<MrpAssignHistoryDemandDetail, MrpAssignHistoryDemand>("de", (dtl, de) => dtl.HistoryDemandId == de.Id)
                        .Select<MrpAssignHistoryDemand, MrpAssignHistoryDemandDetail>((rel, de, dtl) => new
                        {
                            Id = rel.Id,
                            History_Supply_Id = rel.HistorySupplyId,
                            Execute_No = rel.ExecuteNo, 
	                        Supply_Date = rel.SupplyDate, 
	                        Supply_Qty = rel.SupplyQty, 
	                        Assign_Basis = rel.AssignBasis, 
	                        Cur_Available_Qty  = rel.CurAvailableQty,
                            Kitting_State = de.KittingState, 
                            Release_Status = de.ReleaseStatus, 
                            Kitting_Qty = de.KittingQty, 
                            Demand_Source_Type = de.DemandSourceType, 
                            Sale_Order_Code = de.SaleOrderCode, 
                            Product_Order_Code = de.ProductOrderCode, 
                            Above_Order_Code = de.AboveOrderCode, 
                            Top_Order_Code = de.TopOrderCode, 
                            Process_Order_Code = de.ProcessOrderCode, 
                            Plan_Code = de.PlanCode, 
                            Wo_No = de.WoNo, 
                            Item_Id = de.ItemId, 
                            Item_Ext_Prop_Name = de.ItemExtPropName, 
                            Require_Date = de.RequireDate, 
                            Require_Delivery = de.RequireDate, 
                            Demand_Qty = dtl.DemandQty, 
                            Product_Advance = de.ProductAdvance, 
                            Detail_Kitting_State = dtl.KittingState, 
                            Detail_Item_Id = dtl.ItemId, 
                            Detail_Item_Ext_Prop_Name = dtl.ItemExtPropName, 
                            Unit_Qty = dtl.UnitQty, 
                            Detail_Demand_Qty = rel.DemandQty, 
                        }).ToQuery();
				};
				// MapView takes the query delegate as the entity's source, and MapAllProperties
				// binds the properties to the columns it selects.
				Meta.MapAllProperties(Meta.MapView(MetaProcessor));
				// Marks the view as a flat list rather than a tree entity.
				Meta.IsTreeEntity = false;
			}
		}
    }
}
