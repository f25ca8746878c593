using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechs
{
    /// <summary>
    /// 类型
    /// </summary>
    public enum IsComplet
    {
        /// <summary>
        /// 不完整
        /// </summary>
        [Label("不完整")]
        InComplet = 0,
        /// <summary>
        /// 完整
        /// </summary>
        [Label("完整")]
        Complet = 1
    }
}
