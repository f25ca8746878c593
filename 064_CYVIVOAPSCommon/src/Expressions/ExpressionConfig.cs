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
        Sort = 2,
        /// <summary>
        /// 等值比较（可作条件与排序）
        /// </summary>
        Equal = 4,
        /// <summary>
        /// 短文本（可作条件）
        /// </summary>
        MicroText = 8,
        /// <summary>
        /// 数值/长文本（可作条件与排序）
        /// </summary>
        LargeText = 16,
        /// <summary>
        /// 仅展示（可作排序）
        /// </summary>
        Show = 32,
        /// <summary>
        /// 通用（可作条件与排序）
        /// </summary>
        Common = 64,
        /// <summary>
        /// 分配条件可选的字段
        /// </summary>
        Condition = Equal | MicroText | LargeText | Common,
        /// <summary>
        /// 分配排序可选的字段
        /// </summary>
        Selector = Equal | LargeText | Show | Common
    }
}
