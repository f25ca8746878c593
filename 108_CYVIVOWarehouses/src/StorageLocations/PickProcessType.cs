using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位的拣货处理方式
    /// </summary>
    public enum PickProcessType
    {
        /// <summary>
        /// 整托拣货
        /// </summary>
        [Label("整托")]
        Pallet = 0,

        /// <summary>
        /// 整箱拣货
        /// </summary>
        [Label("整箱")]
        Box = 1,

        /// <summary>
        /// 拆零拣货
        /// </summary>
        [Label("拆零")]
        Piece = 2,
    }
}
