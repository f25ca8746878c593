using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Demands
{
    /// <summary>
    /// 来源物料类型
    /// </summary>
    public enum DemandItemSourceType
    {
        /// <summary>
        /// 外购
        /// </summary>
        [Label("外购")]
        Outsourcing = 0,

        /// <summary>
        /// 自制
        /// </summary>
        [Label("自制")]
        SelfMade = 1,

        /// <summary>
        /// 外协
        /// </summary>
        [Label("外协")]
        OutMade = 2
    }
}
