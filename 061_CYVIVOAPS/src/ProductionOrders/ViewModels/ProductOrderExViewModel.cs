/*
 * Builds a read-only view that gives each production order's Id and Qty along with a count of its
 * process tech orders. The config class supplies the query as a deferred function. That function
 * joins ProductOrder to ProcessTechOrder on ProductOrderId, groups by order Id and Qty, and counts
 * the rows. MapView then binds the columns to the managed properties.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    [Serializable]
    [RootEntity]

    public class ProductOrderExViewModel : Entity<double>
    {

        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        public static readonly Property<decimal> QtyProperty =
            P<ProductOrderExViewModel>.Register(e => e.Qty);


        /// <summary>
        /// 手写关联级联树COUNT
        /// </summary>
        public int RouteNodeCount
        {
            get { return this.GetProperty(RouteNodeCountProperty); }
            set { this.SetProperty(RouteNodeCountProperty, value); }
        }
        public static readonly Property<int> RouteNodeCountProperty =
            P<ProductOrderExViewModel>.Register(e => e.RouteNodeCount);

    }

    internal class ProductOrderExViewModelEntityConfig : EntityConfig<ProductOrderExViewModel>
    {
        protected override void ConfigMeta()
        {
            // Example: an order joined to three process tech order rows yields one row with
            // Route_Node_Count 3. Qty must sit in the grouping so that it can be selected beside
            // the count.
            Func<CYVIVO.Domain.Query.IQuery> __query = () => DB.Query<CYVIVO.APS.ProductionOrders.ProductOrder>("a1")
				.Join<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>("a4",(c,d)=> c.Id == d.ProductOrderId)
				.Select(pt1 => new
				{
					Id = pt1.Id,
					Qty = pt1.Qty,
					Route_Node_Count = FunctionExtension.COUNT(pt1.Id)

				}).GroupBy<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>((t1, t2) => new
				{
					Id = t1.Id,
					Qty = t1.Qty,
					

				}).ToQuery();
            
            Meta.MapView(__query).MapAllProperties();
            this.Meta.IsTreeEntity = false;
        }
    }
}
