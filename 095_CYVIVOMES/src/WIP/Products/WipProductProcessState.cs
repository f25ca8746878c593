using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品工序状态
    /// </summary>
    [Label("在制品工序状态")]
    public enum WipProductProcessState
    {
        /// <summary>
        /// 作业中
        /// </summary>
        [Label("作业中")]
        Work = 0,

        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Finish = 1,
    }
}
