/*
 * Maps the daily schedule view model onto a read-only query instead of its own table. The query
 * joins approved production orders to their process tech routes, items, stage orders and process
 * techs. The view takes its identity from the stage order id. Id and Process_Tech_Order_Id carry
 * the same value, and Qty and Plan_Qty both start from the stage order quantity.
 */
namespace CYVIVO.APS.AdvancePlan.ApDailySchedules.ViewModels
{
    using CYVIVO.APS.ProcessTechOrders;
    using CYVIVO.APS.ProcessTechRoutes;
    using CYVIVO.APS.ProductionOrders;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Query;
    using CYVIVO.MetaModel;
    using CYVIVO.Resources.ProcessTechs;
    using System;
    using CYVIVO.APS.Common.AdvancePlans;

    /// <summary>
    /// Applies only to ApDailyScheduleViewModel. The framework calls ConfigMeta to set up the
    /// metadata for that type.
    /// </summary>
    internal class ApDailyScheduleViewModelEntityConfig : EntityConfig<ApDailyScheduleViewModel>
    {
        /// <summary>
        /// The query is wrapped in a Func, so it is built only when MapView calls it.
        /// </summary>
        protected override void ConfigMeta()
        {
            // The view yields one row per stage order of each approved production order, keyed by
            // the stage order id; an approved order with no stage orders yields no row, because
            // the stage orders are inner-joined.
            Func<IQuery> sourceViewMeta = () => DB.Query<ProductOrder>("prod")
               .LeftJoin<ProcessTechRoute>("techroute", (x, y) => x.ProcessTechRouteId == y.Id)
               .LeftJoin<CYVIVO.Items.Item>("item", (x, y) => x.ItemId == y.Id)
               .Join<ProcessTechOrder>("techorder", (x, y) => x.Id == y.ProductOrderId)
               .LeftJoin<ProcessTechOrder, ProcessTech>("tech", (x, y) => x.ProcessTechId == y.Id)
               .Where(p => (int)p.ReviewStatus == (int)ReviewStatus.Approved)
               .Select((prod, techroute, item, techorder, tech) => new
               {
                   Id = techorder.Id,
                   Product_Order_Id = prod.Id,
                   Item_Id = prod.ItemId,
                   Process_Tech_Route_Id = prod.ProcessTechRouteId,
                   Customer_Id = prod.CustomerId,
                   Require_Delivery = prod.RequireDelivery,
                   Promise_Delivery = prod.PromiseDelivery,
                   Suggest_Start = techorder.SuggestStart,
                   Suggest_End = techorder.SuggestEnd,
                   Process_Tech_Order_Id = techorder.Id,
                   Qty = techorder.Qty,
                   Plan_Qty = techorder.Qty,
                   Process_Tech_Id = techorder.ProcessTechId,
               })
               .ToQuery();

            // The view model's properties are mapped onto the projected columns of this query.
            this.Meta.MapView(sourceViewMeta).MapAllProperties();
            //设置是否树形结构
            this.Meta.IsTreeEntity = false;
        }
    }
}
