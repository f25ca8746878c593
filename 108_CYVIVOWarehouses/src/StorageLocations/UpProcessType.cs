using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位的上架处理方式
    /// </summary>
    public enum UpProcessType
    {
        /// <summary>
        /// 整托上架
        /// </summary>
        [Label("整托")]
        Pallet = 0,

        /// <summary>
        /// 整箱上架
        /// </summary>
        [Label("整箱")]
        Box = 1,

        /// <summary>
        /// 拆零上架
        /// </summary>
        [Label("拆零")]
        Piece = 2,
    }
}
