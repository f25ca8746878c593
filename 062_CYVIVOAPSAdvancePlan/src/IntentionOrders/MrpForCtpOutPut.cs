/*
 * Collects the kitting result of each intention-order demand after an MRP run. TrimOutput stores
 * the template and writes a log entry. Then, for each demand of type IntentionOrder, it appends
 * the demand id paired with the result of JudgeIsKitting.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.MrpAssignLogs;
using CYVIVO.APS.Kitting;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.AdvancePlan.IntentionOrders;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.ItemKittingConfigs;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    [Serializable]
    public class MrpForCtpOutPut : IMrpOutput
    {
        /// <summary>
        /// Holds pairs of demand id and kitting flag. Entries are only added, so repeated
        /// TrimOutput calls on one instance accumulate.
        /// </summary>
        public List<Tuple<double,bool>> IntentionOrderKittingInfos { get; set; } = new List<Tuple<double, bool>>();
        protected MrpTemplate _mrpTemplate { get; set; }

        public virtual double TrimOutput(MrpTemplate mrpTemplate)
        {
            _mrpTemplate = mrpTemplate;

            //开始执行
            _mrpTemplate.LogHandle.CreateAssignLogDetail(MrpAssignLogType.IntentionOrderResult, "");

            var intentionDemands = _mrpTemplate.DemandPool.GetDemandInfos().Where(p => p.DemandType == DemandSourceType.IntentionOrder);

            foreach (var demand in intentionDemands)
            {
                IntentionOrderKittingInfos.Add(new Tuple<double, bool>(demand.Id, JudgeIsKitting(demand)));
                /*物料池中还有剩余的某个意向订单对应的头料 则代表其不可齐料*/
            }

            _mrpTemplate.LogHandle.CreateAssignLogDetail(MrpAssignLogType.IntentionOrderResult, "");

            var completeCount = 0D;

            //完结
            return completeCount;

        }
        /// <summary>
        /// Relies on _mrpTemplate, which TrimOutput sets first. It returns false at the first
        /// detail material that is configured as a kitting item for the product and still has
        /// RemainQty above 0. Other materials are ignored, and a demand with no details counts as
        /// kitted. Example: material A (kitting, 0 left) and material B (not kitting, 5 left) give
        /// true.
        /// </summary>
        private bool JudgeIsKitting(DemandInfo demand)
        {
            var configPool = _mrpTemplate.KittingConfigPool;
            var demandMaterialPool = _mrpTemplate.DemandMaterialPool;
            var demandDetails = demandMaterialPool.GetDemandDetailInfos(demand.GetKey());
            foreach (var materialInfo in demandDetails)
            {
                if (!configPool.IsKittingItem(demand.ProductId, materialInfo.ItemId))//不进入齐料设置的物料不用检查
                {
                    continue;
                }
                if (materialInfo.RemainQty > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
