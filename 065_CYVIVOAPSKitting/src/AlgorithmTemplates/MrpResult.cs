/*
 * Carries the output of one MRP assignment run as a single serializable object: the report, the
 * demand, demand-detail and supply lists, the supply-demand relations, and the purchase and
 * production advices it produced, plus a replenishment flag and the project type.
 */
using System;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.ProductAdvices;
using CYVIVO.APS.Kitting.PurchaseAdvices;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates
{
    /// <summary>
    /// [Serializable] means every type reachable through these properties must also be serializable
    /// for the object to go through runtime serialization.
    /// </summary>
    [Serializable]
    public class MrpResult
    {
        public MrpAssignReport AssignReport { get; set; }
        public EntityList<MrpAssignDemand> AssignDemandList { get; set; }
        public EntityList<MrpAssignDemandDetail> AssignDemandDetailList { get; set; }
        public EntityList<MrpAssignSupply> AssignSupplyList { get; set; }
        public EntityList<MrpSupplyDemandRelation> SupplyDemandRelationList { get; set; }
        public EntityList<PurchaseAdvice> PurchaseAdviceList { get; set; }
        public EntityList<ProductAdvice> ProductAdviceList { get; set; }
        /// <summary>
        /// A plain flag that travels with the result; nothing in this class reads or sets it.
        /// </summary>
        public bool deleteReplenish { get; set; }
        /// <summary>
        /// 结果项目类型用于判断实现自动参数调整
        /// </summary>
        public ProjectType ProjectType { get; set; }
    }
}
