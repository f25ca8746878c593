namespace CYVIVO.Data
{
    /// <summary>
    /// 平台使用的连接名（未在设置文件中配置时使用 master 的连接字符串）
    /// </summary>
    public static class ConnectionStringNames
    {
        /// <summary>平台模块（用户、权限等）的连接名</summary>
        public const string PlatformModules = DbSetting.DefaultName;

        /// <summary>迁移历史的连接名</summary>
        public const string DbMigrationHistory = DbSetting.DefaultName;
    }
}
