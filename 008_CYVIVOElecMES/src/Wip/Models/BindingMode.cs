using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.Wip.Models 
{
    /// <summary>
    /// 绑定模式
    /// </summary>
    public enum BindingMode
    {
        /// <summary>
        /// 自动
        /// </summary>
        [Label("自动")]
        Auto = 0,

        /// <summary>
        /// 手动
        /// </summary>
        [Label("手动")]
        Manual = 1,
    }
}
