/*
 * Converts a map of product orders to their process-tech orders into AssignData headers, one per
 * key, each holding one AssignItemData per process-tech order. Header fields come from the product
 * order and its navigation properties, and item fields come from each process-tech order. The
 * bottleneck flag, name and code come from the supplied process-tech dictionary. Every item is
 * marked as scheduling, and every header is passed false to SetAssignMarking.
 */
using CYVIVO.Resources;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Resources.ProcessTechs;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    public static class ProcessTechOrderMaps
    {
        /// <summary>
        /// 工序订单对象转换为 新的接口对象。
        /// </summary>
        public static List<CYVIVO.APS.AdvancePlan.Simulations.Assign.Data.AssignData> ToAssignDatas(this Dictionary<ProductOrder, List<ProcessTechOrder>> orders,
            Dictionary<double, ProcessTech> DicProcessTech
            )
        {
            var datas = new List<CYVIVO.APS.AdvancePlan.Simulations.Assign.Data.AssignData>();
            ProductOrder productOrder;
            // The keys are walked with an explicit enumerator and the dictionary is then indexed
            // with each key, so the output follows the dictionary's key enumeration order.
            IEnumerator<ProductOrder> item = orders.Keys.GetEnumerator();
            while (item.MoveNext())
            {
                productOrder = item.Current;

                var newData = new CYVIVO.APS.AdvancePlan.Simulations.Assign.Data.AssignData();
                newData.ID = productOrder.Id;
                newData.ProductOrderId = productOrder.Id;
                newData.ProductOrderCode = productOrder.Code;
                // Null-conditional access leaves CustomerName, TopOrderCode, ModelId and
                // UseFactoryName null, rather than throwing, when the customer, top order, item or
                // appointed factory is not loaded.
                newData.CustomerName = productOrder.Customer?.Name;
                newData.Qty = productOrder.Qty;

                newData.Priority = productOrder.Priority;
                newData.TopOrderCode = productOrder.TopOrder?.Code;
                newData.RequireDelivery = productOrder.RequireDelivery;
                newData.PromiseDelivery = productOrder.PromiseDelivery;
                newData.RawMaterialDate = productOrder.RawMaterialDate;
                newData.ProductModelName = productOrder.ProductModelName;
                newData.ModelId = productOrder.Item?.ModelId;

                newData.UseFactoryId = productOrder.AppointFactoryId;
                newData.UseFactoryName = productOrder.AppointFactory?.Name;

                newData.OrderState = (int)productOrder.OrderState;
                var processTechOrders = orders[productOrder];
                foreach (var processTechOrderItem in processTechOrders)
                {
                    // ProcessTechTypeId is read through the ProcessTech navigation property with
                    // no null check, so every process-tech order must have its ProcessTech loaded.
                    // The delivery dates come from the product order, not from the process-tech
                    // order.
                    var toitem = new CYVIVO.APS.AdvancePlan.Simulations.Assign.Data.AssignItemData
                    {
                        ProcessTechOrderId = processTechOrderItem.Id,
                        ProductOrderId = processTechOrderItem.ProductOrderId,
                        ProcessTechOrderCode = processTechOrderItem.Code,
                        ProcessTechId = processTechOrderItem.ProcessTechId,
                        ProcessTechTypeId = processTechOrderItem.ProcessTech.ProcessTechTypeId,
                        Amount = processTechOrderItem.Qty,
                        ProcessRawMaterialDate = processTechOrderItem.RawMaterialDate,
                        RequireDelivery = productOrder.RequireDelivery,
                        PromiseDelivery = productOrder.PromiseDelivery,
                        IsScheduling = true,
                        NextProcessTechOrderId = processTechOrderItem.NextProcessTechOrderId,
                        ProductRelation = processTechOrderItem.ProductRelation
                    };

                    // The name, code and bottleneck flag are filled only when the process tech is
                    // in the dictionary; otherwise they stay at their defaults.
                    if (DicProcessTech.ContainsKey(processTechOrderItem.ProcessTechId))
                    {
                        toitem.IsBottleneck = DicProcessTech[processTechOrderItem.ProcessTechId].IsBottleneck;
                        toitem.ProcessTechName = DicProcessTech[processTechOrderItem.ProcessTechId].Name;
                        toitem.ProcessTechCode = DicProcessTech[processTechOrderItem.ProcessTechId].Code;
                    }

                    newData.AssignItemDatas.Add(toitem);
                }

                newData.SetAssignMarking(false);
                datas.Add(newData);
            }
            return datas;
        }
    }
}
