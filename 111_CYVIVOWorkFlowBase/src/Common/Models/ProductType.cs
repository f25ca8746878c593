using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.Common.Models
{
    /// <summary>
    /// 单据类型
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// MES
        /// </summary>
        [Label("MES")]
        MES = 0,

        /// <summary>
        /// QMS
        /// </summary>
        [Label("QMS")]
        QMS = 1,

        /// <summary>
        /// WMS
        /// </summary>
        [Label("WMS")]
        WMS = 2,

        /// <summary>
        /// EDO
        /// </summary>
        [Label("EDO")]
        EDO = 3,

        /// <summary>
        /// APS
        /// </summary>
        [Label("APS")]
        APS = 4,
    }
}
