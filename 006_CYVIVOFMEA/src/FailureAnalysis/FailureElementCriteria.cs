/*
 * Query entity for the failure-analysis list of focused elements; Fetch pins the stage and
 * delegates the query to FmeaElementService.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.FailureAnalysis
{
    [Serializable]
    [QueryEntity]
    [Label("FMEA失效分析聚焦元素查询实体")]
    public class FailureElementCriteria : FmeaElementCriteria
    {
        /// <summary>
        /// 子类实现，如果是返回实体分页列表，需要设置此页面的PagingInfo
        ///<remarks>返回类型要与ResultEntityType指定的类型相同</remarks>
        /// </summary> 
        /// <returns>返回ResultEntityType指定类型的结果集</returns> 
        protected override EntityList Fetch()
        {
            // Overwrites any stage set by the caller, so this query always asks for
            // effectiveness-analysis elements.
            this.Stage = FMEAStage.EffectivenessAnalysis;
            var result = AppRuntime.Service.Resolve<FmeaElementService>().GetFmeaElementList(this, PagingInfo, OrderInfoList);
            return result;
        }
    }
}
