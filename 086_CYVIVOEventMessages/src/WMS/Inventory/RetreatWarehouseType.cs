using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.WMS.Inventory
{
    /// <summary>
    /// External is 0, so a default-initialised value reads as External; keep the numbers stable
    /// because they are stored.
    /// </summary>
    public enum RetreatWarehouseType
    {
        /// <summary>
        /// 外部
        /// </summary>
        [Label("外部")]
        External = 0,

        /// <summary>
        /// 内部
        /// </summary>
        [Label("内部")]
        Internal = 1
    }
}
