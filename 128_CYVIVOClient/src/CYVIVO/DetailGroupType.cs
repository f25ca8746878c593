namespace CYVIVO
{
    /// <summary>
    /// 表单视图的命令分组，值同 <see cref="CommandGroupType"/>
    /// </summary>
    public static class DetailGroupType
    {
        public const int Function = CommandGroupType.Operator;
    }
}
