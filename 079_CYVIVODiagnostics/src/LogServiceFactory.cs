namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 日志服务工厂
    /// </summary>
    public class LogServiceFactory
    {
        /// <summary>
        /// 获取日志服务。
        /// </summary>
        public static CYVIVO.LogData.ILogService LogService { get; } = new CYVIVO.Log.LogService();        
    }
}
