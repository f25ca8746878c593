/*
 * Builds one AssignData header from an OrderPlan and adds an AssignItemData for every plan in the
 * supplied list. An item is flagged as a bottleneck when the process-tech dictionary says its
 * process tech is one. The header is then passed true to SetAssignMarking, whereas
 * ProcessTechOrderMaps passes false for its headers.
 */
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Items;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    public static class OrderPlanMaps
    {
        /// <summary>
        /// 生产订单排产对象转换为 新的接口对象。
        /// </summary>
        public static AssignData ToAssignData(this OrderPlan order, List<OrderPlan> orderItems, Dictionary<double, ProcessTech> DicProcessTech)
        {
            var newData = new AssignData();
            newData.ID = order.ProductOrderId;
            newData.ProductOrderId = order.ProductOrderId;
            newData.ProductOrderCode = order.Code;
            newData.CustomerName = order.CustomerName;
            newData.Qty = order.Qty;

            newData.Priority = order.Priority;
            newData.TopOrderCode = order.TopOrderCode;
            newData.RequireDelivery = order.RequireDelivery;
            newData.PromiseDelivery = order.PromiseDelivery;
            newData.RawMaterialDate = order.RawMaterialDate;
            newData.ProductModelName = order.ProductModel;
            newData.ModelId = order.ProductModelId;
            newData.OldFactoryId = order.FacotryId;
            newData.OldFactoryName = order.FacotryName;
            newData.OrderState = (int)order.ProductOrderState;

            // Every entry of orderItems becomes an item of this header, and the list is not
            // filtered by ProductOrderId, so the caller must pass only the plans that belong to
            // this order.
            foreach (var item in orderItems)
            {
                var toitem = new AssignItemData
                {
                    APID = Convert.ToDouble(item.LoadingDataId),
                    ProcessTechOrderId = item.OrderId,
                    ProductOrderId = item.ProductOrderId,
                    ProcessTechOrderCode = item.Code,
                    ProcessTechId = item.ProcessTechId,
                    ProcessTechTypeId = item.ProcessTechTypeId,
                    Amount = item.Qty,
                    ProcessRawMaterialDate = item.RawMaterialDate,
                    RequireDelivery = item.RequireDelivery,
                    PromiseDelivery = item.PromiseDelivery,
                    IsScheduling = item.IsScheduling,
                    NextProcessTechOrderId = item.NextProcessTechOrderId,
                    ProductRelation = item.ProductRelation,
                    NodeNumber = item.NodeNumber,
                    ResourceGroupId = item.ResourceGroupId
                };

                // IsBottleneck stays at its default when the process tech is missing from the
                // dictionary.
                if (DicProcessTech.ContainsKey(item.ProcessTechId))
                    toitem.IsBottleneck = DicProcessTech[item.ProcessTechId].IsBottleneck;

                newData.AssignItemDatas.Add(toitem);
            }
            newData.SetAssignMarking(true);
            return newData;
        }
    }
}
