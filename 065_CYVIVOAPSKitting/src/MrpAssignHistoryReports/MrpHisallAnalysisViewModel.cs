/*
 * Describes one row of an analysis view over MRP assignment history. The view joins a historical
 * demand to its detail lines, then to each detail's supply-demand relations, then to the supplies
 * those relations point to. The nested configuration builds that joined query and passes it to
 * MetaExtension to bind this entity's metadata to it. Most properties below are plain values
 * filled from one projection column. The item, demand item, supply item, warehouse and workshop
 * values are id-plus-entity reference pairs, and the name and code properties are view properties
 * read through those references.
 */
using System;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 总体分析视图模型
    /// </summary>
    [Serializable, RootEntity, Label("总体分析")]
    [ConditionQueryType(typeof(MrpHisallAnalysisViewModelCriteria))]
    public class MrpHisallAnalysisViewModel : Entity<string>
    {
        /// <summary>
        /// Metadata configuration for this entity. Its ConfigMeta binds the entity to the joined
        /// history query instead of declaring columns by hand.
        /// </summary>
        internal class MrpHisallAnalysisViewModelEntityConfig : EntityConfig<MrpHisallAnalysisViewModel>
        {
            /// <summary>
            /// Builds the joined query, registers it with the entity metadata, then marks the
            /// entity as flat. The projection aliases track the property names below word by word
            /// (Kitting_Qty beside KittingQty, Supply_Item_Id beside SupplyItemId), so keep both
            /// sides in step when adding or renaming a column.
            /// </summary>
            protected override void ConfigMeta()
            {
                // The query sits inside a delegate, so it is only built when the delegate is
                // invoked, not while ConfigMeta runs. Demand to detail is an inner join, so a
                // demand with no detail lines produces no row. Detail to relation and relation to
                // supply are left joins, so an unassigned detail still produces one row with empty
                // relation and supply columns. Example: one demand with two details, one with
                // three relations and one with none, yields four rows. All four share the demand's
                // Id; the three assigned rows differ in Relation_Id and the supply columns.
                Func<IQuery> viewFunc =
                    () =>
                        DB.Query<MrpAssignHistoryDemand>("de")
                            .Join<MrpAssignHistoryDemand, MrpAssignHistoryDemandDetail>("dtl", (de, dtl) => de.Id == dtl.HistoryDemandId)
                            .LeftJoin<MrpAssignHistoryDemandDetail, MrpSupplyDemandHistoryRelation>("rel", (dtl, rel) => dtl.Id == rel.HistoryDemandDetailId)
                            .LeftJoin<MrpSupplyDemandHistoryRelation, MrpAssignHistorySupply>("su", (rel, su) => rel.HistorySupplyId == su.Id)
                            .Select((de, dtl, rel, su) =>
                                new
                                {
                                    Id = de.Id,

                                    Relation_Id=rel.Id,

                                    Report_Id = de.HistoryReportId,

                                    #region MrpHisallAnalysisViewModel 额外字段

                                    Kitting_State = de.KittingState,
                                    Release_Status = de.ReleaseStatus,
                                    Kitting_Qty = dtl.KittingQty,
                                    Expect_Kitting_Date = dtl.ExpectKittingDate,
                                    Demand_Source_Type = de.DemandSourceType,
                                    Sale_Order_Code = de.SaleOrderCode,
                                    Product_Order_Code = de.ProductOrderCode,
                                    Above_Order_Code = de.AboveOrderCode,
                                    Top_Order_Code = de.TopOrderCode,
                                    Process_Order_Code = de.ProcessOrderCode,
                                    Plan_Code = de.PlanCode,
                                    Wo_No = de.WoNo,
                                    Item_Id = de.ItemId,
                                    Item_Ext_Prop = de.ItemExtProp,
                                    Item_Ext_Prop_Name = de.ItemExtPropName,
                                    Require_Date = de.RequireDate,
                                    Require_Delivery = de.RequireDelivery,
                                    Demand_Qty = de.DemandQty,
                                    Product_Advance = de.ProductAdvance,
                                    Detail_Kitting_State = dtl.KittingState,
                                    Demand_Item_Id = dtl.ItemId,
                                    Detail_Item_Ext_Prop = dtl.ItemExtProp,
                                    Detail_Item_Ext_Prop_Name = dtl.ItemExtPropName,
                                    Unit_Qty = dtl.UnitQty,
                                    Detail_Demand_Qty = dtl.DemandQty,
                                    Supply_Order_Code = su.SupplyOrderCode,
                                    Supply_Line_No = su.SupplyLineNo,
                                    Special_No = su.SpecialNo,
                                    Supply_Item_Id = su.ItemId,
                                    Supply_Item_Ext_Prop = su.ItemExtProp,
                                    Supply_Item_Ext_Prop_Name = su.ItemExtPropName,
                                    Fixed = rel.Fixed,
                                    Execute_No = rel.ExecuteNo,
                                    Supply_Date = rel.SupplyDate,
                                    Supply_Qty = rel.SupplyQty,
                                    Assign_Basis = rel.AssignBasis,
                                    Cur_Available_Qty = rel.CurAvailableQty,
                                    Supplier_Name = su.Supplier.Name,
                                    Warehouse_Id = su.WarehouseId,
                                    Work_Shop_Id = su.WorkShopId,
                                    Supply_Source_Type = su.SupplySourceType,
                                    Expected_Delivery_Date = su.ExpectedDeliveryDate,
                                    Purchase_Advance = su.PurchaseAdvance,
                                    Purchase_Date = su.PurchaseDate,
                                    Arrival_Date = su.ArrivalDate,
                                    Available_Qty = su.AvailableQty,
                                    #endregion
                                }).ToQuery();

                // MapView takes the entity metadata and the query delegate, and its result feeds
                // MapAllProperties. The nesting fixes the order: the view is registered first,
                // then properties are mapped against it.
                MetaExtension.MapAllProperties(MetaExtension.MapView(this.Meta, viewFunc));
                // The projection carries no parent id column, and the entity is explicitly marked
                // as not being a tree.
                this.Meta.IsTreeEntity = false;
            }
        }

        /// <summary>
        /// 报告ID
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ReportId);
        /// <summary>
        /// Filled from the demand's HistoryReportId through the Report_Id alias. Every row produced
        /// from the same demand carries the same value.
        /// </summary>
        public double ReportId
        {
            // GetProperty and SetProperty go through the registered static property instead of a
            // backing field. Every plain property in this class follows the same pattern.
            get { return this.GetProperty(ReportIdProperty); }
            set { this.SetProperty(ReportIdProperty, value); }
        }

        /// <summary>
        /// 齐套状态
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingProjects.KittingState> KittingStateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.KittingState);
        /// <summary>
        /// Read from the demand header (de.KittingState). DetailKittingState further down is read
        /// from the detail line, so on one row the two come from different tables.
        /// </summary>
        public KittingProjects.KittingState KittingState
        {
            get { return this.GetProperty(KittingStateProperty); }
            set { this.SetProperty(KittingStateProperty, value); }
        }

        /// <summary>
        /// 下达状态
        /// </summary>
        [Label("下达状态")]
        public static readonly Property<ReleaseStatus> ReleaseStatusProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ReleaseStatus);
        /// <summary>
        /// Demand-level release status. It repeats unchanged across every detail and relation row
        /// of the same demand.
        /// </summary>
        public ReleaseStatus ReleaseStatus
        {
            get { return this.GetProperty(ReleaseStatusProperty); }
            set { this.SetProperty(ReleaseStatusProperty, value); }
        }

        /// <summary>
        /// 齐套数量
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.KittingQty);
        /// <summary>
        /// Read from the detail line (dtl.KittingQty), not the demand. Two rows of the same demand
        /// can therefore show different kitting quantities.
        /// </summary>
        public decimal KittingQty
        {
            get { return this.GetProperty(KittingQtyProperty); }
            set { this.SetProperty(KittingQtyProperty, value); }
        }

        /// <summary>
        /// 预计齐套日期
        /// </summary>
        [Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ExpectKittingDate);
        /// <summary>
        /// Also a detail-level column. It is nullable, so a detail without an expected kitting date
        /// shows empty here.
        /// </summary>
        public DateTime? ExpectKittingDate
        {
            get { return this.GetProperty(ExpectKittingDateProperty); }
            set { this.SetProperty(ExpectKittingDateProperty, value); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.DemandSourceType);
        /// <summary>
        /// Demand-level source type, shared by all rows from the same demand.
        /// </summary>
        public DemandSourceType DemandSourceType
        {
            get { return this.GetProperty(DemandSourceTypeProperty); }
            set { this.SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderCodeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// This and the order codes that follow (production, upper-level, top-level, process, plan,
        /// work order) are all read from the demand header. They repeat on every row the joins
        /// produce for that demand.
        /// </summary>
        public string SaleOrderCode
        {
            get { return this.GetProperty(SaleOrderCodeProperty); }
            set { this.SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return this.GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 上层订单
        /// </summary>
        [Label("上层订单")]
        public static readonly Property<string> AboveOrderCodeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.AboveOrderCode);
        /// <summary>
        /// Taken from de.AboveOrderCode; like the other header codes, it is unaffected by which
        /// detail or supply the row belongs to.
        /// </summary>
        public string AboveOrderCode
        {
            get { return this.GetProperty(AboveOrderCodeProperty); }
            set { this.SetProperty(AboveOrderCodeProperty, value); }
        }

        /// <summary>
        /// 顶层订单
        /// </summary>
        [Label("顶层订单")]
        public static readonly Property<string> TopOrderCodeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.TopOrderCode);
        /// <summary>
        /// Taken from de.TopOrderCode, again demand-level.
        /// </summary>
        public string TopOrderCode
        {
            get { return this.GetProperty(TopOrderCodeProperty); }
            set { this.SetProperty(TopOrderCodeProperty, value); }
        }

        /// <summary>
        /// 制程工艺单
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<string> ProcessOrderCodeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ProcessOrderCode);
        public string ProcessOrderCode
        {
            get { return this.GetProperty(ProcessOrderCodeProperty); }
            set { this.SetProperty(ProcessOrderCodeProperty, value); }
        }

        /// <summary>
        /// 计划编号
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.PlanCode);
        public string PlanCode
        {
            get { return this.GetProperty(PlanCodeProperty); }
            set { this.SetProperty(PlanCodeProperty, value); }
        }

        /// <summary>
        /// 在制工单编号
        /// </summary>
        [Label("在制工单编号")]
        public static readonly Property<string> WoNoProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.WoNo);
        /// <summary>
        /// Mapped from the demand's WoNo column through the Wo_No alias.
        /// </summary>
        public string WoNo
        {
            get { return this.GetProperty(WoNoProperty); }
            set { this.SetProperty(WoNoProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Holds the demand header's item (de.ItemId), not the detail's item, which is
        /// DemandItemId. The cast narrows what GetRefNullableId returns to double?, matching the
        /// RegisterRefId&lt;double&gt; registration, so an empty reference reads as null.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef receives ItemIdProperty, which links this entity reference to the id above.
        /// ItemName and ItemCode are view properties that read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<MrpHisallAnalysisViewModel>.RegisterView(e => e.ItemName, p=>p.Item.Name);
        /// <summary>
        /// Declared with RegisterView over Item.Name, and it has no projection column of its own.
        /// The value is reached through the Item reference, which is why there is no setter.
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 物料扩展属性值
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Demand-level extended property value (de.ItemExtProp), the counterpart of
        /// DetailItemExtProp and SupplyItemExtProp for the detail and the supply.
        /// </summary>
        public string ItemExtProp
        {
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Demand-level extended property name, read from de.ItemExtPropName.
        /// </summary>
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 需求日期
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> RequireDateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.RequireDate);
        /// <summary>
        /// Non-nullable, read from de.RequireDate. It is the same on every row of one demand.
        /// </summary>
        public DateTime RequireDate
        {
            get { return this.GetProperty(RequireDateProperty); }
            set { this.SetProperty(RequireDateProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Customer delivery date from the demand header. It is a non-nullable DateTime like
        /// RequireDate.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return this.GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> DemandQtyProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.DemandQty);
        /// <summary>
        /// The demand header's quantity. DetailDemandQty below is the detail line's quantity, so
        /// one row can hold two different demand figures.
        /// </summary>
        public decimal DemandQty
        {
            get { return this.GetProperty(DemandQtyProperty); }
            set { this.SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// 生产提前期
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<decimal> ProductAdvanceProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ProductAdvance);
        /// <summary>
        /// Production lead time from the demand header, stored as a decimal.
        /// </summary>
        public decimal ProductAdvance
        {
            get { return this.GetProperty(ProductAdvanceProperty); }
            set { this.SetProperty(ProductAdvanceProperty, value); }
        }

        /// <summary>
        /// 需求齐套状态
        /// </summary>
        [Label("需求齐套状态")]
        public static readonly Property<KittingProjects.KittingState> DetailKittingStateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.DetailKittingState);
        /// <summary>
        /// Kitting state of the individual detail line (dtl.KittingState), as opposed to the
        /// demand-wide KittingState above.
        /// </summary>
        public KittingProjects.KittingState DetailKittingState
        {
            get { return this.GetProperty(DetailKittingStateProperty); }
            set { this.SetProperty(DetailKittingStateProperty, value); }
        }

        /// <summary>
        /// 需求物料编码
        /// </summary>
        [Label("需求物料编码")]
        public static readonly IRefIdProperty DemandItemIdProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRefId<double>(e => e.DemandItemId);
        /// <summary>
        /// Filled from the detail's ItemId through Demand_Item_Id, while ItemId above holds the
        /// header's item. Its reference pair and the DemandItemName/DemandItemCode view properties
        /// resolve the detail's item.
        /// </summary>
        public double? DemandItemId
        {
            get { return (double?)this.GetRefNullableId(DemandItemIdProperty); }
            set { this.SetRefNullableId(DemandItemIdProperty, value); }
        }
        /// <summary>
        /// Links the DemandItem entity to DemandItemIdProperty. The two view properties read Name
        /// and Code through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> DemandItemProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRef(e => e.DemandItem, DemandItemIdProperty);
        public Item DemandItem
        {
            get { return this.GetRefEntity(DemandItemProperty); }
            set { this.SetRefEntity(DemandItemProperty, value); }
        }

        /// <summary>
        /// 需求物料名称
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> DemandItemNameProperty =
            P<MrpHisallAnalysisViewModel>.RegisterView(e => e.DemandItemName, p => p.DemandItem.Name);
        /// <summary>
        /// A view over DemandItem.Name, exposed read-only because its value is reached only through
        /// the reference.
        /// </summary>
        public string DemandItemName
        {
            get { return this.GetProperty(DemandItemNameProperty); }
        }        

        /// <summary>
        /// 需求物料扩展属性值
        /// </summary>
        [Label("需求物料扩展属性")]
        public static readonly Property<string> DetailItemExtPropProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.DetailItemExtProp);
        /// <summary>
        /// Extended property value of the detail line's item (dtl.ItemExtProp).
        /// </summary>
        public string DetailItemExtProp
        {
            get { return this.GetProperty(DetailItemExtPropProperty); }
            set { this.SetProperty(DetailItemExtPropProperty, value); }
        }

        /// <summary>
        /// 需求物料扩展属性名称
        /// </summary>
        [Label("需求物料扩展属性")]
        public static readonly Property<string> DetailItemExtPropNameProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.DetailItemExtPropName);
        /// <summary>
        /// Extended property name of the detail line's item (dtl.ItemExtPropName).
        /// </summary>
        public string DetailItemExtPropName
        {
            get { return this.GetProperty(DetailItemExtPropNameProperty); }
            set { this.SetProperty(DetailItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.UnitQty);
        /// <summary>
        /// Per-unit usage read from the detail line.
        /// </summary>
        public decimal UnitQty
        {
            get { return this.GetProperty(UnitQtyProperty); }
            set { this.SetProperty(UnitQtyProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DetailDemandQtyProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.DetailDemandQty);
        /// <summary>
        /// The detail line's own demand quantity (dtl.DemandQty), distinct from the header's
        /// DemandQty.
        /// </summary>
        public decimal DetailDemandQty
        {
            get { return this.GetProperty(DetailDemandQtyProperty); }
            set { this.SetProperty(DetailDemandQtyProperty, value); }
        }

        /// <summary>
        /// 供给编码
        /// </summary>
        [Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplyOrderCode);
        /// <summary>
        /// Read from the supply through two left joins. For a detail with no relation this column
        /// comes back empty.
        /// </summary>
        public string SupplyOrderCode
        {
            get { return this.GetProperty(SupplyOrderCodeProperty); }
            set { this.SetProperty(SupplyOrderCodeProperty, value); }
        }

        /// <summary>
        /// 供给行号
        /// </summary>
        [Label("供给行号")]
        public static readonly Property<string> SupplyLineNoProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplyLineNo);
        /// <summary>
        /// Supply line number, kept as a string and read from the supply row.
        /// </summary>
        public string SupplyLineNo
        {
            get { return this.GetProperty(SupplyLineNoProperty); }
            set { this.SetProperty(SupplyLineNoProperty, value); }
        }

        /// <summary>
        /// 专用号
        /// </summary>
        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SpecialNo);
        /// <summary>
        /// Read from su.SpecialNo. Like every supply column, it is empty when the detail has no
        /// relation.
        /// </summary>
        public string SpecialNo
        {
            get { return this.GetProperty(SpecialNoProperty); }
            set { this.SetProperty(SpecialNoProperty, value); }
        }

        /// <summary>
        /// 供应物料Id
        /// </summary>
        [Label("供应物料编码")]
        public static readonly IRefIdProperty SupplyItemIdProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRefId<double>(e => e.SupplyItemId);
        /// <summary>
        /// The supplying item (su.ItemId). It is null on rows where the detail has no relation,
        /// since the supply join then finds nothing.
        /// </summary>
        public double? SupplyItemId
        {
            get { return (double?)this.GetRefNullableId(SupplyItemIdProperty); }
            set { this.SetRefNullableId(SupplyItemIdProperty, value); }
        }
        /// <summary>
        /// Links SupplyItem to SupplyItemIdProperty; SupplyItemName and SupplyItemCode read through
        /// it.
        /// </summary>
        public static readonly RefEntityProperty<Item> SupplyItemProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRef(e => e.SupplyItem, SupplyItemIdProperty);
        public Item SupplyItem
        {
            get { return this.GetRefEntity(SupplyItemProperty); }
            set { this.SetRefEntity(SupplyItemProperty, value); }
        }

        /// <summary>
        /// 供应物料名称
        /// </summary>
        [Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty =
            P<MrpHisallAnalysisViewModel>.RegisterView(e => e.SupplyItemName, p => p.SupplyItem.Name);
        /// <summary>
        /// A view over SupplyItem.Name with a getter only. The value is reached through the supply
        /// item reference.
        /// </summary>
        public string SupplyItemName
        {
            get { return this.GetProperty(SupplyItemNameProperty); }
        }

        /// <summary>
        /// 供应物料扩展属性值
        /// </summary>
        [Label("供应物料扩展属性")]
        public static readonly Property<string> SupplyItemExtPropProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplyItemExtProp);
        /// <summary>
        /// Extended property value of the supply's item (su.ItemExtProp).
        /// </summary>
        public string SupplyItemExtProp
        {
            get { return this.GetProperty(SupplyItemExtPropProperty); }
            set { this.SetProperty(SupplyItemExtPropProperty, value); }
        }

        /// <summary>
        /// 供应物料扩展属性名称
        /// </summary>
        [Label("供应物料扩展属性")]
        public static readonly Property<string> SupplyItemExtPropNameProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplyItemExtPropName);
        /// <summary>
        /// Extended property name of the supply's item (su.ItemExtPropName).
        /// </summary>
        public string SupplyItemExtPropName
        {
            get { return this.GetProperty(SupplyItemExtPropNameProperty); }
            set { this.SetProperty(SupplyItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 已固定
        /// </summary>
        [Label("已固定")]
        public static readonly Property<bool> FixedProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.Fixed);
        /// <summary>
        /// Read from the relation row (rel.Fixed), so it describes one detail-supply pairing, not
        /// the supply as a whole. It is a non-nullable bool.
        /// </summary>
        public bool Fixed
        {
            get { return this.GetProperty(FixedProperty); }
            set { this.SetProperty(FixedProperty, value); }
        }

        /// <summary>
        /// 执行序号
        /// </summary>
        [Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ExecuteNo);
        /// <summary>
        /// Read from rel.ExecuteNo. Within one detail, the rows differ in this number when several
        /// relations exist.
        /// </summary>
        public int ExecuteNo
        {
            get { return this.GetProperty(ExecuteNoProperty); }
            set { this.SetProperty(ExecuteNoProperty, value); }
        }

        /// <summary>
        /// 供应日期
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime?> SupplyDateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplyDate);
        /// <summary>
        /// Read from the relation, not the supply, even though the name suggests a supply value. It
        /// is nullable.
        /// </summary>
        public DateTime? SupplyDate
        {
            get { return this.GetProperty(SupplyDateProperty); }
            set { this.SetProperty(SupplyDateProperty, value); }
        }

        /// <summary>
        /// 供应数量
        /// </summary>
        [Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplyQty);
        /// <summary>
        /// Read from the relation row, so it is per detail-supply pair. AvailableQty below is read
        /// from the supply itself and repeats on every relation that points at that supply.
        /// </summary>
        public decimal SupplyQty
        {
            get { return this.GetProperty(SupplyQtyProperty); }
            set { this.SetProperty(SupplyQtyProperty, value); }
        }

        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.AssignBasis);
        /// <summary>
        /// Free-text basis read from rel.AssignBasis, stored as a string.
        /// </summary>
        public string AssignBasis
        {
            get { return this.GetProperty(AssignBasisProperty); }
            set { this.SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// 当前可用数量
        /// </summary>
        [Label("当前可用数量")]
        public static readonly Property<decimal> CurAvailableQtyProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.CurAvailableQty);
        /// <summary>
        /// Read from rel.CurAvailableQty, the relation-level quantity. It differs in source from
        /// the supply-level AvailableQty.
        /// </summary>
        public decimal CurAvailableQty
        {
            get { return this.GetProperty(CurAvailableQtyProperty); }
            set { this.SetProperty(CurAvailableQtyProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierNameProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplierName);
        /// <summary>
        /// Projected as a plain string through su.Supplier.Name inside the query, unlike the
        /// warehouse and workshop, which are stored as id-plus-reference pairs.
        /// </summary>
        public string SupplierName
        {
            get { return this.GetProperty(SupplierNameProperty); }
            set { this.SetProperty(SupplierNameProperty, value); }
        }

        /// <summary>
        /// 供应仓库
        /// </summary>
        [Label("仓库编码")]
        public static readonly IRefIdProperty WarehouseIdProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// The supply's warehouse (su.WarehouseId). It uses the same nullable cast as the other
        /// reference ids.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)this.GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Links Warehouse to WarehouseIdProperty. WarehouseName reads Warehouse.Name through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }
        
        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间名称")]
        public static readonly IRefIdProperty WorkShopIdProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRefId<double>(e => e.WorkShopId);
        /// <summary>
        /// The supply's workshop id (su.WorkShopId). Its reference pair resolves to an Enterprise
        /// entity, not a dedicated workshop type.
        /// </summary>
        public double? WorkShopId
        {
            get { return (double?)this.GetRefNullableId(WorkShopIdProperty); }
            set { this.SetRefNullableId(WorkShopIdProperty, value); }
        }
        /// <summary>
        /// Links WorkShop to WorkShopIdProperty, typed as Enterprise.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty =
            P<MrpHisallAnalysisViewModel>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return this.GetRefEntity(WorkShopProperty); }
            set { this.SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// 供应来源类型
        /// </summary>
        [Label("供应来源类型")]
        public static readonly Property<SupplySourceType> SupplySourceTypeProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.SupplySourceType);
        /// <summary>
        /// Supply-level source type read from su.SupplySourceType.
        /// </summary>
        public SupplySourceType SupplySourceType
        {
            get { return this.GetProperty(SupplySourceTypeProperty); }
            set { this.SetProperty(SupplySourceTypeProperty, value); }
        }

        /// <summary>
        /// 预计到货日期
        /// </summary>
        [Label("预计到货日期")]
        public static readonly Property<DateTime?> ExpectedDeliveryDateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ExpectedDeliveryDate);
        /// <summary>
        /// Nullable date read from the supply row (su.ExpectedDeliveryDate).
        /// </summary>
        public DateTime? ExpectedDeliveryDate
        {
            get { return this.GetProperty(ExpectedDeliveryDateProperty); }
            set { this.SetProperty(ExpectedDeliveryDateProperty, value); }
        }

        /// <summary>
        /// 采购提前期(采购建议)
        /// </summary>
        [Label("采购提前期(采购建议)")]
        public static readonly Property<decimal> PurchaseAdvanceProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.PurchaseAdvance);
        /// <summary>
        /// Purchase lead time read from the supply row, stored as a decimal.
        /// </summary>
        public decimal PurchaseAdvance
        {
            get { return this.GetProperty(PurchaseAdvanceProperty); }
            set { this.SetProperty(PurchaseAdvanceProperty, value); }
        }

        /// <summary>
        /// 建议采购日期(采购建议)
        /// </summary>
        [Label("建议采购日期(采购建议)")]
        public static readonly Property<DateTime?> PurchaseDateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.PurchaseDate);
        /// <summary>
        /// Suggested purchase date from the supply row. It is nullable, like the other supply
        /// dates.
        /// </summary>
        public DateTime? PurchaseDate
        {
            get { return this.GetProperty(PurchaseDateProperty); }
            set { this.SetProperty(PurchaseDateProperty, value); }
        }

        /// <summary>
        /// 建议到货日期(采购建议)
        /// </summary>
        [Label("建议到货日期(采购建议)")]
        public static readonly Property<DateTime?> ArrivalDateProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.ArrivalDate);
        /// <summary>
        /// Suggested arrival date read from su.ArrivalDate.
        /// </summary>
        public DateTime? ArrivalDate
        {
            get { return this.GetProperty(ArrivalDateProperty); }
            set { this.SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// 供应可用量
        /// </summary>
        [Label("供应可用量")]
        public static readonly Property<decimal> AvailableQtyProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.AvailableQty);
        /// <summary>
        /// Supply-level available quantity (su.AvailableQty). It repeats for every relation that
        /// shares the same supply.
        /// </summary>
        public decimal AvailableQty
        {
            get { return this.GetProperty(AvailableQtyProperty); }
            set { this.SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// 物料编码（用于导出）
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<MrpHisallAnalysisViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// A view over Item.Code, the header item's code, exposed read-only alongside ItemName.
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 需求物料编码（用于导出）
        /// </summary>
        [Label("需求物料编码")]
        public static readonly Property<string> DemandItemCodeProperty =
            P<MrpHisallAnalysisViewModel>.RegisterView(e => e.DemandItemCode, p => p.DemandItem.Code);
        /// <summary>
        /// A view over DemandItem.Code, the detail item's code, with a getter only.
        /// </summary>
        public string DemandItemCode
        {
            get { return this.GetProperty(DemandItemCodeProperty); }
        }

        /// <summary>
        /// 供应物料编码（用于导出）
        /// </summary>
        [Label("供应物料编码")]
        public static readonly Property<string> SupplyItemCodeProperty =
            P<MrpHisallAnalysisViewModel>.RegisterView(e => e.SupplyItemCode, p => p.SupplyItem.Code);
        /// <summary>
        /// A view over SupplyItem.Code. It resolves through the supply item reference.
        /// </summary>
        public string SupplyItemCode
        {
            get { return this.GetProperty(SupplyItemCodeProperty); }
        }

        /// <summary>
        /// 仓库名称（用于导出）
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty =
            P<MrpHisallAnalysisViewModel>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        /// <summary>
        /// A view over Warehouse.Name. It has no setter because it is reached through the warehouse
        /// reference.
        /// </summary>
        public string WarehouseName
        {
            get { return this.GetProperty(WarehouseNameProperty); }
        }


        /// <summary>
        /// 供需关系ID
        /// </summary>
        [Label("供需关系ID")]
        public static readonly Property<double> RelationIdProperty =
            P<MrpHisallAnalysisViewModel>.Register(e => e.RelationId);
        /// <summary>
        /// Filled from rel.Id through the Relation_Id alias. Rows from the same demand share Id,
        /// and this value separates the rows that come from different relations.
        /// </summary>
        public double RelationId
        {
            get { return this.GetProperty(RelationIdProperty); }
            set { this.SetProperty(RelationIdProperty, value); }
        }
    }
}
