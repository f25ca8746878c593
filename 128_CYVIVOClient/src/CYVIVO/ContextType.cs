namespace CYVIVO
{
    /// <summary>
    /// 命令所在的位置分组，值同 <see cref="CommandGroupType"/>（116 的命令以它给出 GroupType）
    /// </summary>
    public static class ContextType
    {
        public const int Toolbar = CommandGroupType.Toolbar;
    }
}
