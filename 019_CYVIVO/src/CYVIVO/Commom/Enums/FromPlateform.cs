namespace CYVIVO.Commom.Enums
{
    /// <summary>
    /// 来源平台系统
    /// </summary>
    public enum FromPlateform
    {
        /// <summary>
        /// 实验设备管理与调度系统
        /// </summary>
        LES = 1,
        /// <summary>
        /// 仓库管理系统
        /// </summary>
        WMS = 2,
        /// <summary>
        /// 芯片工厂制造执行系统
        /// </summary>
        MES = 3,
        /// <summary>
        /// solravel 平台
        /// </summary>
        solravel = 4,

    }
}
