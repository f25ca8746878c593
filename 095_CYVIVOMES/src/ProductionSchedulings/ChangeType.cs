using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排产日志的操作类型
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0,

        /// <summary>
        /// 修改属性
        /// </summary>
        [Label("修改属性")]
        Attribute = 1,
    }
}
