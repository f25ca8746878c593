/*
 * Flattens one AssignData header and its items into APLoadingData records, one record per item.
 * Each record combines order-level fields from the header with the process-level fields and
 * suggested times of its item. A record takes its ID from the item's APID when present and
 * generates one otherwise. That ID is then written back to the item, so later calls map the same
 * item to the same ID.
 */
using CYVIVO.Resources;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.SubResources;
using CYVIVO.Resources.ProcessTechs;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    public static class AssignDataMaps
    {
        /// <summary>
        /// Any exception during mapping is propagated to the caller, so a failure is not
        /// mistaken for an order with no items.
        /// </summary>
        public static List<APLoadingData> ToAPLoadingDatas(this Data.AssignData order)
        {
            try
            {
                var loadingDatas = new List<APLoadingData>();
                foreach (var assignitem in order.AssignItemDatas)
                {
                    // Header fields such as dates, priority, quantity, factory and suggested start
                    // and end are repeated on every record of the order. AssignFactoryId is cast
                    // to double, so the header needs an assigned factory before this runs, because
                    // a null value makes the cast throw. AppointFactoryId falls back to 0 when no
                    // factory is specified.
                    var loadingData = new APLoadingData
                    {
                        ItemId = order.ItemId,
                        OrderState = order.OrderState,
                        OrderType = order.OrderType,
                        PromiseDelivery = order.PromiseDelivery,
                        ProductOrderCode = order.ProductOrderCode,
                        ProcessTechOrderId = assignitem.ProcessTechOrderId,
                        ProcessTechOrderCode = assignitem.ProcessTechOrderCode,
                        ProductOrderId = order.ProductOrderId,
                        ProductRelation = assignitem.ProductRelation,
                        RequireDelivery = assignitem.RequireDelivery,
                        RawMaterialDate = order.RawMaterialDate,
                        ProcessRawMaterialDate = assignitem.ProcessRawMaterialDate,
                        NextProcessTechOrderId = assignitem.NextProcessTechOrderId,
                        Priority = order.Priority,
                        Qty = order.Qty,
                        TopOrderCode = order.TopOrderCode,
                        TopOrderId = order.TopOrderId,
                        ModelId = order.ModelId,
                        ProcessTechTypeId = assignitem.ProcessTechTypeId,
                        ProcessTechId = assignitem.ProcessTechId,
                        Amount = assignitem.Amount,
                        
                        ProcessSuggestStart = assignitem.AssignProcessTechStartTime,
                        ProcessSuggestEnd = assignitem.AssignProcessTechEndTime,
                        FacotryId = (double)order.AssignFactoryId,
                        SuggestStart = order.AssignStartTime,
                        SuggestEnd = order.AssignEndTime,
                        ResID = assignitem.DefaultFacilityId,
                        AssignBasis = order.AssignBasis,
                        IntervalDays = assignitem.IntervalDays,
                        AppointFactoryId = order.UseFactoryId ?? 0,
                        NodeNumber = assignitem.NodeNumber,
                        IsBottleneck = assignitem.IsBottleneck,
                        SaleNo = order.SaleNo
                    };
                    // Reusing APID keeps a record's identity stable across repeated conversions;
                    // GenerateID runs only for items that have not been converted before.
                    if (assignitem.APID == null)
                        loadingData.GenerateID();
                    else
                        loadingData.ID = (double)assignitem.APID;
                    // LoadingDetails and ResourceGroupId are overwritten only when the item
                    // carries a value; otherwise the record keeps its own defaults.
                    if (assignitem.LoadingDetails != null)
                        loadingData.LoadingDetails = assignitem.LoadingDetails;
                    if (assignitem.ResourceGroupId != null)
                        loadingData.ResourceGroupId = assignitem.ResourceGroupId;
                    // The initializer does not set OrderGroup, so when the record's own value is
                    // empty the product order code serves as the group.
                    if (loadingData.OrderGroup.IsNullOrEmpty())
                        loadingData.OrderGroup = loadingData.ProductOrderCode;
                    // Writing the ID back changes the input item, and this is what makes a second
                    // call return the same IDs.
                    assignitem.APID = loadingData.ID;
                    loadingDatas.Add(loadingData);
                }
                return loadingDatas;
            }
            catch
            {
                throw;
            }
        }
    }
}
