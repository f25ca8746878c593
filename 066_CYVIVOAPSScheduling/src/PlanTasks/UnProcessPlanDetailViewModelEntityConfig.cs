/*
 * Defines the query behind UnProcessPlanDetailViewModel. It keeps the process tech orders that are
 * suspended or not yet scheduled, joins each one to its product order to pick up the delivery
 * dates, and sorts the result by factory promise date.
 */
using System;
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class UnProcessPlanDetailViewModelEntityConfig : EntityConfig<UnProcessPlanDetailViewModel>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapView receives the delegate, not a finished query, in the same way as the other
            // view configurations.
            Func<IQuery> getData = () =>
            {
                // Both the Suspend and the NotScheduling state pass the filter. The anonymous
                // type's member names match the entity's property names for MapAllProperties.
                // ArrangeQty is derived here rather than stored.
                return DB.Query<ProcessTechOrder>("z0")
                    .Where(p => p.OrderState == ProcessTechOrderState.Suspend
                    || p.OrderState == ProcessTechOrderState.NotScheduling)
                    .Join<ProcessTechOrder, ProductOrder>("z1", (p, q) => p.ProductOrderId == q.Id)
                    .Select<ProductOrder>((t1, t2) => new
                    {
                        Id = t1.Id,
                        ProcessTechOrderId = t1.Id,
                        OrderState = t1.OrderState,
                        RequireDelivery = t2.RequireDelivery,
                        PromiseDelivery = t2.PromiseDelivery,
                        Qty = t1.Qty,
                        ArrangeQty = t1.Qty - t1.UnArrageQty
                    })
                    .OrderBy(p => p.PromiseDelivery)
                    .ToQuery();
            };
            // 映射视图，一对一映射
            this.Meta.MapView(getData).MapAllProperties();
            // 不是树结构
            Meta.IsTreeEntity = false;
        }
    }
}
