/*
 * Assigns supplies that carry a special number only to the demand they are dedicated to. Only sale
 * order and production-type demand details are served. Production supplies match by sale code
 * through IsIncludeSaleNo, and stock or in-transit supplies match by order code. The matches are
 * assigned in the pool's order until AssignItemBySupplyInfo signals a stop.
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
    /// 专用物料需求分配
    /// </summary>
    [Serializable]
    [MonitorPoint("专用物料需求分配", "对专用物料进行供给分配", InterfaceType.Executing,
       KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class SpecialItemAssignExecute : ItemAssignExecute
    {
        protected override AssignMode CurrAssignMode => AssignMode.SpecialItemAssignProcess;

        protected override void AssignItem(DemandInfo demand, DemandDetailInfo demandDetail, Dictionary<double, List<SupplyInfo>> dicSupply)
        {
            double itemId = demandDetail.ItemId;
            List<SupplyInfo> availableSupplyInfoList = KittingManager.SupplyPool.GetSupplyInfo(itemId, demandDetail.PropertyInfoList, demand.RequireStartDate, dicSupply);
            List<DemandSourceType> filterDemandTypes = new List<DemandSourceType>
            {
                DemandSourceType.SaleOrder
                ,DemandSourceType.ProductAdvice
                ,DemandSourceType.ProductOrder
                ,DemandSourceType.ProductPlan
                , DemandSourceType.ProductSchedule
            };
            // Details of any other demand type return here untouched, even though the supply
            // lookup above has already run.
            if (!filterDemandTypes.Contains(demandDetail.DemandType))
            {
                return;
            }
            ////增加库存供给需求要求不允许跨订单分配2024/03/19
            List<SupplySourceType> saleNoSupplyTypes = new List<SupplySourceType>
            {
                SupplySourceType.ProductAdvice
                ,SupplySourceType.ProductOrder
                ,SupplySourceType.ProductPlan
                ,SupplySourceType.ProductSchedule
            };

            // Stock and in-transit supply types. For these the special number must equal the order
            // code exactly.
            List<SupplySourceType> stockSupplyTypes = new List<SupplySourceType>
            {
                SupplySourceType.OnWayPurchaseOrder
                ,SupplySourceType.OnWayPurchaseRequest
                ,SupplySourceType.OnWayWillInStock
                ,SupplySourceType.OnWayWillTest
                ,SupplySourceType.OnlineInventory
                ,SupplySourceType.RealTimeStock
            };
            // Production supplies match when one comma- or semicolon-separated segment of their
            // special number equals the demand's sale code.
            // Stock and in-transit supplies match only when their special number equals the
            // demand's order code, so stock is never assigned across orders.
            availableSupplyInfoList = availableSupplyInfoList.Where(p => !string.IsNullOrEmpty(p.SpecialNo) 
                && ((saleNoSupplyTypes.Contains(p.SupplyType) && IsIncludeSaleNo(p.SpecialNo,demand.SaleCode))
                || (stockSupplyTypes.Contains(p.SupplyType) && p.SpecialNo == demand.OrderCode))).ToList();
            // With no dedicated supply, the detail is left for later assignment passes.
            if (availableSupplyInfoList.Count == 0)
            {
                return;
            }

            foreach (var supply in availableSupplyInfoList)
            {
                //分配至需求
                bool isStepBreak =  AssignItemBySupplyInfo(demand, demandDetail, supply, supply.RemainSupplyQty);
                // A true result stops the loop, and the later matching supplies are left
                // untouched.
                if (isStepBreak)
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Returns true when saleNo1 equals saleNo2 as a whole, or when one of its segments does.
        /// Because the whole-string check comes first, two nulls also count as equal. Otherwise, an
        /// empty value on either side gives false.
        /// </summary>
        protected virtual bool IsIncludeSaleNo(string saleNo1,string saleNo2)
        {
            if (string.Compare(saleNo1, saleNo2) == 0)
            {
                return true;
            }
            if (string.IsNullOrEmpty(saleNo1) || string.IsNullOrEmpty(saleNo2))
            {
                return false;
            }
            // Repeated separators produce empty segments. These never match, because saleNo2 is
            // known to be non-empty by this point.
            var nos = saleNo1.Split(new char[]{ ',', ';' });
            for(int i = 0;i < nos.Length; i++)
            {
                // Each segment must equal the sale code, so "SO123" does not match the segment
                // "SO1234". The split is on both comma and semicolon.
                if (string.Equals(nos[i].Trim(), saleNo2))
                {
                    return true;
                }
            }
    
            return false;
        }
    }
}
