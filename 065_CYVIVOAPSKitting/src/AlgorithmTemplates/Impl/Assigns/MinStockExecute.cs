/*
 * Pays minimum-stock demand details out of real-time stock first. CanAssign lets through only open
 * MinStock details. AssignItem then takes each real-time stock supply available by the demand's
 * start date and assigns its remaining quantity, in the pool's order, until AssignItemBySupplyInfo
 * signals a stop.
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
    /// 最小库存物料分配
    /// </summary>
    [Serializable]
    [MonitorPoint("最小库存物料分配", "对库存的数量优先扣减", InterfaceType.Executing,
      KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class MinStockExecute : ItemAssignExecute
    {
        protected override AssignMode CurrAssignMode => AssignMode.MinStockProcess;

        protected override bool CanAssign(DemandInfo demand, DemandDetailInfo demandDetail)
        {
            // Rejects details that are not MinStock, that are already marked, or that have nothing
            // left to cover.
            if (demandDetail.DemandType != DemandSourceType.MinStock || demandDetail.AssignMarking
                || demandDetail.RemainQty == decimal.Zero)  
            {
                return false;
            }
            return true; 
        }

        protected override void AssignItem(DemandInfo demand, DemandDetailInfo demandDetail, Dictionary<double, List<SupplyInfo>> dicSupply)
        {
            double itemId = demandDetail.ItemId;
            List<SupplyInfo> availableSupplyInfoList = KittingManager.SupplyPool.GetSupplyInfo(itemId, demandDetail.PropertyInfoList, demand.RequireStartDate, dicSupply);
            // Only real-time stock counts here. In-transit and production supplies are left for
            // later passes.
            availableSupplyInfoList = availableSupplyInfoList.Where(p=>p.SupplyType == SupplySourceType.RealTimeStock).ToList();
            if (availableSupplyInfoList.Count == 0)
            {
                return;
            }
            foreach (var supply in availableSupplyInfoList)
            {
                //分配至需求
                bool isStepBreak = AssignItemBySupplyInfo(demand, demandDetail, supply, supply.RemainSupplyQty);
                // A true result stops this detail's loop, and the later supplies keep their
                // remaining quantity.
                if (isStepBreak)
                {
                    break;
                }
            }
        }
    }
}
