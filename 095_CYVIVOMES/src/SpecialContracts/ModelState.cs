using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SpecialContracts
{
    /// <summary>
    /// 运动草丝型号状态
    /// </summary>
    public enum ModelState
    {
        /// <summary>
        /// 启用
        /// </summary>
        [Label("启用")]
        Zero = 0,

        /// <summary>
        /// 停用
        /// </summary>
        [Label("停用")]
        One = 1,
    }
}
