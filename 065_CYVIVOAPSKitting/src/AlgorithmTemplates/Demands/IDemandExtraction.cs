using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Demands
{
    /// <summary>
    /// 需求获取
    /// </summary>
    public interface IDemandExtraction
    {
        /// <summary>
        /// 获取需求物料汇总用于提前分配
        /// </summary>
        /// <param name="mrpTemplate">齐套算法上下文</param>
        /// <returns>需求物料信息</returns>
        List<DemandInfo> ExtractionDemandInfos(MrpTemplate mrpTemplate);

        /// <summary>
        /// 获取需求集合
        /// </summary>
        /// <param name="mrpTemplate">齐套算法上下文</param>
        /// <returns>需求信息</returns>
        List<DemandDetailInfo> ExtractionDemandDetails(MrpTemplate mrpTemplate);
    }
}
