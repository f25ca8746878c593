using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品状态
    /// </summary>
    [Label("在制品状态")]
    public enum WipProductState
    {
        /// <summary>
        /// 在制
        /// </summary>
        [Label("在制")]
        Work = 0,

        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Finish = 1,
    }
}
