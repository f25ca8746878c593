namespace CYVIVO
{
    public static partial class AppRuntime
    {
        private static readonly LocalRedis _localRedis = new LocalRedis();

        /// <summary>
        /// Redis 操作：模块注册了 IRedis（配置了分布式 Redis）时用它，否则用进程内的 <see cref="LocalRedis"/>
        /// </summary>
        public static IRedis Redis => Service.IsRegistered<IRedis>() ? Service.Resolve<IRedis>() : _localRedis;
    }
}
