/*
 * Defines a root entity whose rows come from a database view rather than a table. The config class
 * builds a query that joins plan tasks through their details and process-tech orders to product
 * orders, then maps every property of the entity onto that query's columns. Each row carries the
 * plan task's id, resource and planned start/end times, together with the id and top-level id of
 * the product order the task works for.
 */
using System; 
using System.Linq; 

using System.Data;
 
using CYVIVO.Domain; 
using CYVIVO.Domain.Query; 
using CYVIVO.MetaModel; 
using CYVIVO.ObjectModel; 

using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    [Serializable]
    [RootEntity]
    public class ProductPlanViewModel : Entity<double>
    {
		/// <summary>
		/// Registered through P&lt;ProductPlanViewModel&gt;, where the lambda names the CLR
		/// property; the accessors below read and write through this static descriptor rather than
		/// a backing field.
		/// </summary>
		[Label("生产订单Id")]
		public static readonly Property<double> ProductOrderIdProperty = P<ProductPlanViewModel>.Register(e => e.ProductOrderId);
		public double ProductOrderId
		{
			get { return GetProperty(ProductOrderIdProperty); }
			set { SetProperty(ProductOrderIdProperty, value); }
		}

		[Label("顶层生产订单Id")]
		public static readonly Property<double> TopOrderIdProperty = P<ProductPlanViewModel>.Register(e => e.TopOrderId);
		public double TopOrderId
		{
			get { return GetProperty(TopOrderIdProperty); }
			set { SetProperty(TopOrderIdProperty, value); }
		}

		[Label("生产资源Id")]
		public static readonly Property<double> ResourceIdProperty = P<ProductPlanViewModel>.Register(e => e.ResourceId);
		public double ResourceId
		{
			get { return GetProperty(ResourceIdProperty); }
			set { SetProperty(ResourceIdProperty, value); }
		}

		[Label("计划开始日期")]
		public static readonly Property<DateTime> StartTimeProperty = P<ProductPlanViewModel>.Register(e => e.StartTime);
		public DateTime StartTime
		{
			get { return GetProperty(StartTimeProperty); }
			set { SetProperty(StartTimeProperty, value); }
		}

		[Label("计划结束日期")]
		public static readonly Property<DateTime> EndTimeProperty = P<ProductPlanViewModel>.Register(e => e.EndTime);
		public DateTime EndTime
		{
			get { return GetProperty(EndTimeProperty); }
			set { SetProperty(EndTimeProperty, value); }
		}

    }
}
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class ProductPlanViewModelEntityConfig : EntityConfig<ProductPlanViewModel>
    {
        protected override void ConfigMeta()
        {
            // Join path: PlanTask.Id = PlanTaskDetail.PlanTaskId, then detail.ProcessTechTaskId =
            // ProcessTechOrder.Id, then order.ProductOrderId = ProductOrder.Id. In the Select, t1
            // is the PlanTask and t4 the ProductOrder, so Id is the plan task's id. Distinct
            // removes repeated rows when several details of one task reach the same product order.
            Func<IQuery> g = () => DB.Query<PlanTask>("z1")
                .Join<PlanTaskDetail>("z2", (a, b) => a.Id == b.PlanTaskId)
                .Join<PlanTaskDetail, APS.ProcessTechOrders.ProcessTechOrder>("z3", (c, d) => c.ProcessTechTaskId == d.Id)
                .Join<APS.ProcessTechOrders.ProcessTechOrder, APS.ProductionOrders.ProductOrder>("z4", (e, f) => e.ProductOrderId == f.Id)
                .Select<APS.ProductionOrders.ProductOrder>((t1, t4) => new
                {
                    Id=t1.Id,
                    Product_Order_Id = t4.Id,
		            Top_Order_Id = t4.TopOrderId,
		            Resource_Id = t1.ResourceId,
		            Start_Time = t1.StartTime,
		            End_Time = t1.EndTime
                 }).Distinct().ToQuery();
            // Builds the view from the query delegate and maps each entity property onto its
            // columns in one call.
            Meta.MapAllProperties(Meta.MapView(g));
            // Rows are treated as a flat list with no parent-child structure.
            Meta.IsTreeEntity = false;
        }
    }
}
