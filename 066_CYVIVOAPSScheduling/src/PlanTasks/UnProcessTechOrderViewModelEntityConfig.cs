/*
 * Maps the UnProcessTechOrderViewModel entity onto a query view over process tech orders, with no
 * table of its own. The join to ProductOrder is an inner join, so a process tech order without a
 * matching production order does not appear. The customer, item, process tech and resource group
 * joins are left joins, so a missing match leaves those columns null instead of dropping the row.
 * Some columns are repeated under two names: ItemId equals ProcessTechItemId, and ItemName and
 * SpecificationModel repeat the process item's name and specification.
 */
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.CSM.Customers;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 工序未开工视图模型
    /// </summary>
    internal class UnProcessTechOrderViewModelEntityConfig : EntityConfig<UnProcessTechOrderViewModel>
    {
        /// <summary>
        /// 默认配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // The view lists process tech orders joined to their production order and its
            // customer and combined item, their process item, process tech and resource group;
            // each order is one view row.
            Meta.MapView(() => DB.Query<ProcessTechOrder>("pto1")
                .Join<ProductOrder>((pt, prd) => pt.ProductOrderId == prd.Id)
                .LeftJoin<ProductOrder, Customer>((prd, cus) => prd.CustomerId == cus.Id)
                .LeftJoin<ProcessTechOrder, Item>("pti", (pt, pti) => pt.ProcessTechItemId == pti.Id)
                .LeftJoin<ProductOrder, Item>("ci", (prd, ci) => prd.CombinedItemId == ci.Id)
                .LeftJoin<ProcessTechOrder, ProcessTech>((pt, tech) => pt.ProcessTechId == tech.Id)
                .LeftJoin<ProcessTechOrder, ResourceGroup>((pt, rg) => pt.ResourceGroupId == rg.Id)
                .Select((pt, prd, cus, pti, ci, tech, rg) => new
                {
                    Id = pt.Id,
                    Code = pt.Code,
                    Qty = pt.Qty,
                    TopOrderId = pt.TopProcessTechOrderId,
                    IsStartNode = pt.IsStartNode,
                    IsEndNode = pt.IsEndNode,
                    MergeOrderAttr = pt.MergeOrderAttr,
                    TransferBatch = pt.TransferBatch,
                    BatchRatio = pt.BatchRatio,
                    TransportTime = pt.TransportTime,
                    RawMaterialDate = pt.RawMaterialDate,
                    CruxCompleteDate = pt.CruxCompleteDate,
                    ProductOrderId = pt.ProductOrderId,
                    ProductRelation = pt.ProductRelation,
                    NextProcessTechOrderId = pt.NextProcessTechOrderId,
                    NextSchedulingOrderId = pt.NextSchedulingOrderId,
                    ProcessTechId = pt.ProcessTechId,
                    ResourceGroupId = pt.ResourceGroupId,
                    ProcessTechRouteId = pt.ProcessTechRouteId,
                    ProcessTechItemId = pt.ProcessTechItemId,
                    ProcessTechItemCode = pti.Code,
                    ProcessTechItemName = pti.Name,
                    PtSpecificationModel = pti.SpecificationModel,
                    OrderState = pt.OrderState,
                    ProductOrderCode = prd.Code,
                    OrderQty = prd.Qty,
                    SaleNo = prd.SaleNo,
                    Priority = prd.Priority,
                    RequireDelivery = prd.RequireDelivery,
                    PromiseDelivery = prd.PromiseDelivery,
                    FactoryId = prd.FactoryId,
                    OrderType = prd.OrderType,
                    ReviewStatus = prd.ReviewStatus,
                    CombinedItemId = prd.CombinedItemId,
                    ComSpecificationModel = ci.SpecificationModel,
                    CombinedOrderCode = prd.CombinedOrderCode,
                    CustomerId = prd.CustomerId,
                    CustomerCode = cus.Code,
                    CustomerName = cus.Name,
                    ItemId = pt.ProcessTechItemId,
                    ItemName = pti.Name,
                    SpecificationModel = pti.SpecificationModel,
                    ProcessTechCode = tech.Code,
                    ProcessTechName = tech.Name,
                    ProcessTechTypeId = tech.ProcessTechTypeId,
                    AlgorithmMarking = tech.AlgorithmMarking,
                    ResourceGroupCode = rg.Code,
                    ResourceGroupName = rg.Name,
                    UnArrageQty = pt.UnArrageQty
                })).MapAllProperties();
            // GenerateStatus and GenerateMessage exist on the view model but have no source in the
            // query, so they are kept out of column mapping. They are never read from the view.
            Meta.DontMapColumn(Meta.Property(UnProcessTechOrderViewModel.GenerateStatusProperty));
            Meta.DontMapColumn(Meta.Property(UnProcessTechOrderViewModel.GenerateMessageProperty));
            // Rows are treated as a flat list, even though TopOrderId and NextProcessTechOrderId
            // link orders to each other.
            Meta.IsTreeEntity = false;
        }
    }
}
