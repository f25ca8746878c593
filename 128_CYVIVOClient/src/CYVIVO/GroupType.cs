/*
 * Gives older group names that map onto only three CommandGroupType values: Edit, Operator and
 * System.
 */
namespace CYVIVO
{
    /// <summary>
    /// 命令分组的另一组名称（列表工具栏的各组），值同 <see cref="CommandGroupType"/>
    /// </summary>
    public static class GroupType
    {
        /// <summary>
        /// Several names share one value, so commands declared with any of them land in the same
        /// toolbar group.
        /// </summary>
        public const int ListToolbarCommand = CommandGroupType.Edit;
        public const int ListToolbarEditCommand = CommandGroupType.Edit;
        public const int CrudImform = CommandGroupType.Edit;
        public const int ListToolbarCommand3 = CommandGroupType.Operator;
        public const int Normal = CommandGroupType.Operator;
        public const int BusinessOperation = CommandGroupType.Operator;
        public const int Global = CommandGroupType.System;
    }
}
