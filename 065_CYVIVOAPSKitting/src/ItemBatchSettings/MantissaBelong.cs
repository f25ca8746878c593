using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ItemBatchSettings
{
    /// <summary>
    /// 尾数归属
    /// </summary>
    public enum MantissaBelong
    {
        /// <summary>
        /// 不处理(可以分配数量)
        /// </summary>
        [Label("不处理")]
        UnHandle = 0,

        /// <summary>
        /// 追加到前一批
        /// </summary>
        [Label("追加到前一批")]
        Append = 5,
    }
}
