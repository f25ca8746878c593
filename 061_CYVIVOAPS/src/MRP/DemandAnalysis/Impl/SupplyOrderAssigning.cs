/*
 * For a demand that is not fully covered, creates one purchase-demand supply record for the whole
 * outstanding quantity and links it to the demand through the analyser's relation pool. Returns
 * that single relation, or an empty list when nothing is outstanding. Both the new supply and the
 * demand are marked with the temporary assigned quantity.
 */
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandManagements;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{
    /// <summary>
    /// 供应订单分配
    /// </summary>
    [Service(FallbackType = typeof(SupplyOrderAssigning), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class SupplyOrderAssigning : IDataAssigning
    {
        public virtual List<BaseDataRelation> GetAssignedData(DemandData demandData, DemandAnalysiser analysiser)
        {
            List<BaseDataRelation> resultRelationList = new List<BaseDataRelation>();
            // Outstanding quantity is total minus assigned minus temporarily assigned, e.g. 100 -
            // 30 - 20 = 50.
            decimal sourceQty= demandData.Qty - demandData.AssignQty - demandData.tempAssignQuantity;//采取的数量            

            if (sourceQty <= 0) return resultRelationList;       //如果剩余量小于等于0，直接跳过不做处理


            SupplyData reqObj = new SupplyData();
            // Gets a new id from GenerateIdHelper for DemandComposition; order code and line
            // number are left blank.
            reqObj.OrderId = analysiser.GenerateIdHelper.GetNewId<DemandComposition>();
            reqObj.OrderCode = "";
            reqObj.LineNo = "";
            reqObj.ItemId = demandData.ItemId;
            reqObj.ItemCode = demandData.ItemCode;
            reqObj.Qty = sourceQty;
            reqObj.AssignQty = 0;
            reqObj.Priority = demandData.Priority;
            reqObj.Delivery = demandData.Delivery;

            reqObj.SupplyType = DemandSupplyType.PurchaseDemand;
            // The project number carries the demand's order code.
            reqObj.ProjectNo = demandData.OrderCode;
            reqObj.CreateType = CreateType.NetCalculate;

            reqObj.tempAssignQuantity = sourceQty;   //分配前，先将临时分配数量分发出去，用于计算后面的需求数量
            // After this line, calling again for the same demand yields 100 - 30 - 70 = 0 and
            // returns an empty list.
            demandData.tempAssignQuantity += sourceQty; //需求临时分配量进来

            BaseDataRelation relation = analysiser.RelationPool.AddDataRelation(demandData, reqObj, reqObj.Qty, reqObj.Delivery); //添加订单关系
            resultRelationList.Add(relation);

            return resultRelationList;
        }
    }
}
