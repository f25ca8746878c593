using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.DataSources
{
    /// <summary>
    /// 数据源来源
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// 数据库
        /// </summary>
        [Label("数据库")]
        Database,

        /// <summary>
        /// 消息队列
        /// </summary>
        [Label("消息队列")]
        Queue,
    }
}
