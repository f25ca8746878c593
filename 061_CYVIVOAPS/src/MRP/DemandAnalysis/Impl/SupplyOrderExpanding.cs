/*
 * Takes relations produced by assignment and, for each whose supply side is a purchase-demand
 * record, turns the supplied item's direct BOM children into new assembly-demand records, one per
 * child that has a ChildItemId. Child quantity scales by the BOM unit quantity. The due date is
 * moved earlier than the parent's delivery by the child's route lead time through the calendar
 * pool. Each child inherits the originating demand id and points to the parent supply through
 * TreePId.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{
    /// <summary>
    /// 自制订单展开
    /// </summary>
    [Service(FallbackType = typeof(SupplyOrderExpanding), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class SupplyOrderExpanding : IDataExpanding
    {
        public virtual List<DemandData> GetExpandedData(List<BaseDataRelation> dataRelationList, DemandAnalysiser analysiser)
        {
            List<DemandData> resultList = new List<DemandData>();
            foreach (var item in dataRelationList)
            {
                var data = item.SupplyData;
                if (data == null || data.SupplyType != DemandSupplyType.PurchaseDemand) continue; //非自制订单不进行展开

                // An empty property-info list is passed; only direct children are returned, not
                // deeper levels.
                var childrenBomList = analysiser.BomPool.GetChildBomList(data.ItemId, new List<ItemPropertyInfo>());                        //获取直属子级Bom列表

                foreach (var childBom in childrenBomList)                      //循环创建第2级别BOM订单
                {
                    if (childBom.ChildItemId == null) continue;

                    DemandData childDemand = new DemandData();
                    childDemand.OrderId = analysiser.GenerateIdHelper.GetNewId<DemandComposition>();
                    childDemand.OrderCode = "";
                    childDemand.LineNo = "";
                    childDemand.ItemId = childBom.ChildItemId.Value;
                    childDemand.ItemCode = childBom.ChildItemCode;
                    // Parent supply quantity times BOM unit quantity, e.g. 50 × 2 = 100.
                    childDemand.Qty = data.Qty * childBom.UnitQty.Value;
                    childDemand.AssignQty = 0;
                    childDemand.Priority = data.Priority;
                    double leadTime = 0;
                    // Lead time is the route offset of the child item, converted to double.
                    leadTime = Convert.ToDouble(analysiser.RouteCal.GetRouteOffsetDate(childDemand.ItemId));
                    // The lead time is negated, so the child's date comes before the parent's
                    // delivery.
                    childDemand.Delivery = analysiser.CalPool.CalculateOffsetDateTime(-1, data.Delivery, -1 * leadTime, true);   //时差计算完工时间

                    // Taken from the relation's demand side, so children stay tied to the demand
                    // that started the chain.
                    childDemand.DemandId = item.DemandData.DemandId;
                    childDemand.DemandType = DemandType.AssemblyDemand;
                    childDemand.CreateType = CreateType.NetCalculate;
                    childDemand.DemandState = DemandState.Normal;
                    childDemand.tempAssignQuantity = 0;
                    // Links the child to the generated supply record's OrderId.
                    childDemand.TreePId = data.OrderId;
                    childDemand.IsExpand = true;

                    resultList.Add(childDemand);
                }
            }
            return resultList;
        }
    }
}
