using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库区上架方式（立体库按深度放货的顺序）。别名与正名取同一个值。
    /// </summary>
    public enum GroundingType
    {
        /// <summary>
        /// 正三角形：先放最深的货位
        /// </summary>
        [Label("正三角形")]
        Triangle = 0,
        正三角形 = 0,

        /// <summary>
        /// 倒三角形：先放最浅的货位
        /// </summary>
        [Label("倒三角形")]
        InvertedTriangle = 1,
        倒三角形 = 1,
    }
}
