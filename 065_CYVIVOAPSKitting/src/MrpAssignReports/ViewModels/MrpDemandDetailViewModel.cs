/*
 * Defines a reporting entity whose rows come from a database view query rather than a table of its
 * own. Each row pairs one MRP demand detail with one of its supply-demand relations and the supply
 * that relation points at. The grid can therefore show which supply lines were assigned to a
 * demanded item, in what quantity and in what sequence. The static Property fields register each
 * column with the entity framework, and the nested config class builds the view query and maps
 * every registered property onto it. Reference properties hold only numeric ids; Item and
 * SupplyItem are resolved from those ids, and four setter-less view properties read names and
 * codes through them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Common;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.MrpAssignReports.ViewModels;

namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{
    /// <summary>
    /// 需求明细：从“按需求物料”找自身下级：具体分配单，分配信息（供应编码、供应物料编码、供应日期、供应数量、供应商），（知道按哪个供应编码找下级：具体物料分配情况明细）
    /// </summary>
    [CYVIVO.ObjectModel.Label("需求明细")]
    [System.Serializable]
    [CYVIVO.Domain.RootEntity]
    public class MrpDemandDetailViewModel : Entity<string>
    {
        /// <summary>
        /// Copied from the demand detail's own KittingState column, so every row produced for the
        /// same detail carries the same state whichever relation the row belongs to.
        /// </summary>
        [CYVIVO.ObjectModel.Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpDemandDetailViewModel>.Register(e => e.KittingState);
        public CYVIVO.APS.Kitting.KittingProjects.KittingState KittingState
        {
            get { return this.GetProperty(KittingStateProperty); }
            set { this.SetProperty(KittingStateProperty, value); }
        }

        /// <summary>
        /// Filled in the view from the demand detail's KittingQty column; like KittingState it
        /// repeats unchanged on every row of one detail.
        /// </summary>
        [CYVIVO.ObjectModel.Label("（去掉）齐套数量")]
        public static readonly Property<decimal> NoKittingQtyProperty = P<MrpDemandDetailViewModel>.Register(e => e.NoKittingQty);
        public decimal NoKittingQty
        {
            get { return this.GetProperty(NoKittingQtyProperty); }
            set { this.SetProperty(NoKittingQtyProperty, value); }
        }

        /// <summary>
        /// Filled from the relation's SupplyQty, the same column that feeds SupplyQty, so both
        /// properties hold the same value on any row. Where the detail has no relation, the left
        /// join leaves that source column null.
        /// </summary>
        [CYVIVO.ObjectModel.Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpDemandDetailViewModel>.Register(e => e.KittingQty);
        public decimal KittingQty
        {
            get { return this.GetProperty(KittingQtyProperty); }
            set { this.SetProperty(KittingQtyProperty, value); }
        }

        /// <summary>
        /// Registered as a Parent reference tying each row to its owning MrpAssignDemand. The view
        /// fills it from the detail's MrpAssignDemandId, so all rows of one detail share one
        /// parent. The value is kept as double and cast from what GetRefId returns.
        /// </summary>
        [CYVIVO.ObjectModel.Label("需求物料")]
        public static readonly IRefIdProperty MrpAssignDemandIdProperty = P<MrpDemandDetailViewModel>.RegisterRefId(e => e.MrpAssignDemandId, ReferenceType.Parent);
        public double MrpAssignDemandId
        {
            get { return (double)this.GetRefId(MrpAssignDemandIdProperty); }
            set { this.SetRefId(MrpAssignDemandIdProperty, value); }
        }
        /// <summary>
        /// Linked to MrpAssignDemandIdProperty at registration, so this entity reference and the id
        /// above describe one and the same reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.APS.Kitting.MrpAssignReports.MrpAssignDemand> MrpAssignDemandProperty = P<MrpDemandDetailViewModel>.RegisterRef(e => e.MrpAssignDemand, MrpAssignDemandIdProperty);
        public CYVIVO.APS.Kitting.MrpAssignReports.MrpAssignDemand MrpAssignDemand
        {
            get { return this.GetRefEntity(MrpAssignDemandProperty); }
            set { this.SetRefEntity(MrpAssignDemandProperty, value); }
        }

        /// <summary>
        /// Normal, non-parent reference to the underlying demand detail, mapped from
        /// demand_detail.Id. Unlike the composite row Id, it stays the same across all rows
        /// produced for one detail, so it can be used to group them back together.
        /// </summary>
        [CYVIVO.ObjectModel.Label("需求明细")]
        public static readonly IRefIdProperty MrpAssignDemandDetailIdProperty = P<MrpDemandDetailViewModel>.RegisterRefId(e => e.MrpAssignDemandDetailId, ReferenceType.Normal);
        public double MrpAssignDemandDetailId
        {
            get { return (double)this.GetRefId(MrpAssignDemandDetailIdProperty); }
            set { this.SetRefId(MrpAssignDemandDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.APS.Kitting.MrpAssignReports.MrpAssignDemandDetail> MrpAssignDemandDetailProperty = P<MrpDemandDetailViewModel>.RegisterRef(e => e.MrpAssignDemandDetail, MrpAssignDemandDetailIdProperty);
        public CYVIVO.APS.Kitting.MrpAssignReports.MrpAssignDemandDetail MrpAssignDemandDetail
        {
            get { return this.GetRefEntity(MrpAssignDemandDetailProperty); }
            set { this.SetRefEntity(MrpAssignDemandDetailProperty, value); }
        }

        /// <summary>
        /// Nullable id of the demanded item, taken from the detail's ItemId. ItemName and ItemCode
        /// are both derived through the Item reference built on this id.
        /// </summary>
        [CYVIVO.ObjectModel.Label("需求物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<MrpDemandDetailViewModel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<MrpDemandDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Declared with RegisterView on the path Item.Name and exposes no setter, so the value
        /// comes through the Item reference and cannot be assigned here.
        /// </summary>
        [CYVIVO.ObjectModel.Label("需求物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpDemandDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Copied from the demand detail, so it describes the demanded item; SupplyItemExtPropName
        /// is the supply-side counterpart.
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpDemandDetailViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// UnitQty and DemandQty both come from the demand detail and repeat on each of its rows.
        /// Summing DemandQty over a detail with two relations would count it twice.
        /// </summary>
        [CYVIVO.ObjectModel.Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<MrpDemandDetailViewModel>.Register(e => e.UnitQty);
        public decimal UnitQty
        {
            get { return this.GetProperty(UnitQtyProperty); }
            set { this.SetProperty(UnitQtyProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpDemandDetailViewModel>.Register(e => e.DemandQty);
        public decimal DemandQty
        {
            get { return this.GetProperty(DemandQtyProperty); }
            set { this.SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// Filled from relation.SupplyDate, the same source as SupplyDate, so the two properties
        /// hold equal values on each row.
        /// </summary>
        [CYVIVO.ObjectModel.Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty = P<MrpDemandDetailViewModel>.Register(e => e.ExpectKittingDate);
        public DateTime? ExpectKittingDate
        {
            get { return this.GetProperty(ExpectKittingDateProperty); }
            set { this.SetProperty(ExpectKittingDateProperty, value); }
        }

        /// <summary>
        /// Copied from the demand detail's IsAffectKitting and shared by every row of that detail.
        /// </summary>
        [CYVIVO.ObjectModel.Label("影响齐套")]
        public static readonly Property<YesNo> IsAffectKittingProperty = P<MrpDemandDetailViewModel>.Register(e => e.IsAffectKitting);
        public YesNo IsAffectKitting
        {
            get { return this.GetProperty(IsAffectKittingProperty); }
            set { this.SetProperty(IsAffectKittingProperty, value); }
        }

        /// <summary>
        /// SupplyOrderCode, SupplyLineNo and SpecialNo come from the supply reached through the
        /// relation. They have a source only when the row has both a relation and a matching
        /// supply.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpDemandDetailViewModel>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode
        {
            get { return this.GetProperty(SupplyOrderCodeProperty); }
            set { this.SetProperty(SupplyOrderCodeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("供给行号")]
        public static readonly Property<string> SupplyLineNoProperty = P<MrpDemandDetailViewModel>.Register(e => e.SupplyLineNo);
        public string SupplyLineNo
        {
            get { return this.GetProperty(SupplyLineNoProperty); }
            set { this.SetProperty(SupplyLineNoProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = P<MrpDemandDetailViewModel>.Register(e => e.SpecialNo);
        public string SpecialNo
        {
            get { return this.GetProperty(SpecialNoProperty); }
            set { this.SetProperty(SpecialNoProperty, value); }
        }

        /// <summary>
        /// Id of the item actually supplied, read from supply.ItemId. The nullable type lets rows
        /// whose relation or supply is absent from the left joins carry no supply item.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应物料编码")]
        public static readonly IRefIdProperty SupplyItemIdProperty = P<MrpDemandDetailViewModel>.RegisterRefId(e => e.SupplyItemId, ReferenceType.Normal);
        public double? SupplyItemId
        {
            get { return (double?)this.GetRefNullableId(SupplyItemIdProperty); }
            set { this.SetRefNullableId(SupplyItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> SupplyItemProperty = P<MrpDemandDetailViewModel>.RegisterRef(e => e.SupplyItem, SupplyItemIdProperty);
        public CYVIVO.Items.Item SupplyItem
        {
            get { return this.GetRefEntity(SupplyItemProperty); }
            set { this.SetRefEntity(SupplyItemProperty, value); }
        }

        /// <summary>
        /// Like ItemName, a setter-less view property read through SupplyItem.Name. It depends on
        /// SupplyItemId, so it has nothing to read where that id is null.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty = P<MrpDemandDetailViewModel>.RegisterView(e => e.SupplyItemName, p => p.SupplyItem.Name);
        public string SupplyItemName
        {
            get { return this.GetProperty(SupplyItemNameProperty); }
        }

        [CYVIVO.ObjectModel.Label("供应物料扩展属性")]
        public static readonly Property<string> SupplyItemExtPropNameProperty = P<MrpDemandDetailViewModel>.Register(e => e.SupplyItemExtPropName);
        public string SupplyItemExtPropName
        {
            get { return this.GetProperty(SupplyItemExtPropNameProperty); }
            set { this.SetProperty(SupplyItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Taken from relation.ExecuteNo, so it belongs to the individual relation rather than to
        /// the demand detail and can differ between the rows of one detail.
        /// </summary>
        [CYVIVO.ObjectModel.Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpDemandDetailViewModel>.Register(e => e.ExecuteNo);
        public int ExecuteNo
        {
            get { return this.GetProperty(ExecuteNoProperty); }
            set { this.SetProperty(ExecuteNoProperty, value); }
        }

        /// <summary>
        /// Per-relation date from relation.SupplyDate; ExpectKittingDate is mapped from this same
        /// column.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应日期")]
        public static readonly Property<DateTime?> SupplyDateProperty = P<MrpDemandDetailViewModel>.Register(e => e.SupplyDate);
        public DateTime? SupplyDate
        {
            get { return this.GetProperty(SupplyDateProperty); }
            set { this.SetProperty(SupplyDateProperty, value); }
        }

        /// <summary>
        /// Quantity recorded on this relation, from relation.SupplyQty; it always equals KittingQty
        /// on the same row because both map from that column.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty = P<MrpDemandDetailViewModel>.Register(e => e.SupplyQty);
        public decimal SupplyQty
        {
            get { return this.GetProperty(SupplyQtyProperty); }
            set { this.SetProperty(SupplyQtyProperty, value); }
        }

        /// <summary>
        /// AssignBasis and CurAvailableQty are stored on the relation. They describe this
        /// particular assignment, not the supply line as a whole.
        /// </summary>
        [CYVIVO.ObjectModel.Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpDemandDetailViewModel>.Register(e => e.AssignBasis);
        public string AssignBasis
        {
            get { return this.GetProperty(AssignBasisProperty); }
            set { this.SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// Relation-level quantity; AvailableQty further down is the supply-level figure and comes
        /// from a different table.
        /// </summary>
        [CYVIVO.ObjectModel.Label("当前可用数量")]
        public static readonly Property<decimal> CurAvailableQtyProperty = P<MrpDemandDetailViewModel>.Register(e => e.CurAvailableQty);
        public decimal CurAvailableQty
        {
            get { return this.GetProperty(CurAvailableQtyProperty); }
            set { this.SetProperty(CurAvailableQtyProperty, value); }
        }

        /// <summary>
        /// Read through the supply's Supplier navigation in the view query and flattened to a
        /// string, so this entity holds only the name, with no reference to the supplier record.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应商")]
        public static readonly Property<string> SupplierNameProperty = P<MrpDemandDetailViewModel>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return this.GetProperty(SupplierNameProperty); }
            set { this.SetProperty(SupplierNameProperty, value); }
        }

        /// <summary>
        /// Flattened in the same way as SupplierName, through the supply's Warehouse navigation;
        /// only the name is kept.
        /// </summary>
        [CYVIVO.ObjectModel.Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<MrpDemandDetailViewModel>.Register(e => e.WarehouseName);
        public string WarehouseName
        {
            get { return this.GetProperty(WarehouseNameProperty); }
            set { this.SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// Nullable enum taken from supply.SupplySourceType; it can be null where the row has no
        /// supply.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应来源类型")]
        public static readonly Property<SupplySourceType?> SupplySourceTypeProperty = P<MrpDemandDetailViewModel>.Register(e => e.SupplySourceType);
        public SupplySourceType? SupplySourceType
        {
            get { return this.GetProperty(SupplySourceTypeProperty); }
            set { this.SetProperty(SupplySourceTypeProperty, value); }
        }

        /// <summary>
        /// Supply-level date from supply.ExpectedDeliveryDate, separate from the per-relation
        /// SupplyDate.
        /// </summary>
        [CYVIVO.ObjectModel.Label("预计到货日期")]
        public static readonly Property<DateTime?> ExpectedDeliveryDateProperty = P<MrpDemandDetailViewModel>.Register(e => e.ExpectedDeliveryDate);
        public DateTime? ExpectedDeliveryDate
        {
            get { return this.GetProperty(ExpectedDeliveryDateProperty); }
            set { this.SetProperty(ExpectedDeliveryDateProperty, value); }
        }

        /// <summary>
        /// PurchaseAdvance, PurchaseDate and ArrivalDate all come from the supply row, so they
        /// repeat on every relation that points at the same supply.
        /// </summary>
        [CYVIVO.ObjectModel.Label("采购提前期(采购建议)")]
        public static readonly Property<decimal> PurchaseAdvanceProperty = P<MrpDemandDetailViewModel>.Register(e => e.PurchaseAdvance);
        public decimal PurchaseAdvance
        {
            get { return this.GetProperty(PurchaseAdvanceProperty); }
            set { this.SetProperty(PurchaseAdvanceProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("建议采购日期(采购建议)")]
        public static readonly Property<DateTime?> PurchaseDateProperty = P<MrpDemandDetailViewModel>.Register(e => e.PurchaseDate);
        public DateTime? PurchaseDate
        {
            get { return this.GetProperty(PurchaseDateProperty); }
            set { this.SetProperty(PurchaseDateProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("建议到货日期(采购建议)")]
        public static readonly Property<DateTime?> ArrivalDateProperty = P<MrpDemandDetailViewModel>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get { return this.GetProperty(ArrivalDateProperty); }
            set { this.SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// Supply-level available quantity from supply.AvailableQty, as opposed to CurAvailableQty,
        /// which is recorded per relation.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应可用量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<MrpDemandDetailViewModel>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return this.GetProperty(AvailableQtyProperty); }
            set { this.SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// Setter-less view property giving the demanded item's Code through the Item reference
        /// built on ItemId.
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpDemandDetailViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Shares its display label with SupplyItemIdProperty. This one yields the Code string
        /// through SupplyItem, while the id property holds the numeric key.
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应物料编码")]
        public static readonly Property<string> SupplyItemCodeProperty = P<MrpDemandDetailViewModel>.RegisterView(e => e.SupplyItemCode, p => p.SupplyItem.Code);
        public string SupplyItemCode
        {
            get { return this.GetProperty(SupplyItemCodeProperty); }
        }

        /// <summary>
        /// Typed to MrpDemandDetailViewModel through EntityConfig&lt;T&gt;. It holds no state of
        /// its own; its ConfigMeta override is where the entity's storage is defined.
        /// </summary>
        internal class MrpDemandDetailViewModelEntityConfig : CYVIVO.MetaModel.EntityConfig<MrpDemandDetailViewModel>
        {
            /// <summary>
            /// Maps the entity onto a query instead of a table. The query is wrapped in a delegate,
            /// handed to MapView, and MapView's result is passed on to MapAllProperties.
            /// </summary>
            protected override void ConfigMeta()
            {
                // Row shape: one row per demand detail for each relation it has, or a single row
                // if it has none. Id joins demand_detail.Id and relation.Id (0 without a
                // relation), so a detail with two allocations gives two rows with their own Id.
                // Each anonymous member name is the property name split at capitals with
                // underscores, e.g. ExpectKittingDate becomes
                // Expect_Kitting_Date. Renaming a property therefore means renaming its member
                // here too. The relation join is keyed on the demand detail. The supply join is
                // keyed on the relation, so supply columns can only be filled where a relation
                // exists.
                Func<CYVIVO.Domain.Query.IQuery> getViewQuery = () => {
                    // The aliases demand_detail, relation and supply name the three joined
                    // sources, and the Select lambda parameters reuse those names. Each selected
                    // expression is therefore read as a column of one alias. Supplier.Name and
                    // Warehouse.Name are reached through navigations off the supply alias, and
                    // ToQuery turns the chain into the IQuery that the delegate returns.
                    return CYVIVO.Domain.DB
                    .Query<CYVIVO.APS.Kitting.MrpAssignReports.MrpAssignDemandDetail>("demand_detail")
                    .LeftJoin<CYVIVO.APS.Kitting.MrpAssignReports.MrpAssignDemandDetail, CYVIVO.APS.Kitting.MrpAssignReports.MrpSupplyDemandRelation>("relation", (dedetail, re) => dedetail.Id == re.MrpAssignDemandDetailId)
                    .LeftJoin<CYVIVO.APS.Kitting.MrpAssignReports.MrpSupplyDemandRelation, CYVIVO.APS.Kitting.MrpAssignReports.MrpAssignSupply>("supply", (re, su) => re.MrpAssignSupplyId == su.Id)
                    .Select((demand_detail, relation, supply) => new
                    {
                        Id = demand_detail.Id + "_" + ((double?)relation.Id ?? 0),
                        Mrp_Assign_Demand_Id = demand_detail.MrpAssignDemandId,
                        Mrp_Assign_Demand_Detail_Id = demand_detail.Id,
                        Item_Id = demand_detail.ItemId,
                        Item_Ext_Prop_Name = demand_detail.ItemExtPropName,
                        Unit_Qty = demand_detail.UnitQty,
                        Expect_Kitting_Date = relation.SupplyDate,
                        Is_Affect_Kitting = demand_detail.IsAffectKitting,
                        Kitting_State = demand_detail.KittingState,
                        No_Kitting_Qty = demand_detail.KittingQty,
                        Kitting_Qty = relation.SupplyQty,
                        Demand_Qty = demand_detail.DemandQty,
                        Supply_Order_Code = supply.SupplyOrderCode,
                        Supply_Line_No = supply.SupplyLineNo,
                        Special_No = supply.SpecialNo,
                        Supply_Item_Id = supply.ItemId,
                        Supply_Item_Ext_Prop_Name = supply.ItemExtPropName,
                        Execute_No = relation.ExecuteNo,
                        Supply_Date = relation.SupplyDate,
                        Supply_Qty = relation.SupplyQty,
                        Assign_Basis = relation.AssignBasis,
                        Cur_Available_Qty = relation.CurAvailableQty,
                        Supplier_Name = supply.Supplier.Name,
                        Warehouse_Name = supply.Warehouse.Name,
                        Supply_Source_Type = supply.SupplySourceType,
                        Expected_Delivery_Date = supply.ExpectedDeliveryDate,
                        Purchase_Advance = supply.PurchaseAdvance,
                        Purchase_Date = supply.PurchaseDate,
                        Arrival_Date = supply.ArrivalDate,
                        Available_Qty = supply.AvailableQty
                    })
                    .ToQuery()
                    ;
                };
                // MapAllProperties is applied to what MapView returns, so the property mapping
                // covers the view built from getViewQuery. Any property added to the class needs a
                // matching member in the anonymous Select.
                this.Meta.MapAllProperties(this.Meta.MapView(getViewQuery));
                // Marks the entity as a flat list, not a tree: its rows have no parent-child
                // structure among themselves, even though MrpAssignDemandId is a Parent reference
                // to another entity.
                this.Meta.IsTreeEntity = false;
            }
        }
    }
}
