/*
 * Gives three Chinese aliases for command group values, so either name puts a command in the same
 * group.
 */
namespace CYVIVO
{
    /// <summary>
    /// 命令分组的工具栏名称（预定义命令、依赖命令、检索），值同 <see cref="CommandGroupType"/>
    /// </summary>
    public static class BarItemGroupType
    {
        public const int 预定义命令 = CommandGroupType.Edit;
        public const int 依赖命令 = CommandGroupType.Operator;
        public const int 检索 = CommandGroupType.QueryGroup;
    }
}
