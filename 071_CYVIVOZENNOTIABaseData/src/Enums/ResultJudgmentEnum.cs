using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 结果判定枚举
    /// </summary>
    [Flags]
    public enum ResultJudgmentEnum
    {
        /// <summary>
        /// 合格
        /// </summary>
        [Label("合格")]
        OK = 0,

        /// <summary>
        /// 不合格
        /// </summary>
        [Label("不合格")]
        NG = 1
        
    }
}
