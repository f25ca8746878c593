using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// ECEMS是否合格
    /// </summary>
    [Flags]
    public enum JudgeResultEnum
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
        NG = 1,
        // 调用方的别名
        FF = NG,
    }
}
