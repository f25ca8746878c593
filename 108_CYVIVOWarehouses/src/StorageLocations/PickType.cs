using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位的拣货类型
    /// </summary>
    public enum PickType
    {
        /// <summary>
        /// 拣货库位（拣货至此库位）
        /// </summary>
        [Label("拣货库位")]
        PICKTO = 1,
    }
}
