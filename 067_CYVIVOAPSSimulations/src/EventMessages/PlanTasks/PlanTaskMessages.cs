/*
 * Declares the query contracts plan tasks use: mapping work orders to production order codes,
 * looking up standard times by item, process tech and resource, and moving a plan detail to
 * another line. Each contract passes plain [Serializable] data classes.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.APS.PlanTasks
{
    /// <summary>
    /// 在制工单与生产订单的对应查询
    /// </summary>
    public interface IWipOrderRelation
    {
        /// <summary>
        /// Unlike the other lookups here, it returns a mutable List rather than IReadOnlyList.
        /// </summary>
        List<WipOrderInfo> GetWipOrderRelations(List<string> woNos);
    }

    /// <summary>
    /// 工单号与其生产订单编码
    /// </summary>
    [Serializable]
    public class WipOrderInfo
    {
        public string WoNo { get; set; }

        public string OrderCode { get; set; }
    }

    /// <summary>
    /// 工艺定额（标准工时）查询
    /// </summary>
    public interface IProcessTechSam
    {
        /// <summary>
        /// Each result echoes ItemId, ProcessTechId and ResourceID, so callers match results back
        /// to their criteria by those three keys.
        /// </summary>
        IReadOnlyList<ProcessTechSamInfo> GetProcessTechSam(List<ProcessTechSamCriteriaInfo> criteriaInfos);
    }

    /// <summary>
    /// 工艺定额查询条件：物料、制程工艺、资源
    /// </summary>
    [Serializable]
    public class ProcessTechSamCriteriaInfo
    {
        public double ItemId { get; set; }

        public double ProcessTechId { get; set; }

        public double ResourceID { get; set; }
    }

    /// <summary>
    /// 工艺定额结果
    /// </summary>
    [Serializable]
    public class ProcessTechSamInfo
    {
        public double ItemId { get; set; }

        public double ProcessTechId { get; set; }

        public double ResourceID { get; set; }

        /// <summary>
        /// 标准工时
        /// </summary>
        public double Sam { get; set; }
    }

    /// <summary>
    /// 计划明细换线
    /// </summary>
    public interface IProductionLineChange
    {
        /// <summary>
        /// Returns an int rather than a result object; the contract does not say what the value
        /// means.
        /// </summary>
        int ProductionLineChange(ProductionLineChangeInfo lineChangeInfo);
    }

    /// <summary>
    /// 换线数据：计划明细、拆出数量、目标机台与开始时间
    /// </summary>
    [Serializable]
    public class ProductionLineChangeInfo
    {
        /// <summary>
        /// Identifies the plan detail being changed; the name is spelled DetaillId.
        /// </summary>
        public string DetaillId { get; set; }

        public double SplitQty { get; set; }

        public double ToFaId { get; set; }

        public DateTime ToStart { get; set; }
    }
}
