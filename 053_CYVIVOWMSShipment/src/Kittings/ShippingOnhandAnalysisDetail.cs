/*
 * Stores one line of a shipping order kitting (stock) analysis, as a child of
 * ShippingOnhandAnalysis. Each row keeps its own kitting result and description, plus two
 * references: a structural link to the parent analysis and an unstructured link to the shipping
 * order detail being analysed. Most other properties are read-only view properties. Each one reads
 * a value through the ShippingOrderDetail reference, sometimes on to the order header, item, unit,
 * rules, lot, area or location. ShippingOnhandAnalysisDetailConfig maps the entity to its table
 * and sets the description column length to match the property's MaxLength.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses.Enums;

namespace CYVIVO.WMS.Shipment.Kittings
{
    /// <summary>
    /// 发运单明细库存分析
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("发运单明细库存分析")]
    public class ShippingOnhandAnalysisDetail : DataEntity
    {
        /// <summary>
		/// 齐套情况
		/// </summary>
        [Label("齐套情况")]
        public static readonly Property<KittingType?> KittingTypeProperty = P<ShippingOnhandAnalysisDetail>.Register(e => e.KittingType);
        /// <summary>
		/// 齐套情况
		/// </summary>
        public KittingType? KittingType
        {
            // Nullable, so a row with no kitting result assigned yet reads back as null rather
            // than as a default enum member.
            get { return GetProperty(KittingTypeProperty); }
            // There is no backing field; the value is held in the entity's property store through
            // the registered KittingTypeProperty.
            set { this.SetProperty(KittingTypeProperty, value); }
        }

        /// <summary>
		/// 齐套描述
		/// </summary>
        [Label("齐套描述")]
        [MaxLength(500)]
        public static readonly Property<string> KittingDescProperty = P<ShippingOnhandAnalysisDetail>.Register(e => e.KittingDesc);
        /// <summary>
		/// 齐套描述
		/// </summary>
        public string KittingDesc
        {
            // Free-text explanation of the kitting result, capped at 500 characters by the
            // MaxLength attribute above.
            get { return GetProperty(KittingDescProperty); }
            set { this.SetProperty(KittingDescProperty, value); }
        }

        /// <summary>
		/// 发运单明细
		/// </summary>
        [Label("发运单明细")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<ShippingOnhandAnalysisDetail>.RegisterRefId<double>(e => e.ShippingOrderDetailId, ReferenceType.Unstructured);
        /// <summary>
		/// 引用发运单明细
		/// </summary>
        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty = P<ShippingOnhandAnalysisDetail>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        /// <summary>
		/// 发运单明细
		/// </summary>
        public double ShippingOrderDetailId
        {
            // Reference ids in this model are doubles, so the untyped id from GetRefId is cast to
            // double here and on write.
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, (double)value); }
        }
        /// <summary>
		/// 发运单明细
		/// </summary>
        public ShippingOrderDetail ShippingOrderDetail
        {
            // Resolves the detail entity for the id held in ShippingOrderDetailIdProperty, since
            // RegisterRef binds the entity property to that id property.
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }
        /// <summary>
		/// 发运单库存齐套分析
		/// </summary>
        [Label("发运单库存齐套分析")]
        public static readonly IRefIdProperty ShippingOnhandAnalysisIdProperty = P<ShippingOnhandAnalysisDetail>.RegisterRefId<double>(e => e.ShippingOnhandAnalysisId, ReferenceType.Structural);
        /// <summary>
		/// 引用发运单库存齐套分析
		/// </summary>
        public static readonly RefEntityProperty<ShippingOnhandAnalysis> ShippingOnhandAnalysisProperty = P<ShippingOnhandAnalysisDetail>.RegisterRef(e => e.ShippingOnhandAnalysis, ShippingOnhandAnalysisIdProperty);
        /// <summary>
		/// 发运单库存齐套分析
		/// </summary>
        public double ShippingOnhandAnalysisId
        {
            // Parent link, registered as Structural (unlike the Unstructured detail link), which
            // ties this child row to its owning ShippingOnhandAnalysis.
            get { return (double)GetRefId(ShippingOnhandAnalysisIdProperty); }
            set { SetRefId(ShippingOnhandAnalysisIdProperty, (double)value); }
        }
        /// <summary>
		/// 发运单库存齐套分析
		/// </summary>
        public ShippingOnhandAnalysis ShippingOnhandAnalysis
        {
            // Gives navigation to the owning analysis through the same id that
            // ShippingOnhandAnalysisId reads and writes.
            get { return GetRefEntity(ShippingOnhandAnalysisProperty); }
            set { SetRefEntity(ShippingOnhandAnalysisProperty, value); }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrderDetail.ShippingOrder.No);
        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            // View property with only a getter; its value comes from the path
            // ShippingOrderDetail.ShippingOrder.No, two hops from this row, so changing it means
            // editing the shipping order, not this entity.
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.LineNo, p => p.ShippingOrderDetail.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Line number of the referenced detail row, read one hop away.
            get { return GetProperty(LineNoProperty); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> OrderStateProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.OrderState, p => p.ShippingOrderDetail.OrderState);
        /// <summary>
        /// 状态
        /// </summary>
        public ShippingOrderState OrderState
        {
            // This is the detail line's own OrderState, not the state of the shipping order
            // header.
            get { return GetProperty(OrderStateProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ItemCode, p => p.ShippingOrderDetail.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Read from the item master through ShippingOrderDetail.Item, so it reflects the
            // item's current code.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ItemName, p => p.ShippingOrderDetail.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ItemExtPropName, p => p.ShippingOrderDetail.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            // Taken from the detail's ItemExtPropName, not from the item master, so each order
            // line can carry its own value.
            get { return GetProperty(ItemExtPropNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ItemSpec, p => p.ShippingOrderDetail.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ItemUnit, p => p.ShippingOrderDetail.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnit
        {
            // Three hops: detail, then Item, then Unit, then Name; for example a detail whose
            // item's unit is named "PCS" yields "PCS".
            get { return GetProperty(ItemUnitProperty); }
        }

        /// <summary>
        /// 订货数
        /// </summary>
        [Label("订货数")]
        public static readonly Property<decimal> ExpectQtyProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ExpectQty, p => p.ShippingOrderDetail.ExpectQty);
        /// <summary>
        /// 订货数
        /// </summary>
        public decimal ExpectQty
        {
            // Ordered quantity copied as a decimal from the detail's ExpectQty; this entity holds
            // no quantity of its own.
            get { return GetProperty(ExpectQtyProperty); }
        }

        /// <summary>
        /// 周转规则
        /// </summary>
        [Label("周转规则")]
        public static readonly Property<string> TurnOverRuleNameProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.TurnOverRuleName, p => p.ShippingOrderDetail.TurnOverRule.Name);
        /// <summary>
        /// 周转规则
        /// </summary>
        public string TurnOverRuleName
        {
            // Name of the turnover rule set on the detail line, read through the TurnOverRule
            // reference.
            get { return GetProperty(TurnOverRuleNameProperty); }
        }

        /// <summary>
        /// 分配规则
        /// </summary>
        [Label("分配规则")]
        public static readonly Property<string> AssignRuleNameProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.AssignRuleName, p => p.ShippingOrderDetail.AssignRule.Name);
        /// <summary>
        /// 分配规则
        /// </summary>
        public string AssignRuleName
        {
            get { return GetProperty(AssignRuleNameProperty); }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.OrderNo, p => p.ShippingOrderDetail.OrderNo);
        /// <summary>
        /// 相关单号
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.ItemId, p => p.ShippingOrderDetail.ItemId);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // Read from the detail's ItemId value directly rather than through the Item navigation
            // used by ItemCode and ItemName.
            get { return GetProperty(ItemIdProperty); }
        }

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.WarehouseId, p => p.ShippingOrderDetail.ShippingOrder.ShippingWareHouseId);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId
        {
            // Comes from the order header's ShippingWareHouseId, so every analysis row for lines
            // of the same shipping order reports the same warehouse.
            get { return GetProperty(WarehouseIdProperty); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime> DeliveryDateProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.DeliveryDate, p => p.ShippingOrderDetail.ShippingOrder.DeliveryDate);
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime DeliveryDate
        {
            // Header-level date from ShippingOrder.DeliveryDate, typed as a non-nullable DateTime;
            // lines of one order share it.
            get { return GetProperty(DeliveryDateProperty); }
        }

        /// <summary>
        /// 指定批次号
        /// </summary>
        [Label("指定批次号")]
        public static readonly Property<string> LotCodeProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.LotCode, p => p.ShippingOrderDetail.AppointLot.Code);
        /// <summary>
        /// 指定批次号
        /// </summary>
        public string LotCode
        {
            // Code of the lot appointed on the detail, read through AppointLot.
            get { return GetProperty(LotCodeProperty); }
        }

        /// <summary>
        /// 指定Lpn
        /// </summary>
        [Label("指定Lpn")]
        public static readonly Property<string> LpnProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.Lpn, p => p.ShippingOrderDetail.AppointLpn);
        /// <summary>
        /// 指定Lpn
        /// </summary>
        public string Lpn
        {
            // The appointed LPN is a plain string on the detail, so no further reference is
            // followed.
            get { return GetProperty(LpnProperty); }
        }

        /// <summary>
        /// 指定库区
        /// </summary>
        [Label("指定库区")]
        public static readonly Property<Double?> AppointAreaProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.AppointArea, p => p.ShippingOrderDetail.AppointStorageAreaId);
        /// <summary>
        /// 指定库区
        /// </summary>
        public Double? AppointArea
        {
            // Nullable id mirroring the detail's AppointStorageAreaId; AppointAreaCode below gives
            // the matching code through the AppointStorageArea reference.
            get { return GetProperty(AppointAreaProperty); }
        }

        /// <summary>
        /// 指定库区编码
        /// </summary>
        [Label("指定库区编码")]
        public static readonly Property<string> AppointAreaCodeProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.AppointAreaCode, p => p.ShippingOrderDetail.AppointStorageArea.Code);
        /// <summary>
        /// 指定库区编码
        /// </summary>
        public string AppointAreaCode
        {
            get { return GetProperty(AppointAreaCodeProperty); }
        }

        /// <summary>
        /// 指定库位
        /// </summary>
        [Label("指定库位")]
        public static readonly Property<Double?> AppointLocationProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.AppointLocation, p => p.ShippingOrderDetail.AppointStorageLocationId);
        /// <summary>
        /// 指定库位
        /// </summary>
        public Double? AppointLocation
        {
            // Nullable id mirroring AppointStorageLocationId; pairs with AppointLocationCode,
            // which reads the code through AppointStorageLocation.
            get { return GetProperty(AppointLocationProperty); }
        }

        /// <summary>
        /// 指定库位编码
        /// </summary>
        [Label("指定库位编码")]
        public static readonly Property<string> AppointLocationCodeProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.AppointLocationCode, p => p.ShippingOrderDetail.AppointStorageLocation.Code);
        /// <summary>
        /// 指定库位编码
        /// </summary>
        public string AppointLocationCode
        {
            get { return GetProperty(AppointLocationCodeProperty); }
        }

        /// <summary>
        /// 指定项目号
        /// </summary>
        [Label("指定项目号")]
        public static readonly Property<string> AppointProjectNoProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.AppointProjectNo, p => p.ShippingOrderDetail.AppointProject);
        /// <summary>
        /// 指定项目号
        /// </summary>
        public string AppointProjectNo
        {
            // Reads the detail's AppointProject string as the project number.
            get { return GetProperty(AppointProjectNoProperty); }
        }

        /// <summary>
        /// 指定任务号
        /// </summary>
        [Label("指定任务号")]
        public static readonly Property<string> AppointTaskNoProperty = P<ShippingOnhandAnalysisDetail>.RegisterView(e => e.AppointTaskNo, p => p.ShippingOrderDetail.AppointTaskNo);
        /// <summary>
        /// 指定任务号
        /// </summary>
        public string AppointTaskNo
        {
            // Appointed task number, read as a string straight from the detail.
            get { return GetProperty(AppointTaskNoProperty); }
        }

    }

    /// <summary>
    /// Metadata configuration for ShippingOnhandAnalysisDetail, applied through the EntityConfig
    /// base class.
    /// </summary>
    internal class ShippingOnhandAnalysisDetailConfig : EntityConfig<ShippingOnhandAnalysisDetail>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table SHIP_ONHAND_AN_DTL and maps its registered properties to
            // columns in one chained call.
            Meta.MapTable("SHIP_ONHAND_AN_DTL").MapAllProperties();
            // Column length set to 500 to match the MaxLength(500) on KittingDescProperty;
            // changing one without the other makes the property rule and the column size disagree.
            Meta.Property(ShippingOnhandAnalysisDetail.KittingDescProperty).ColumnMeta.HasLength(500);
            // Phantom support is enabled on this entity's metadata, after the table and column
            // settings above.
            Meta.EnablePhantoms();
        }
    }
}
