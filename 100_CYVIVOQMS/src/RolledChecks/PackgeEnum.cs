using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.RolledChecks
{
    /// <summary>
    /// 收卷检验中的膜包装状态 
    /// </summary>
    public enum PackgeEnum
    {
        /// <summary>
        /// 合格
        /// </summary>
        [Label("合格")]
        OK = 0,
        /// <summary>
        /// Failing result; the Label text is what the user sees.
        /// </summary>
        [Label("不合格")]
        NG = 1,
    }
}
