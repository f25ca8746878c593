using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Core.ActivityProperty
{
    /// <summary>
    /// 活动通过方式
    /// </summary>
    public enum ActivityPassType
    {
        /// <summary>
        ///全部
        /// </summary>
        [Label("全部")]
        All,

        /// <summary>
        /// 任何一个
        /// </summary>
        [Label("任何一个")]
        Any
    }
}
