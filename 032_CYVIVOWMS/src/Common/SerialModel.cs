/*
 * Enumerates how serial-numbered items are managed, using three underlying values: 0 for item
 * (package) management, 1 for tracking to the location, and 2 for the logistics-mark mode. The
 * many extra names are aliases that share value 0 or 1, so any of them stores and compares as its
 * main value.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 序列号管理模式：序列号物料是只按物料（包装）管理，还是同时跟踪到库位。
    /// 各模块叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum SerialModel
    {
        /// <summary>
        /// 序列号（按物料管理，走包装分配）。库里按 0 查询这一模式。
        /// </summary>
        [Label("序列号")]
        Serial = 0,
        /// <summary>
        /// Every alias here equals Serial, so code cannot tell them apart. A switch using two of
        /// them as case labels fails to compile as duplicate cases, and ToString on 0 may return
        /// any of these names.
        /// </summary>
        None = Serial, NonSerial = Serial, NoSerial = Serial, OutLocation = Serial, OuterD = Serial,
        OutSerial = Serial, NoInspection = Serial, Defalut = Serial, PackingLabel = Serial, Item = Serial,
        ByPacking = Serial, Original = Serial, NoMgr = Serial, Mode0 = Serial, 正常 = Serial, 非关联序列号 = Serial, WithoutSerial = Serial, 无序列号管理 = Serial, Global = Serial,

        /// <summary>
        /// 序列号跟踪到库位（ItemStockData.CheckIsLocation 为真）。
        /// </summary>
        [Label("库位跟踪")]
        Location = 1,
        /// <summary>
        /// Each alias equals Location, so storing any of them persists 1, and reading it back is
        /// indistinguishable from Location.
        /// </summary>
        AllyByLocation = Location, Auto = Location, AutoGenerate = Location, CTM = Location,
        Classified = Location, Concurrence = Location, Custom = Location, Dynamic = Location, Full = Location,
        IdSn = Location, InLocation = Location, InSerial = Location, InnerD = Location, Inspection = Location,
        ItemStatus = Location, LOCATION_TRACK_SN = Location, LocationMode = Location,
        LocationModel = Location, LocationTracking = Location, Lot = Location, Manatory = Location,
        Model1 = Location, Multiple = Location, Object = Location, OneByOne = Location, Onhand = Location,
        OutBound = Location, OuterNumber = Location, Ovo = Location, PH = Location, Placeholder = Location,
        PositionTracking = Location, Receive = Location, SNNoCarrier = Location, SerialExactSearch = Location,
        SerialNumberBySn = Location, SerialNumberMode = Location, Shipment = Location, Single = Location,
        SnManage = Location, SpecificSn = Location, TwoLayers = Location, UniqueIdentity = Location,
        Warehouse = Location, WarehouseMessage = Location, Location1 = Location, MgrBySNWhLoc = Location, 有序列号 = Location, 条码管理 = Location, 到头码管理 = Location, 逐件 = Location, 件 = Location, 位置跟踪 = Location, 序列号跟着仓位走 = Location, 自定义序列号 = Location, Transaction = Location, 出库扫描 = Location, FromWMS = Location, DeviceType = Location, 原物料型 = Location,

        /// <summary>
        /// 物流唛
        /// </summary>
        [Label("物流唛")]
        物流唛 = 2,
    }
}
