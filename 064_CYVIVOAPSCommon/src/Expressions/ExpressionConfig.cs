using System;

namespace CYVIVO.APS.Common.Expressions
{
    /// <summary>
    /// 表达式配置
    /// </summary>
    [Flags]
    public enum ExpressionConfig
    {
        /// <summary>
        /// Flags: 3 means both Where and Sort.
        /// </summary>
        Where = 1,
        Sort = 2
    }
}
