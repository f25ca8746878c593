using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 重签状态
    /// </summary>
    public enum ResignState
    {
        /// <summary>
        /// 未重签
        /// </summary>
        [Label("未重签")]
        No = 0,

        /// <summary>
        /// 重签中
        /// </summary>
        [Label("重签中")]
        ReSigning = 1,

        /// <summary>
        /// 重签确认
        /// </summary>
        [Label("重签确认")]
        ReSignConfirm = 2,
    }
}
