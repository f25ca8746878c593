/*
 * Turns flat rows of unassigned process-tech orders into a two-level structure: one AssignData per
 * distinct product order, with one AssignItemData for each row under it. ToAssignDatas groups the
 * rows by their order-level fields and copies the group key onto the header. It then fills in item
 * model, customer and factory names from the lookup dictionaries held by the UIDataCreator. Each
 * row, together with a TempAssignData carrying the group key, is passed to ToAssignItemData, which
 * copies the per-process fields and adds process-tech and process-tech-type details from the same
 * creator. Lookups that miss leave the related fields at their defaults rather than failing.
 */
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    public static class APUnAssignOrderMaps
    {

        /// <summary>
        /// 将 APUnAssignOrderViewModel 对象集合转换为 AssignData 集合
        /// </summary>
        public static List<AssignData> ToAssignDatas(this List<APUnAssignOrderViewModel> orderItems, UIDataCreator uiDatacreator)
        {
            // The list is created up front, so a null creator, a null list or an empty list all
            // return an empty list rather than null.
            var assignDatas = new List<AssignData>();

            if (uiDatacreator != null && orderItems != null && orderItems.Count > 0)
            {
                // Rows are grouped by the whole set of order-level fields, not by ProductOrderId
                // alone. Three rows that share all nineteen values give one AssignData with three
                // items. Two rows with the same ProductOrderId but a different OrderQty give two
                // AssignData objects that both carry that ID.
                var orderGroupings = orderItems.GroupBy(p => new
                {
                    p.ProductOrderId,
                    p.ProductOrderCode,
                    p.CustomerId,
                    p.OrderArea,
                    p.PromiseDelivery,
                    p.RequireDelivery,
                    p.ItemId,
                    p.UseFactoryId,
                    p.ProcessTechRouteId,
                    p.OrderQty,
                    p.Priority,
                    p.SaleNo,
                    p.TopOrderId,
                    p.TopOrderCode,
                    p.RelevantCode,
                    p.OrderRawMaterialDate,
                    p.OrderState,
                    p.OrderGroup,
                    p.ProductOrderItemCode
                });

                foreach (var orderGroupItem in orderGroupings)
                {
                    // The group is materialised once, so the item loop below enumerates a list.
                    var unTOItems = orderGroupItem.ToList();
                    AssignData assignData = new AssignData();

                    // ID and ProductOrderId both take the product order id, so a header is
                    // identified by its order.
                    assignData.ID = orderGroupItem.Key.ProductOrderId;
                    assignData.ProductOrderId = orderGroupItem.Key.ProductOrderId;
                    assignData.ProductOrderCode = orderGroupItem.Key.ProductOrderCode;
                    assignData.ItemId = orderGroupItem.Key.ItemId;
                    // ItemCode comes from ProductOrderItemCode, which is part of the grouping key
                    // but is not carried on TempAssignData.
                    assignData.ItemCode = orderGroupItem.Key.ProductOrderItemCode;

                    // ModelId stays unset when the item is not in DicSimpleItemInfo, and the
                    // HasValue check below then skips the model-name lookup.
                    if (uiDatacreator.DicSimpleItemInfo.ContainsKey(assignData.ItemId))
                    {
                        assignData.ModelId = uiDatacreator.DicSimpleItemInfo[assignData.ItemId].ModelId;
                    }

                    if (assignData.ModelId.HasValue && uiDatacreator.DicProductModel.ContainsKey(assignData.ModelId.Value))
                        assignData.ProductModelName = uiDatacreator.DicProductModel[assignData.ModelId.Value].Name;

                    assignData.CustomerId = orderGroupItem.Key.CustomerId;
                    // The customer dictionary is keyed by double, hence the cast; an unknown
                    // customer leaves CustomerName and CustomerCode unset.
                    if (uiDatacreator.DicCustomer.ContainsKey((double)assignData.CustomerId))
                    {
                        assignData.CustomerName = uiDatacreator.DicCustomer[(double)assignData.CustomerId].Name;
                        assignData.CustomerCode = uiDatacreator.DicCustomer[(double)assignData.CustomerId].Code;
                    }

                    assignData.OrderArea = orderGroupItem.Key.OrderArea;
                    assignData.Qty = orderGroupItem.Key.OrderQty;
                    assignData.Priority = orderGroupItem.Key.Priority;
                    assignData.SaleNo = orderGroupItem.Key.SaleNo;
                    assignData.TopOrderId = orderGroupItem.Key.TopOrderId;
                    assignData.TopOrderCode = orderGroupItem.Key.TopOrderCode;
                    assignData.RequireDelivery = orderGroupItem.Key.RequireDelivery;
                    assignData.PromiseDelivery = orderGroupItem.Key.PromiseDelivery;
                    assignData.RawMaterialDate = orderGroupItem.Key.OrderRawMaterialDate;
                    assignData.RelevantCode = orderGroupItem.Key.RelevantCode;
                    // The header stores OrderState as its integer value.
                    assignData.OrderState = (int)orderGroupItem.Key.OrderState;
                    assignData.UseFactoryId = orderGroupItem.Key.UseFactoryId;
                    // The factory name is looked up only when a factory is specified; a missing id
                    // or an unknown factory leaves UseFactoryName unset.
                    if (assignData.UseFactoryId.HasValue && uiDatacreator.DicEnterprise.ContainsKey((double)assignData.UseFactoryId))
                        assignData.UseFactoryName = uiDatacreator.DicEnterprise[(double)assignData.UseFactoryId].Name;
                    assignData.OrderGroup = orderGroupItem.Key.OrderGroup;
                    assignData.ProcessTechRouteId = orderGroupItem.Key.ProcessTechRouteId;

                    foreach (var unpTOrder in unTOItems)
                    {
                        // TempAssignData only bundles the group key for ToAssignItemData, which
                        // reads just ProductOrderId, RequireDelivery and PromiseDelivery from it;
                        // the other fields copied here are not read there.
                        var tmpAssignData = new TempAssignData
                        {
                            ProductOrderId = orderGroupItem.Key.ProductOrderId,
                            ProductOrderCode = orderGroupItem.Key.ProductOrderCode,
                            CustomerId = orderGroupItem.Key.CustomerId,
                            OrderArea = orderGroupItem.Key.OrderArea,
                            PromiseDelivery = orderGroupItem.Key.PromiseDelivery,
                            RequireDelivery = orderGroupItem.Key.RequireDelivery,
                            ItemId = orderGroupItem.Key.ItemId,
                            UseFactoryId = orderGroupItem.Key.UseFactoryId,
                            ProcessTechRouteId = orderGroupItem.Key.ProcessTechRouteId,
                            OrderQty = orderGroupItem.Key.OrderQty,
                            Priority = orderGroupItem.Key.Priority,
                            SaleNo = orderGroupItem.Key.SaleNo,
                            TopOrderId = orderGroupItem.Key.TopOrderId,
                            TopOrderCode = orderGroupItem.Key.TopOrderCode,
                            RelevantCode = orderGroupItem.Key.RelevantCode,
                            OrderRawMaterialDate = orderGroupItem.Key.OrderRawMaterialDate,
                            OrderState = orderGroupItem.Key.OrderState,
                            OrderGroup = orderGroupItem.Key.OrderGroup
                        };
                        var assignItemData = ToAssignItemData(tmpAssignData, unpTOrder, uiDatacreator);
                        // GroupBy keeps the input order within each group, so items are appended
                        // in the order their rows appear in orderItems.
                        assignData.AssignItemDatas.Add(assignItemData);
                    }

                    assignDatas.Add(assignData);
                }
            }
            return assignDatas;
        }

        /// <summary>
        /// 将 APUnAssignOrderViewModel 对象转换为 AssignItemData
        /// </summary>
        private static AssignItemData ToAssignItemData(TempAssignData tmpAssignData, APUnAssignOrderViewModel unPTOrder, UIDataCreator uiDatacreator)
        {
            // Per-row fields such as Id, Code, Qty, IsLocked, UnArrageQty and the raw material
            // date come from the row itself. The delivery dates come from the group key, so every
            // item of one header shares that header's dates.
            var assignItemData = new AssignItemData
            {
                NodeNumber = unPTOrder.NodeNumber,
                ProcessTechOrderId = unPTOrder.Id,
                ProductOrderId = tmpAssignData.ProductOrderId,
                ProcessTechOrderCode = unPTOrder.Code,
                ProcessTechId = unPTOrder.ProcessTechId,
                ProcessItemId = unPTOrder.ProcessTechItemId,
                Amount = unPTOrder.Qty,
                IsLocked = unPTOrder.IsLocked,
                UnArrageQty = unPTOrder.UnArrageQty,
                ProcessRawMaterialDate = unPTOrder.RawMaterialDate,
                RequireDelivery = tmpAssignData.RequireDelivery,
                PromiseDelivery = tmpAssignData.PromiseDelivery,
                NextProcessTechOrderId = unPTOrder.NextProcessTechOrderId,
                NextSchedulingOrderCode = unPTOrder.NextSchedulingOrderCode,
                ProductRelation = unPTOrder.ProductRelation,
                IntervalDays = unPTOrder.IntervalDays
            };

            ProcessTechInfo processTechInfo = null;
            // When the process tech is unknown, its code, name, flags and type id stay at their
            // defaults, and the type lookup is skipped.
            if (uiDatacreator.DicProcessTechInfo.TryGetValue(assignItemData.ProcessTechId, out processTechInfo))
            {
                assignItemData.ProcessTechCode = processTechInfo.Code;
                assignItemData.ProcessTechName = processTechInfo.Name;
                assignItemData.IsBottleneck = processTechInfo.IsBottleneck;
                assignItemData.IsScheduling = processTechInfo.IsScheduling;
                assignItemData.ProcessTechTypeId = processTechInfo.ProcessTechTypeId;
                Resources.ProcessTechTypes.ProcessTechType processTechType = null;
                // The type lookup uses the ProcessTechTypeId just copied from the process tech, so
                // it can run only after that lookup succeeds.
                if (uiDatacreator.DicProcessTechType.TryGetValue(assignItemData.ProcessTechTypeId, out processTechType))
                {
                    assignItemData.ProcessTechTypeCode = processTechType.Code;
                    assignItemData.ProcessTechTypeName = processTechType.Name;
                }
            }
            // The caller, ToAssignDatas, adds this new item to the header's AssignItemDatas.
            return assignItemData;
        }

        /// <summary>
        /// 临时分配数据 只为构建 AssignData 方便
        /// </summary>
        private class TempAssignData
        {
            /// <summary>
            /// 生产订单标识
            /// </summary>
            public double ProductOrderId { get; set; }

            /// <summary>
            /// 生产订单编码
            /// </summary>
            public string ProductOrderCode { get; set; }

            /// <summary>
            /// 客户标识
            /// </summary>
            public double CustomerId { get; set; }

            /// <summary>
            /// 订单区域
            /// </summary>
            public string OrderArea { get; set; }

            /// <summary>
            /// 承诺交货时间
            /// </summary>
            public DateTime PromiseDelivery { get; set; }

            /// <summary>
            /// 要求交货时间
            /// </summary>
            public DateTime RequireDelivery { get; set; }


            /// <summary>
            /// 项目标识
            /// </summary>
            public double ItemId { get; set; }

            /// <summary>
            /// 指定使用工厂
            /// </summary>
            public double? UseFactoryId { get; set; }

            /// <summary>
            /// 工艺路线
            /// </summary>
            public double ProcessTechRouteId { get; set; }

            /// <summary>
            /// 订单数量
            /// </summary>
            public decimal OrderQty { get; set; }

            /// <summary>
            /// 优先级
            /// </summary>
            public int Priority { get; set; }


            /// <summary>
            /// 销售单号
            /// </summary>
            public string SaleNo { get; set; }

            /// <summary>
            /// 主生产订单标识
            /// </summary>
            public double? TopOrderId { get; set; }

            /// <summary>
            /// 主生产订单编码
            /// </summary>
            public string TopOrderCode { get; set; }


            /// <summary>
            /// 订单相关
            /// </summary>
            public string RelevantCode { get; set; }

            /// <summary>
            /// 订单原料日期
            /// </summary>
            public DateTime? OrderRawMaterialDate { get; set; }

            /// <summary>
            /// 需要的订单状态
            /// </summary>
            public ProcessTechOrderState OrderState { get; set; }

            /// <summary>
            /// 订单组
            /// </summary>
            public string OrderGroup { get; set; }
        }
    }
}
