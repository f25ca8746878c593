using CYVIVO.Domain;
using CYVIVO.EMS.Fittings;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Checks.Projects
{
    /// <summary>
    /// 点检结果
    /// </summary>
    public enum CheckMaintainResult
    {
        /// <summary>
        /// 默认不处理
        /// </summary>
        [Label("NG")]
        NG = 0,
        /// <summary>
        /// 正常
        /// </summary>
        [Label("OK")]
        OK = 1,
        /// <summary>
        /// 未保养
        /// </summary>
        [Label("不保养")]
        NoMaintain=2,
        /// <summary>
        /// 未点检
        /// </summary>
        [Label("不点检")]
        NoCheck=3,
    }
}
