namespace CYVIVO
{
    /// <summary>
    /// 已知的命令分组，值同 <see cref="CommandGroupType"/>；Unknown 为未归类的命令（默认分组）
    /// </summary>
    public static class KnownCommandGroup
    {
        public const int Unknown = CommandGroupType.Default;
    }
}
