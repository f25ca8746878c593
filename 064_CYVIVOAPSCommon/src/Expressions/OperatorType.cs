using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Expressions
{
    /// <summary>
    /// Values 1 to 8 are explicit and start at 1, so a default value of 0 matches no operator.
    /// INCLUDE and NOTINCLUDE are containment tests rather than order comparisons, so they take
    /// different operands from the others.
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// 大于
        /// </summary>
        [Label("大于")]
        GREATER = 1,

        /// <summary>
        /// 大于等于
        /// </summary>
        [Label("大于等于")]
        GREATEREQUAL = 2,

        /// <summary>
        /// 小于
        /// </summary>
        [Label("小于")]
        LESS = 3,

        /// <summary>
        /// 小于等于
        /// </summary>
        [Label("小于等于")]
        LESSEQUAL = 4,

        /// <summary>
        /// 等于
        /// </summary>
        [Label("等于")]
        EQUAL = 5,

        /// <summary>
        /// 不等于
        /// </summary>
        [Label("不等于")]
        NOTEQUAL = 6,

        /// <summary>
        /// 包含
        /// </summary>
        [Label("包含")]
        INCLUDE = 7,

        /// <summary>
        /// 不包含
        /// </summary>
        [Label("不包含")]
        NOTINCLUDE = 8,

        Equal = EQUAL,
        E = EQUAL,
    }
}
