/*
 * Contract for updating a list of demand details using the MrpTemplate context.
 * GetMonitorPointList looks for implementers when UpdateData is requested.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    public interface IMrpUpdating
    {
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="demandDetailList">需求集合</param>
        /// <param name="mrpTemplate">齐套算法上下文</param>
        void UpdateData(List<DemandDetailInfo> demandDetailList, MrpTemplate mrpTemplate);
    }
}
