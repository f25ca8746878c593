/*
 * A variant of item assignment that runs only when the current project detail has a nonzero
 * DemandOffsetDays. It then serves each demand detail only from in-transit supplies. Those are
 * found with the demand's start date shifted by that offset, so supplies arriving later than the
 * plain start date can still count. CurrAssignMode tags the pass as the offset main-item step, and
 * the actual assignment happens in AssignItemBySupplyInfo.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignReports;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl.Assigns
{
    /// <summary>
    /// 主物料需求分配(含偏移)
    /// </summary>
    [Serializable]
    [MonitorPoint("主物料需求分配(含偏移)", "对需求主物料进行供给分配(含偏移)", InterfaceType.Executing,
       KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class MainItemOffsetAssignExecute : ItemAssignExecute
    {
        protected override AssignMode CurrAssignMode => AssignMode.MainItemOffsetAssignProcess;

        /// <summary>
        /// 主物料需要偏移分配
        /// 当  计划项目 DemandOffsetDays 不为0时才执行本逻辑
        /// 当需求可偏移
        /// </summary>
        /// <param name="demandDetailList"></param>
        /// <param name="dicSupply"></param>
        /// <param name="kittingManager"></param>
        public override void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            // With no project detail, or an offset of 0, the whole step is skipped and nothing is
            // assigned.
            if (kittingManager.CurrMrpAssignProjectDetail == null || kittingManager.CurrMrpAssignProjectDetail.DemandOffsetDays == 0)
            {
                return;
            }

            base.ExecuteData(demandDetailList, dicSupply, kittingManager);
        }

        protected override void AssignItem(DemandInfo demand, DemandDetailInfo demandDetail, Dictionary<double, List<SupplyInfo>> dicSupply)
        {
            double itemId = demandDetail.ItemId;
            // The cutoff is the start date plus the offset. With an offset of 5, a demand starting
            // on day 10 looks up supplies with day 15 in place of day 10.
            DateTime filterDate = demand.RequireStartDate.AddDays(KittingManager.CurrMrpAssignProjectDetail.DemandOffsetDays);
            List<SupplyInfo> availableSupplyInfoList = KittingManager.SupplyPool.GetSupplyInfo(itemId, demandDetail.PropertyInfoList, filterDate, dicSupply);
            // Only purchase orders, purchase requests, will-in-stock and will-test supplies are
            // kept. Stock on hand is not used in this pass.
            availableSupplyInfoList = availableSupplyInfoList.Where(p => p.SupplyType == SupplySourceType.OnWayPurchaseOrder
                || p.SupplyType == SupplySourceType.OnWayPurchaseRequest
                || p.SupplyType == SupplySourceType.OnWayWillInStock
                || p.SupplyType == SupplySourceType.OnWayWillTest).ToList();
            foreach (var supply in availableSupplyInfoList)
            {
                //分配至需求
                bool isStepBreak = AssignItemBySupplyInfo(demand, demandDetail, supply, supply.RemainSupplyQty);
                // AssignItemBySupplyInfo returning true ends the loop, and the supplies after it
                // are left untouched. Supplies are tried in the order the pool returns them.
                if (isStepBreak)
                {
                    break;
                }
            }
        }
    }
}
