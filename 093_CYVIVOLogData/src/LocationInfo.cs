namespace CYVIVO.LogData
{
    /// <summary>
    /// 日志文件物理存储的位置
    /// </summary>
    public class LocationInfo
    {
        /// <summary>
        /// 类名，如： CYVIVO.Module.LogCenter.Mvc.Controllers.DefaultController
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNumber { get; set; }

        /// <summary>
        /// 方法名称
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// 全部信息
        /// </summary>
        public string FullInfo { get; set; }
    }
}
