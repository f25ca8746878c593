/*
 * Converts plan loading rows (APLoadingData) into assignment jobs (AssignData), each holding one
 * AssignItemData per process-tech row. The single-order overload copies header fields from one row
 * and builds items from a separately supplied list. The list overload first groups rows by a
 * composite order key and builds one job per group. For each item it also applies a suggested
 * start and end window and a bottleneck flag taken from a process-tech lookup, and it sets the
 * assign marking on each job.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources.ProcessTechs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// 订单转换派工数据
    /// </summary>
    public static class APLoadingDataMaps
    {
        /// <summary>
        /// APLoadingData 转换 AssignData
        /// </summary>
        /// <param name="order"></param>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        public static AssignData ToAssignData(this APLoadingData order, List<APLoadingData> orderItems)
        {
            AssignData assignData = new AssignData();

            // The job ID is the product order ID, not the row ID, so jobs are identified by
            // product order.
            assignData.ID = order.ProductOrderId;
            assignData.ProductOrderId = order.ProductOrderId;
            assignData.ProductOrderCode = order.ProductOrderCode;
            assignData.ItemId = order.ItemId;
            assignData.CustomerId = order.CustomerId;
            assignData.Qty = order.Qty;
            assignData.Priority = order.Priority;
            assignData.TopOrderCode = order.TopOrderCode;
            assignData.TopOrderId = order.TopOrderId;
            assignData.RequireDelivery = order.RequireDelivery;
            assignData.PromiseDelivery = order.PromiseDelivery;
            assignData.RawMaterialDate = order.RawMaterialDate;
            assignData.ModelId = order.ModelId;
            assignData.OldFactoryId = order.FacotryId;
            // OldFactoryId comes from the row's FacotryId, while UseFactoryId below takes
            // AppointFactoryId, so the original factory and the appointed factory stay separate.
            assignData.OrderState = order.OrderState;
            assignData.UseFactoryId = order.AppointFactoryId;

            // Every row in orderItems becomes an item, whether or not its ProductOrderId matches
            // order; header values come only from order.
            foreach (APLoadingData processTech in orderItems)
            {
                // Here Amount is taken from the row's Qty and IsBottleneck from the row itself; no
                // suggested window, no NodeNumber and no assign marking is set, unlike the list
                // overload.
                AssignItemData assignItem = new AssignItemData()
                {
                    APID = Convert.ToDouble(processTech.ID),
                    ProcessTechOrderId = processTech.ProcessTechOrderId,
                    ProductOrderId = processTech.ProductOrderId,
                    ProcessTechOrderCode=processTech.ProcessTechOrderCode,
                    ProcessTechId = processTech.ProcessTechId,
                    ProcessTechTypeId = processTech.ProcessTechTypeId,
                    Amount = processTech.Qty,
                    ProcessRawMaterialDate = processTech.RawMaterialDate,
                    RequireDelivery=processTech.RequireDelivery,
                    PromiseDelivery = processTech.PromiseDelivery,
                    IsScheduling=processTech.IsScheduling,
                    NextProcessTechOrderId = processTech.NextProcessTechOrderId,
                    ProductRelation = processTech.ProductRelation,
                    IntervalDays = processTech.IntervalDays,
                    IsBottleneck=processTech.IsBottleneck,
                    ResourceGroupId = processTech.ResourceGroupId
                };
                assignData.AssignItemDatas.Add(assignItem);
            }
            return assignData;
        }

        /// <summary>
        /// List<APLoadingData> 转换 AssignData
        /// </summary>
        /// <param name="orders"></param>
        /// <returns></returns>
        public static List<AssignData> ToAssignData(this List<APLoadingData> orders, Dictionary<double, ProcessTech> DicProcessTech)
        {
            // Rows are grouped by an anonymous key whose value equality covers all seventeen
            // listed fields. Rows of one product order that differ in any of them, such as Qty or
            // SaleNo, become separate jobs with the same ID.
            List<AssignData> assignDatas = new List<AssignData>();
            //合单
            var dicAssignData = orders.GroupBy(p => new { p.ProductOrderId, p.ProductOrderCode, p.CustomerId, p.PromiseDelivery, p.RequireDelivery, p.ItemId, p.FacotryId, AppointFactoryId = p.AppointFactoryId, p.OrderType, p.ModelId, p.Qty, p.Priority, p.SaleNo, p.TopOrderCode, p.TopOrderId, p.RawMaterialDate,p.OrderState })
                .ToDictionary(x => x.Key, y => y.ToList());
            foreach (var key in dicAssignData.Keys)
            {
                AssignData assignData = new AssignData();
                // Header values are read from the group key, so they are shared by every row in
                // the group.
                assignData.ID = key.ProductOrderId;
                assignData.ProductOrderId = key.ProductOrderId;
                assignData.ProductOrderCode = key.ProductOrderCode;
                assignData.ItemId = key.ItemId;
                assignData.CustomerId = key.CustomerId;
                assignData.Qty = key.Qty;
                assignData.Priority = key.Priority;
                assignData.TopOrderCode = key.TopOrderCode;
                assignData.TopOrderId = key.TopOrderId;
                assignData.RequireDelivery = key.RequireDelivery;
                assignData.PromiseDelivery = key.PromiseDelivery;
                assignData.RawMaterialDate = key.RawMaterialDate;
                assignData.ModelId = key.ModelId;
                assignData.OldFactoryId = key.FacotryId;
                assignData.OrderState = key.OrderState;
                assignData.UseFactoryId = key.AppointFactoryId;


                // Each row of the group becomes one item. Amount here comes from the row's Amount,
                // not from its Qty.
                foreach (APLoadingData processTech in dicAssignData[key])
                {
                    AssignItemData assignItem = new AssignItemData()
                    {
                        APID = Convert.ToDouble(processTech.ID),
                        ProcessTechOrderId = processTech.ProcessTechOrderId,
                        ProductOrderId = processTech.ProductOrderId,
                        ProcessTechOrderCode = processTech.ProcessTechOrderCode,
                        ProcessTechId = processTech.ProcessTechId,
                        ProcessTechTypeId = processTech.ProcessTechTypeId,
                        ResourceGroupId = processTech.ResourceGroupId,
                        Amount = processTech.Amount,
                        ProcessRawMaterialDate = processTech.RawMaterialDate,
                        RequireDelivery = processTech.RequireDelivery,
                        PromiseDelivery = processTech.PromiseDelivery,
                        IsScheduling = processTech.IsScheduling,
                        NextProcessTechOrderId = processTech.NextProcessTechOrderId,
                        ProductRelation = processTech.ProductRelation,
                        IntervalDays = processTech.IntervalDays,
                        NodeNumber=processTech.NodeNumber
                    };
                    // The window is applied only when both ends are present; a row with only a
                    // start or only an end leaves it unset.
                    if (processTech.ProcessSuggestStart != null && processTech.ProcessSuggestEnd != null)
                        assignItem.SetSuggestValue(processTech.ProcessSuggestStart.Value, processTech.ProcessSuggestEnd.Value);
                    // The bottleneck flag comes from the lookup keyed by ProcessTechId rather than
                    // from the row. When the ID is missing, the item keeps its initial
                    // IsBottleneck value.
                    if (DicProcessTech.ContainsKey(processTech.ProcessTechId))
                        assignItem.IsBottleneck = DicProcessTech[processTech.ProcessTechId].IsBottleneck;
                    assignData.AssignItemDatas.Add(assignItem);
                }

                // Jobs built by this overload are marked true; OrdereGroupExpression later copies
                // AssignMarking from a merged job back onto its original orders.
                assignData.SetAssignMarking(true);
                assignDatas.Add(assignData);
            }
            return assignDatas;
        }
    }
}
