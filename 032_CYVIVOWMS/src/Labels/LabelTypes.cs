using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 标签类型（LabelEagerData.LabelType 的取值）
    /// </summary>
    public enum LabelTypes
    {
        /// <summary>
        /// 件：最下级的单件标签（取最下级标签数据时未另给类型即为此值）
        /// </summary>
        [Label("件")]
        Piece = 0,
    }
}
