using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 是否特殊合同
    /// </summary>
    public enum SpclContractEnum
    {
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")]
        No = 0,

        /// <summary>
        /// 有
        /// </summary>
        [Label("有")]
        Has = 1,

        [Label("有")]
        Yes = Has,
    }
}
