using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Enums
{
    /// <summary>
    /// 作业模式
    /// </summary>
    public enum JobMode
    {
        /// <summary>
        /// 拉式
        /// </summary>
        [Label("拉式")]Pull=0,
        /// <summary>
        /// 推式
        /// </summary>
        [Label("推式")]Push=1,
        [Label("拉式")]All=Pull,
        [Label("拉式")]Main=Pull,
        [Label("拉式")]NORMAL=Pull,
        [Label("拉式")]Schedule=Pull
    }
}
