/*
 * Describes APPoLoadingViewModel as a read-only view over a joined query rather than a single
 * table. Each production order item is paired with its process tech orders, the process tech and
 * item of each, and the item's top-level order. The result is one row per process tech order, with
 * order-level and process-level fields side by side.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
namespace CYVIVO.APS.AdvancePlan.Simulations
{
    
    class APPoLoadingViewModelEntityConfig : EntityConfig<APPoLoadingViewModel>
    {
        /// <summary>
        /// Builds the view query as a factory delegate, then hands it to the metadata so every
        /// property is mapped from that view.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Inner joins to r2 and r4 drop order items that have no process tech order, and
            // process tech orders whose process tech is missing. Left joins to r3 and r6 keep
            // those rows but leave Process_Model_Id or Top_Order_Code null. Id and
            // Process_Tech_Order_Id both come from r2.Id, so an order item with three process tech
            // orders yields three rows, each with a distinct key.
            Func<CYVIVO.Domain.Query.IQuery> q = () => DB.Query<CYVIVO.APS.ProductionOrders.ProductOrderItemViewModel>("r1")
                .Join<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>("r2", (a, b) => a.Id == b.ProductOrderId)
                .LeftJoin<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Items.Item>("r3", (c, d) => c.ProcessTechItemId == d.Id)
                .Join<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Resources.ProcessTechs.ProcessTech>("r4", (e, f) => e.ProcessTechId == f.Id)
                .LeftJoin<CYVIVO.APS.ProductionOrders.ProductOrderItemViewModel, CYVIVO.APS.ProductionOrders.ProductOrder>("r6", (m, n) => m.TopOrderId == n.Id)
                .Select<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder, CYVIVO.Items.Item, CYVIVO.Resources.ProcessTechs.ProcessTech, CYVIVO.APS.ProductionOrders.ProductOrder>((r1, r2, r3, r4, r6) => new
                {
                    Id = r2.Id,
                    Product_Order_Id = r1.Id,
                    Product_Order_Code = r1.Code,
                    Sale_No = r1.SaleNo,
                    Item_Id = r1.ItemId,
                    Model_Id = r1.ModelId,
                    Customer_Id = r1.CustomerId,
                    Qty = r1.Qty,
                    Order_State = r1.OrderState,
                    Suggest_Start = r1.SuggestStart,
                    Suggest_End = r1.SuggestEnd,
                    Raw_Material_Date = r1.RawMaterialDate,
                    Require_Delivery = r1.RequireDelivery,
                    Promise_Delivery = r1.PromiseDelivery,
                    Priority = r1.Priority,
                    Assign_Basis = r1.AssignBasis,
                    Top_Order_Id = r1.TopOrderId,
                    Top_Order_Code = r6.Code,
                    Factory_Id = r1.FactoryId,
                    Appoint_Factory_Id = r1.AppointFactoryId,
                    Review_Status = r1.ReviewStatus,
                    Order_Type = r1.OrderType,
                    Real_Status = r1.RealStatus,
                    Is_Locked = r1.IsLocked,
                    Arrival_Date = r1.ArrivalDate,
                    Process_Tech_Order_Id = r2.Id,
                    Process_Item_Id = r2.ProcessTechItemId,
                    Process_Model_Id = r3.ModelId,
                    Process_Tech_Type_Id = r4.ProcessTechTypeId,
                    Process_Tech_Id = r2.ProcessTechId,
                    Process_Tech_Order_Code = r2.Code,
                    Amount = r2.Qty,
                    Resource_Group_Id = r2.ResourceGroupId,
                    Process_Order_State = r2.OrderState,
                    Process_Suggest_Start = r2.SuggestStart,
                    Process_Suggest_End = r2.SuggestEnd,
                    Process_Raw_Material_Date = r2.RawMaterialDate,
                    Crux_Complete_Date = r2.CruxCompleteDate,
                    Next_Process_Tech_Order_Id = r2.NextProcessTechOrderId,
                    Product_Relation = r2.ProductRelation,
                    Node_Number = r2.NodeNumber,
                    Interval_Days = r2.IntervalDays,
                    Is_Bottleneck = r4.IsBottleneck
                })
                .ToQuery();
            // Properties are mapped from the columns projected above, so adding a view field needs
            // a matching projection here.
            Meta.MapView(q).MapAllProperties();
            // Rows are treated as a flat list even though Next_Process_Tech_Order_Id links process
            // tech orders to each other.
            Meta.IsTreeEntity = false;
        }
    }
}
