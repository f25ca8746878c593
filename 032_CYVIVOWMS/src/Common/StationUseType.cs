using CYVIVO.Warehouses.Stations;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 站台组用途（即站点组类型 StationGroupType，与 StationGroup.UseType 比较）
    /// </summary>
    public static class StationUseType
    {
        /// <summary>
        /// 入库站台
        /// </summary>
        public const StationGroupType InStation = StationGroupType.In;

        /// <summary>
        /// 整LPN出库站台
        /// </summary>
        public const StationGroupType LPNOutStation = StationGroupType.Out;

        /// <summary>
        /// 拣选站台
        /// </summary>
        public const StationGroupType PickingStation = StationGroupType.PickingStation;
    }
}
