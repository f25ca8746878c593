/*
 * Maps left alignment onto the File command group value.
 */
namespace CYVIVO
{
    /// <summary>
    /// 命令在工具栏中的位置，作为分组（<see cref="CommandAttribute.GroupType"/>）：靠左的命令排在最前
    /// </summary>
    public static class DXToolBarItemAlignment
    {
        public const int Left = CommandGroupType.File;
    }
}
