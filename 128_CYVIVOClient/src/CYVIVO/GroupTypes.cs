namespace CYVIVO
{
    /// <summary>
    /// 命令分组的又一组名称（元数据维护界面的命令），值同 <see cref="CommandGroupType"/>
    /// </summary>
    public static class GroupTypes
    {
        public const int Advanced = CommandGroupType.System;
    }
}
