using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Expressions
{
    /// <summary>
    /// Starts at 1; a default value of 0 is neither AND nor OR.
    /// </summary>
    public enum LogicalType
    {
        /// <summary>
        /// 并
        /// </summary>
        [Label("并")]
        AND = 1,

        /// <summary>
        /// 或
        /// </summary>
        [Label("或")]
        OR = 2,

        /// <summary>
        /// 无（不连接）
        /// </summary>
        None = 0,
        Null = None,
        And = AND,
        无 = None,
    }
}
