namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 命令的分组（按中文名称）：与 <see cref="CommandGroupType"/> 的分组相同的 int 常量，命令特性的 GroupType 取它
    /// </summary>
    public static class CommandLocateGroup
    {
        /// <summary>数据：导入、导出、打印、编辑权限</summary>
        public const int 数据 = CommandGroupType.Data;
    }
}
