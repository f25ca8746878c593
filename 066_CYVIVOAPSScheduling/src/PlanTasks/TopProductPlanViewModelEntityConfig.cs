/*
 * Builds the query behind TopProductPlanViewModel. It walks from each plan task through its detail
 * records and their process tech orders to the product orders, and returns one row per distinct
 * combination of plan task, product order and top order.
 */
using System;
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// ConfigMeta maps the entity onto a query rather than a table and marks it as not a tree.
    /// </summary>
    internal class TopProductPlanViewModelEntityConfig : EntityConfig<TopProductPlanViewModel>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // The query is wrapped in a Func handed to MapView, so it is only built when the
            // mapping invokes the delegate.
            Func<IQuery> getData = () =>
            {
                // Detail rows repeat each plan task. For example, a task with three details whose
                // orders belong to product orders A, A and B becomes two rows after grouping on
                // all three selected columns.
                return DB.Query<PlanTask>("z1")
                    .Join<PlanTaskDetail/*排产记录*/>("z2", (a, b) => a.Id == b.PlanTaskId)
                    .Join<PlanTaskDetail, ProcessTechOrder/*工艺工单*/>("z3", (c, d) => c.ProcessTechTaskId == d.Id)
                    .Join<ProcessTechOrder, ProductOrder>("z4", (e, f) => e.ProductOrderId == f.Id)
                    .Select<ProductOrder>((t1, t4) => new
                    {
                        Id = t1.Id,/*任务计划id*/
                        Product_Order_Id = t4.Id,
                        Top_Order_Id = t4.TopOrderId
                    })
                    .GroupBy<ProductOrder>((t1, t4) => new
                    {
                        Id = t1.Id,/*任务计划id*/
                        Product_Order_Id = t4.Id,
                        Top_Order_Id = t4.TopOrderId
                    }).ToQuery();
            };
            // 映射视图，一对一映射
            this.Meta.MapView(getData).MapAllProperties();
            // 不是树结构
            Meta.IsTreeEntity = false;
        }
    }
}
