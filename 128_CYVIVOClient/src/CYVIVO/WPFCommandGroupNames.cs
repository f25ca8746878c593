namespace CYVIVO
{
    /// <summary>
    /// 命令分组的中文名称，值同 <see cref="CommandGroupType"/>
    /// </summary>
    public static class WPFCommandGroupNames
    {
        public const int 文件 = CommandGroupType.File;
        public const int 编辑 = CommandGroupType.Edit;
    }
}
