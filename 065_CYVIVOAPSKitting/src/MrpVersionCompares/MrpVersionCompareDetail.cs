/*
 * Defines a child row of an MRP version comparison. Each row holds order, plan, date and quantity
 * values, most of them as text, plus a comparison category. Every property uses the same pattern:
 * a static registered descriptor, with the instance getter and setter going through
 * GetProperty/SetProperty or the ref-id and ref-entity helpers. The row links to its owning
 * MrpVersionCompare through a Parent reference id, and to two Item records through Normal
 * references. The names of those two items are exposed as read-only view properties. Lists of
 * these rows are loaded through MrpVersionCompareDetailCriteria, named in the ConditionQueryType
 * attribute.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// ChildEntity marks rows as owned by a parent entity, and ConditionQueryType names the
    /// criteria class whose Fetch supplies lists of these rows.
    /// </summary>
    [Serializable]
    [ChildEntity, ConditionQueryType(typeof(MrpVersionCompareDetailCriteria))]
    [Label("MRP版本对比明细")]
    public class MrpVersionCompareDetail : DataEntity
    {
        #region show

        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<MrpVersionCompareDetail>.Register(e => e.SaleOrder);
        /// <summary>
        /// The value lives in the framework's property store under SaleOrderProperty, not in a
        /// field, so code that bypasses the descriptor will not see it.
        /// </summary>
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }

        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpVersionCompareDetail>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        [Label("制程工艺单")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpVersionCompareDetail>.Register(e => e.ProcessOrderCode);
        public string ProcessOrderCode
        {
            get { return GetProperty(ProcessOrderCodeProperty); }
            set { SetProperty(ProcessOrderCodeProperty, value); }
        }

        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<MrpVersionCompareDetail>.Register(e => e.PlanCode);
        public string PlanCode
        {
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
        }

        [Label("在制工单编号")]
        public static readonly Property<string> WoNoProperty = P<MrpVersionCompareDetail>.Register(e => e.WoNo);
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpVersionCompareDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// This shares its Label with ItemExtProp, so both columns show the same heading; the label
        /// text alone cannot tell them apart.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpVersionCompareDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("需求物料扩展属性")]
        public static readonly Property<string> DemandItemExtPropProperty = P<MrpVersionCompareDetail>.Register(e => e.DemandItemExtProp);
        public string DemandItemExtProp
        {
            get { return GetProperty(DemandItemExtPropProperty); }
            set { SetProperty(DemandItemExtPropProperty, value); }
        }

        /// <summary>
        /// As with ItemExtPropName above, the Label repeats the one on DemandItemExtProp.
        /// </summary>
        [Label("需求物料扩展属性")]
        public static readonly Property<string> DemandItemExtPropNameProperty = P<MrpVersionCompareDetail>.Register(e => e.DemandItemExtPropName);
        public string DemandItemExtPropName
        {
            get { return GetProperty(DemandItemExtPropNameProperty); }
            set { SetProperty(DemandItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Order quantity is held as a string, like the dates and the other quantities below, so
        /// any arithmetic or date logic on it must parse the text first.
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<string> OrderQtyProperty = P<MrpVersionCompareDetail>.Register(e => e.OrderQty);
        public string OrderQty
        {
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }

        [Label("客户交期")]
        public static readonly Property<string> RequireDeliveryProperty = P<MrpVersionCompareDetail>.Register(e => e.RequireDelivery);
        public string RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        [Label("需求日期")]
        public static readonly Property<string> RequireDateProperty = P<MrpVersionCompareDetail>.Register(e => e.RequireDate);
        public string RequireDate
        {
            get { return GetProperty(RequireDateProperty); }
            set { SetProperty(RequireDateProperty, value); }
        }

        /// <summary>
        /// UnitQty is the only quantity typed as decimal; code that combines it with DemandQty or
        /// OrderQty must convert those strings.
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<MrpVersionCompareDetail>.Register(e => e.UnitQty);
        public decimal UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        [Label("需求数量")]
        public static readonly Property<string> DemandQtyProperty = P<MrpVersionCompareDetail>.Register(e => e.DemandQty);
        public string DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        [Label("已固定")]
        public static readonly Property<string> FixedProperty = P<MrpVersionCompareDetail>.Register(e => e.Fixed);
        public string Fixed
        {
            get { return GetProperty(FixedProperty); }
            set { SetProperty(FixedProperty, value); }
        }

        [Label("分配顺序号")]
        public static readonly Property<string> ExecuteNoProperty = P<MrpVersionCompareDetail>.Register(e => e.ExecuteNo);
        public string ExecuteNo
        {
            get { return GetProperty(ExecuteNoProperty); }
            set { SetProperty(ExecuteNoProperty, value); }
        }

        [Label("齐套状态")]
        public static readonly Property<string> KittingStateProperty = P<MrpVersionCompareDetail>.Register(e => e.KittingState);
        public string KittingState
        {
            get { return GetProperty(KittingStateProperty); }
            set { SetProperty(KittingStateProperty, value); }
        }

        [Label("齐套数量")]
        public static readonly Property<string> KittingQtyProperty = P<MrpVersionCompareDetail>.Register(e => e.KittingQty);
        public string KittingQty
        {
            get { return GetProperty(KittingQtyProperty); }
            set { SetProperty(KittingQtyProperty, value); }
        }

        [Label("预计齐套日期")]
        public static readonly Property<string> ExpectKittingDateProperty = P<MrpVersionCompareDetail>.Register(e => e.ExpectKittingDate);
        public string ExpectKittingDate
        {
            get { return GetProperty(ExpectKittingDateProperty); }
            set { SetProperty(ExpectKittingDateProperty, value); }
        }

        [Label("在库分配量")]
        public static readonly Property<string> StockAssignQtyProperty = P<MrpVersionCompareDetail>.Register(e => e.StockAssignQty);
        public string StockAssignQty
        {
            get { return GetProperty(StockAssignQtyProperty); }
            set { SetProperty(StockAssignQtyProperty, value); }
        }

        [Label("在途分配量")]
        public static readonly Property<string> OnWayAssignQtyProperty = P<MrpVersionCompareDetail>.Register(e => e.OnWayAssignQty);
        public string OnWayAssignQty
        {
            get { return GetProperty(OnWayAssignQtyProperty); }
            set { SetProperty(OnWayAssignQtyProperty, value); }
        }

        [Label("在制分配量")]
        public static readonly Property<string> InProcessAssignQtyProperty = P<MrpVersionCompareDetail>.Register(e => e.InProcessAssignQty);
        public string InProcessAssignQty
        {
            get { return GetProperty(InProcessAssignQtyProperty); }
            set { SetProperty(InProcessAssignQtyProperty, value); }
        }

        /// <summary>
        /// CompareType is non-nullable here, so an unset row carries the enum's default value; the
        /// criteria uses a nullable CompareType instead.
        /// </summary>
        [Label("对比类型")]
        public static readonly Property<CompareType> CompareTypeProperty = P<MrpVersionCompareDetail>.Register(e => e.CompareType);
        public CompareType CompareType
        {
            get { return GetProperty(CompareTypeProperty); }
            set { SetProperty(CompareTypeProperty, value); }
        }


        /// <summary>
        /// The reference id is typed double, and the getter casts whatever GetRefId returns to
        /// double. DemandItemProperty below is registered against this id property, so the id and
        /// the loaded Item describe one reference.
        /// </summary>
        [Label("需求物料")]
        public static readonly IRefIdProperty DemandItemIdProperty = P<MrpVersionCompareDetail>.RegisterRefId(e => e.DemandItemId, ReferenceType.Normal);
        public double DemandItemId
        {
            get { return (double)GetRefId(DemandItemIdProperty); }
            set { SetRefId(DemandItemIdProperty, value); }
        }
        /// <summary>
        /// Registered with DemandItemIdProperty as its key, so the Item returned here is the one
        /// whose id is stored in DemandItemId.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> DemandItemProperty = P<MrpVersionCompareDetail>.RegisterRef(e => e.DemandItem, DemandItemIdProperty);
        public CYVIVO.Items.Item DemandItem
        {
            get { return GetRefEntity(DemandItemProperty); }
            set { SetRefEntity(DemandItemProperty, value); }
        }

        /// <summary>
        /// The 400 limit is repeated as HasLength(400) in MrpVersionCompareDetailConfig; changing
        /// one without the other leaves validation and column width out of step.
        /// </summary>
        [MaxLength(400), Label("供应物料")]
        public static readonly Property<string> SupplyItemProperty = P<MrpVersionCompareDetail>.Register(e => e.SupplyItem);
        public string SupplyItem
        {
            get { return GetProperty(SupplyItemProperty); }
            set { SetProperty(SupplyItemProperty, value); }
        }

        /// <summary>
        /// ItemId is a second, independent reference to Item, alongside DemandItemId; ItemName
        /// below is read through this one.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<MrpVersionCompareDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<MrpVersionCompareDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// ReferenceType.Parent makes this the link to the owning MrpVersionCompare. The config
        /// indexes this column, and the criteria's MrpVersionCompareId holds a value of the same
        /// double type.
        /// </summary>
        public static readonly IRefIdProperty MrpVersionCompareIdProperty = P<MrpVersionCompareDetail>.RegisterRefId(e => e.MrpVersionCompareId, ReferenceType.Parent);
        public double MrpVersionCompareId
        {
            get { return (double)GetRefId(MrpVersionCompareIdProperty); }
            set { SetRefId(MrpVersionCompareIdProperty, value); }
        }
        public static readonly RefEntityProperty<MrpVersionCompare> MrpVersionCompareProperty = P<MrpVersionCompareDetail>.RegisterRef(e => e.MrpVersionCompare, MrpVersionCompareIdProperty);
        public MrpVersionCompare MrpVersionCompare
        {
            get { return GetRefEntity(MrpVersionCompareProperty); }
            set { SetRefEntity(MrpVersionCompareProperty, value); }
        }

        /// <summary>
        /// A view property with a getter only: its value comes from the referenced Item's Name. To
        /// change what it shows, set ItemId or Item instead.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpVersionCompareDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Read-only like ItemName, but it follows the DemandItem reference rather than Item.
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> DemandItemNameProperty = P<MrpVersionCompareDetail>.RegisterView(e => e.DemandItemName, p => p.DemandItem.Name);
        public string DemandItemName
        {
            get { return GetProperty(DemandItemNameProperty); }
        }

        #endregion
    }
}
