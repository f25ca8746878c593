using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// Bom数据来源类型
    /// </summary>
    public enum BomValueType
    {
        /// <summary>
        /// 计划明细BOM
        /// </summary>
        [Label("计划明细BOM")]
        PlanTaskDetailBom = 0,

        /// <summary>
        /// 制程工艺单BOM
        /// </summary>
        [Label("制程工艺单BOM")]
        ProcessTechOrderBom = 10,
        PlanBom = PlanTaskDetailBom,
        PtOrderBom = ProcessTechOrderBom,
    }
}
