using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料条码类型：中外资
    /// </summary>
    public enum ItemLabelType
    {
        /// <summary>
        /// 中资
        /// </summary>
        [Label("中资")]
        Domestic = 0,
        /// <summary>
        /// 外资
        /// </summary>
        [Label("外资")]
        Foreign = 1,
    }
}
