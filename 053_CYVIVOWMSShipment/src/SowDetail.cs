/*
 * Holds one sow-detail record as a framework entity. Its stored values include a line number, a
 * wave plan code, a sow quantity, source and target LPNs and a state. Reference pairs tie the row
 * to its sow pool, item, lot, wave plan detail, shipping order detail and optional source and
 * target storage locations. Every property keeps its value in the base class's property store
 * through a static descriptor registered with P<SowDetail>, so the class declares no backing
 * fields. Getter-only view properties read codes, names and numbers through those references, and
 * SowDetailConfig maps the registered properties onto the SOW_DTL table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Shipment {
    /// <summary>
    /// 播种明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("播种明细")]
    public class SowDetail : DataEntity {
        /// <summary>
        /// 行号
        /// </summary>
        [Required()]
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<SowDetail>.Register(e => e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo {
            // The value is kept in the store under LineNoProperty. LineNo and WavePlanCode are the
            // only two properties in this class marked Required.
            get => GetProperty(LineNoProperty);
            set => SetProperty(LineNoProperty, value);
        }


        /// <summary>
        /// 波次计划编码
        /// </summary>
        [Required()]
        [Label("波次计划编码")]
        public static readonly Property<string> WavePlanCodeProperty = P<SowDetail>.Register(e => e.WavePlanCode);

        /// <summary>
        /// 波次计划编码
        /// </summary>
        public string WavePlanCode {
            // WavePlanCode is a plain stored string. Nothing in this class ties it to the
            // WavePlanDetail reference or to its wave plan.
            get => GetProperty(WavePlanCodeProperty);
            set => SetProperty(WavePlanCodeProperty, value);
        }


        /// <summary>
        /// 发运单分配明细行号
        /// </summary>
        [Label("发运单分配明细行号")]
        public static readonly Property<string> AssignIdProperty = P<SowDetail>.Register(e => e.AssignId);

        /// <summary>
        /// 发运单分配明细行号
        /// </summary>
        public string AssignId {
            // AssignId is a stored string, not a registered reference id, so this class links it
            // to no entity.
            get => GetProperty(AssignIdProperty);
            set => SetProperty(AssignIdProperty, value);
        }


        /// <summary>
        /// 播种数
        /// </summary>
        [Label("播种数")]
        public static readonly Property<decimal> SowQtyProperty = P<SowDetail>.Register(e => e.SowQty);

        /// <summary>
        /// 播种数
        /// </summary>
        public decimal SowQty {
            // SowQty is a decimal with no range check in this class, so zero or negative values
            // are not rejected here.
            get => GetProperty(SowQtyProperty);
            set => SetProperty(SowQtyProperty, value);
        }


        /// <summary>
        /// 源Lpn
        /// </summary>
        [Label("源Lpn")]
        public static readonly Property<string> FromLpnProperty = P<SowDetail>.Register(e => e.FromLpn);

        /// <summary>
        /// 源Lpn
        /// </summary>
        public string FromLpn {
            // FromLpn is stored on this row and is separate from SowPoolLpn, which is read from
            // the sow pool.
            get => GetProperty(FromLpnProperty);
            set => SetProperty(FromLpnProperty, value);
        }


        /// <summary>
        /// 目标LPN
        /// </summary>
        [Label("目标LPN")]
        public static readonly Property<string> ToLpnProperty = P<SowDetail>.Register(e => e.ToLpn);

        /// <summary>
        /// 目标LPN
        /// </summary>
        public string ToLpn {
            get => GetProperty(ToLpnProperty);
            set => SetProperty(ToLpnProperty, value);
        }


        /// <summary>
        /// 播种池
        /// </summary>
        public static readonly IRefIdProperty SowPoolIdProperty = P<SowDetail>.RegisterRefId(e => e.SowPoolId, ReferenceType.Default);

        /// <summary>
        /// 播种池
        /// </summary>
        public double SowPoolId {
            // The id comes back from GetRefId and is cast to a non-nullable double, so this class
            // treats the sow pool link as present on every row. FromLocationId and ToLocationId
            // use the nullable pair of calls instead.
            get => (double)GetRefId(SowPoolIdProperty);
            set => SetRefId(SowPoolIdProperty, value);
        }


        /// <summary>
        /// 播种池
        /// </summary>
        public static readonly RefEntityProperty<SowPool> SowPoolProperty = P<SowDetail>.RegisterRef(e => e.SowPool, SowPoolIdProperty);

        /// <summary>
        /// 播种池
        /// </summary>
        public SowPool SowPool {
            // SowPoolProperty is registered against SowPoolIdProperty, so this entity and
            // SowPoolId describe the same link. Every SowPool-prefixed view property and
            // SowPoolLineNo read through this reference.
            get => GetRefEntity(SowPoolProperty);
            set => SetRefEntity(SowPoolProperty, value);
        }


        /// <summary>
        /// 源库位
        /// </summary>
        [Label("源库位")]
        public static readonly IRefIdProperty FromLocationIdProperty = P<SowDetail>.RegisterRefId(e => e.FromLocationId, ReferenceType.Default);

        /// <summary>
        /// 源库位
        /// </summary>
        public double? FromLocationId {
            // The source location uses GetRefNullableId with a double? cast, so a row can exist
            // without a source location. Setting null clears the link.
            get => (double?)GetRefNullableId(FromLocationIdProperty);
            set => SetRefNullableId(FromLocationIdProperty, value);
        }


        /// <summary>
        /// 源库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> FromLocationProperty = P<SowDetail>.RegisterRef(e => e.FromLocation, FromLocationIdProperty);

        /// <summary>
        /// 源库位
        /// </summary>
        public StorageLocation FromLocation {
            // Registered together with FromLocationIdProperty, so this entity and FromLocationId
            // represent one link.
            get => GetRefEntity(FromLocationProperty);
            set => SetRefEntity(FromLocationProperty, value);
        }


        /// <summary>
        /// 目标库位
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty ToLocationIdProperty = P<SowDetail>.RegisterRefId(e => e.ToLocationId, ReferenceType.Default);

        /// <summary>
        /// 目标库位
        /// </summary>
        public double? ToLocationId {
            // Like the source location, the target location is optional: a null ToLocationId means
            // no target location is set.
            get => (double?)GetRefNullableId(ToLocationIdProperty);
            set => SetRefNullableId(ToLocationIdProperty, value);
        }


        /// <summary>
        /// 目标库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> ToLocationProperty = P<SowDetail>.RegisterRef(e => e.ToLocation, ToLocationIdProperty);

        /// <summary>
        /// 目标库位
        /// </summary>
        public StorageLocation ToLocation {
            get => GetRefEntity(ToLocationProperty);
            set => SetRefEntity(ToLocationProperty, value);
        }


        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<SowDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Default);

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId {
            // The item id is non-nullable. ItemCode, ItemName, SpecificationModel and Unit below
            // all read through the Item reference that pairs with this id.
            get => (double)GetRefId(ItemIdProperty);
            set => SetRefId(ItemIdProperty, value);
        }


        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SowDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }


        /// <summary>
        /// 波次明细
        /// </summary>
        public static readonly IRefIdProperty WavePlanDetailIdProperty = P<SowDetail>.RegisterRefId(e => e.WavePlanDetailId, ReferenceType.Default);

        /// <summary>
        /// 波次明细
        /// </summary>
        public double WavePlanDetailId {
            // The wave plan detail is where several views start: WavePlanDetailLineNo,
            // WarehouseCode, SowStationCode and ItemExtProp all begin their paths at this
            // reference.
            get => (double)GetRefId(WavePlanDetailIdProperty);
            set => SetRefId(WavePlanDetailIdProperty, value);
        }


        /// <summary>
        /// 波次明细
        /// </summary>
        public static readonly RefEntityProperty<WavePlanDetail> WavePlanDetailProperty = P<SowDetail>.RegisterRef(e => e.WavePlanDetail, WavePlanDetailIdProperty);

        /// <summary>
        /// 波次明细
        /// </summary>
        public WavePlanDetail WavePlanDetail {
            get => GetRefEntity(WavePlanDetailProperty);
            set => SetRefEntity(WavePlanDetailProperty, value);
        }


        /// <summary>
        /// 发运单明细
        /// </summary>
        public static readonly IRefIdProperty WaveShippingOrderDetailIdProperty = P<SowDetail>.RegisterRefId(e => e.WaveShippingOrderDetailId, ReferenceType.Default);

        /// <summary>
        /// 发运单明细
        /// </summary>
        public double WaveShippingOrderDetailId {
            // The wave shipping order detail feeds SoGridNum, WaveSoDetailShippingOrderNo and
            // SoDetailLineNo below.
            get => (double)GetRefId(WaveShippingOrderDetailIdProperty);
            set => SetRefId(WaveShippingOrderDetailIdProperty, value);
        }


        /// <summary>
        /// 发运单明细
        /// </summary>
        public static readonly RefEntityProperty<WaveShippingOrderDetail> WaveShippingOrderDetailProperty = P<SowDetail>.RegisterRef(e => e.WaveShippingOrderDetail, WaveShippingOrderDetailIdProperty);

        /// <summary>
        /// 发运单明细
        /// </summary>
        public WaveShippingOrderDetail WaveShippingOrderDetail {
            get => GetRefEntity(WaveShippingOrderDetailProperty);
            set => SetRefEntity(WaveShippingOrderDetailProperty, value);
        }


        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<SowDetailState> StateProperty = P<SowDetail>.Register(e => e.State);

        /// <summary>
        /// 状态
        /// </summary>
        public SowDetailState State {
            // State is stored as the SowDetailState enum. Nothing in this class changes it, so
            // callers set every state change.
            get => GetProperty(StateProperty);
            set => SetProperty(StateProperty, value);
        }


        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<SowDetail>.RegisterRefId(e => e.LotId, ReferenceType.Default);

        /// <summary>
        /// 批次
        /// </summary>
        public double LotId {
            // LotId is a direct, non-nullable reference. It is separate from SowPoolLotCode, which
            // reads the lot code held on the sow pool, and this class does not keep the two in
            // step.
            get => (double)GetRefId(LotIdProperty);
            set => SetRefId(LotIdProperty, value);
        }

		/// <summary>
		/// 批次
		/// </summary>
		public static readonly RefEntityProperty<Lot> LotProperty = P<SowDetail>.RegisterRef(e => e.Lot, LotIdProperty);

		/// <summary>
		/// 批次
		/// </summary>
		public Lot Lot {
            get => GetRefEntity(LotProperty);
            set => SetRefEntity(LotProperty, value);
        }

        /// <summary>
        /// 波次明细行号
        /// </summary>
        [Label("波次明细行号")]
        public static readonly Property<string> WavePlanDetailLineNoProperty = P<SowDetail>.RegisterView(e => e.WavePlanDetailLineNo, p => p.WavePlanDetail.LineNo);

        /// <summary>
        /// 波次明细行号
        /// </summary>
        public string WavePlanDetailLineNo {
            // Getter only. The value comes from the registered path WavePlanDetail.LineNo, so it
            // changes only through the wave plan detail.
            get => GetProperty(WavePlanDetailLineNoProperty);
        }


        /// <summary>
        /// 播种池明细行号
        /// </summary>
        [Label("播种池明细行号")]
        public static readonly Property<string> SowPoolLineNoProperty = P<SowDetail>.RegisterView(e => e.SowPoolLineNo, p => p.SowPool.LineNo);

        /// <summary>
        /// 播种池明细行号
        /// </summary>
        public string SowPoolLineNo {
            // The line number is read from the referenced sow pool, not from this row's own
            // LineNo.
            get => GetProperty(SowPoolLineNoProperty);
        }


        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<SowDetail>.RegisterView(e => e.WarehouseCode, p => p.WavePlanDetail.WavePlan.Warehouse.Code);

        /// <summary>
        /// 仓库
        /// </summary>
        public string WarehouseCode {
            // Resolved through the wave plan detail, its WavePlan, that plan's Warehouse, and
            // finally the warehouse's Code.
            get => GetProperty(WarehouseCodeProperty);
        }


        /// <summary>
        /// 播种工位
        /// </summary>
        [Label("播种工位")]
        public static readonly Property<string> SowStationCodeProperty = P<SowDetail>.RegisterView(e => e.SowStationCode, p => p.WavePlanDetail.WavePlan.SowStation.Code);

        /// <summary>
        /// 播种工位
        /// </summary>
        public string SowStationCode {
            // Follows the same path as WarehouseCode up to the wave plan, then goes through the
            // plan's SowStation to the station code.
            get => GetProperty(SowStationCodeProperty);
        }


        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SowDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode {
            get => GetProperty(ItemCodeProperty);
        }


        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SowDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName {
            // Read-only copy of the item's name, taken through the Item reference.
            get => GetProperty(ItemNameProperty);
        }


        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<SowDetail>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel {
            get => GetProperty(SpecificationModelProperty);
        }


        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<SowDetail>.RegisterView(e => e.Unit, p => p.Item.Unit.Name);

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit {
            // Reads the name of the item's unit, not a code, through Item.Unit.Name.
            get => GetProperty(UnitProperty);
        }


        /// <summary>
        /// 播种格号
        /// </summary>
        [Label("播种格号")]
        public static readonly Property<int?> SoGridNumProperty = P<SowDetail>.RegisterView(e => e.SoGridNum, p => p.WaveShippingOrderDetail.WaveShippingOrder.GridNum);

        /// <summary>
        /// 播种格号
        /// </summary>
        public int? SoGridNum {
            // A nullable int because the grid number comes from the wave shipping order's GridNum,
            // reached through WaveShippingOrderDetail.WaveShippingOrder.
            get => GetProperty(SoGridNumProperty);
        }


        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> WaveSoDetailShippingOrderNoProperty = P<SowDetail>.RegisterView(e => e.WaveSoDetailShippingOrderNo, p => p.WaveShippingOrderDetail.WaveShippingOrder.ShippingOrder.No);

        /// <summary>
        /// 发运单号
        /// </summary>
        public string WaveSoDetailShippingOrderNo {
            // Four-step path: the wave shipping order detail, its wave shipping order, the
            // shipping order that order points to, and then that order's No.
            get => GetProperty(WaveSoDetailShippingOrderNoProperty);
        }


        /// <summary>
        /// 发运单明细行号
        /// </summary>
        [Label("发运单明细行号")]
        public static readonly Property<string> SoDetailLineNoProperty = P<SowDetail>.RegisterView(e => e.SoDetailLineNo, p => p.WaveShippingOrderDetail.ShippingOrderDetail.LineNo);

        /// <summary>
        /// 发运单明细行号
        /// </summary>
        public string SoDetailLineNo {
            // Reads the line number of the underlying shipping order detail. It is a different
            // value from WavePlanDetailLineNo and from this row's own LineNo.
            get => GetProperty(SoDetailLineNoProperty);
        }


        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> SowPoolLotCodeProperty = P<SowDetail>.RegisterView(e => e.SowPoolLotCode, p => p.SowPool.LotCode);

        /// <summary>
        /// 批次
        /// </summary>
        public string SowPoolLotCode {
            // The lot code held on the sow pool, not taken from this row's Lot reference.
            get => GetProperty(SowPoolLotCodeProperty);
        }


        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> SowPoolOnhandStateProperty = P<SowDetail>.RegisterView(e => e.SowPoolOnhandState, p => p.SowPool.OnhandState);

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState SowPoolOnhandState {
            // Typed as the OnhandState enum from the inventory namespace. It is read through from
            // the sow pool rather than stored on this row.
            get => GetProperty(SowPoolOnhandStateProperty);
        }


        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> SowPoolStorerCodeProperty = P<SowDetail>.RegisterView(e => e.SowPoolStorerCode, p => p.SowPool.StorerCode);

        /// <summary>
        /// 货主
        /// </summary>
        public string SowPoolStorerCode {
            get => GetProperty(SowPoolStorerCodeProperty);
        }


        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> SowPoolProjectNoProperty = P<SowDetail>.RegisterView(e => e.SowPoolProjectNo, p => p.SowPool.ProjectNo);

        /// <summary>
        /// 项目号
        /// </summary>
        public string SowPoolProjectNo {
            // Project number as recorded on the sow pool, with no matching stored field on this
            // row.
            get => GetProperty(SowPoolProjectNoProperty);
        }


        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> SowPoolTaskNoProperty = P<SowDetail>.RegisterView(e => e.SowPoolTaskNo, p => p.SowPool.TaskNo);

        /// <summary>
        /// 任务号
        /// </summary>
        public string SowPoolTaskNo {
            get => GetProperty(SowPoolTaskNoProperty);
        }


        /// <summary>
        /// 来源库位
        /// </summary>
        [Label("来源库位 ")]
        public static readonly Property<string> SowPoolLocationCodeProperty = P<SowDetail>.RegisterView(e => e.SowPoolLocationCode, p => p.SowPool.StorageLocation.Code);

        /// <summary>
        /// 来源库位
        /// </summary>
        public string SowPoolLocationCode {
            // The location code recorded on the sow pool's StorageLocation. It is separate from
            // this row's own FromLocation reference.
            get => GetProperty(SowPoolLocationCodeProperty);
        }


        /// <summary>
        /// 来源LPN
        /// </summary>
        [Label("来源LPN")]
        public static readonly Property<string> SowPoolLpnProperty = P<SowDetail>.RegisterView(e => e.SowPoolLpn, p => p.SowPool.Lpn);

        /// <summary>
        /// 来源LPN
        /// </summary>
        public string SowPoolLpn {
            // The LPN recorded on the sow pool, distinct from this row's stored FromLpn.
            get => GetProperty(SowPoolLpnProperty);
        }

        /// <summary>
        /// A view property without a Label attribute, unlike the other view properties. Its value
        /// is the wave plan detail's ItemExtProp.
        /// </summary>
        public static readonly Property<string> ItemExtPropProperty = P<SowDetail>.RegisterView(e => e.ItemExtProp, p => p.WavePlanDetail.ItemExtProp);

        public string ItemExtProp { get => GetProperty(ItemExtPropProperty); }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<SowDetail>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName {
            // Stored on this row with its own setter, unlike ItemExtProp above, which is read from
            // the wave plan detail. This class does not derive one from the other.
            get => GetProperty(ItemExtPropNameProperty);
            set => SetProperty(ItemExtPropNameProperty, value);
        }

    }


    /// <summary>
    /// Metadata configuration for SowDetail, typed on the entity it configures through
    /// EntityConfig&lt;SowDetail&gt;.
    /// </summary>
    internal class SowDetailConfig : EntityConfig<SowDetail> {
		protected override void ConfigMeta() {
			// Binds the entity to the SOW_DTL table and maps its registered properties in one
			// chained call.
			Meta.MapTable("SOW_DTL")
				.MapAllProperties();
			// Switches on the framework's phantom option for this entity after the table mapping.
			// The option's effect is defined in the base metadata, not in this file.
			Meta.EnablePhantoms();
		}
	}
}
