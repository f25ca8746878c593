namespace CYVIVO.Security.Modules.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货接口（ShipmentController）的权限模块键，用于签名记录
    /// </summary>
    public static class ShipmentController
    {
        /// <summary>
        /// 模块键：控制器类型全名
        /// </summary>
        public const string TypeKey = "CYVIVO.WMS.Shipment.Interfaces.ShipmentController";

        /// <summary>
        /// 整单拣货（APP）功能范围键
        /// </summary>
        public const string WholePickApp = TypeKey + ".WholePickApp";
    }
}
