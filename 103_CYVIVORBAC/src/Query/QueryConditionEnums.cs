using CYVIVO.ObjectModel;

namespace CYVIVO.RBAC.Query
{
    /// <summary>
    /// 查询条件行的类型：条件组或单个条件
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// 条件组
        /// </summary>
        [Label("条件组")] Group = 0,

        /// <summary>
        /// 条件
        /// </summary>
        [Label("条件")] Condition = 1,
    }

    /// <summary>
    /// 查询条件的比较类型
    /// </summary>
    public enum OperatorType
    {
        [Label("等于")] Equal = 0,
        [Label("不等于")] NotEqual = 1,
        [Label("大于")] Greater = 2,
        [Label("大于等于")] GreaterEqual = 3,
        [Label("小于")] Less = 4,
        [Label("小于等于")] LessEqual = 5,
        [Label("包含")] Contains = 6,
        [Label("不包含")] NotContains = 7,
        [Label("开头是")] StartsWith = 8,
        [Label("结尾是")] EndsWith = 9,
        [Label("为空")] IsNull = 10,
        [Label("不为空")] IsNotNull = 11,
    }

    /// <summary>
    /// 条件之间的关系
    /// </summary>
    public enum RelationType
    {
        /// <summary>
        /// 并且
        /// </summary>
        [Label("并且")] And = 0,

        /// <summary>
        /// 或者
        /// </summary>
        [Label("或者")] Or = 1,

        /// <summary>
        /// 独立（不与其它条件组合）
        /// </summary>
        [Label("独立")] Independence = 2,
    }
}
