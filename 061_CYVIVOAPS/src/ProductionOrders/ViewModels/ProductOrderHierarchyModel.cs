/*
 * Builds a flat, read-only view of production orders in which each row combines an order with its
 * item and its process tech route. The config builds a deferred query that joins ProductOrder to
 * Item through ItemId and to ProcessTechRoute through ProcessTechRouteId. It projects one
 * anonymous row per joined result and maps that row onto the managed properties. Columns use
 * underscore aliases such as Item_Code that line up with property names such as ItemCode, so a
 * rename must be made on both sides.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.CSM;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    /// <summary>
    /// Every value is read and written through GetProperty and SetProperty against a static
    /// registration, so no property here has a C# backing field.
    /// </summary>
    [Serializable]
    [RootEntity]

    public class ProductOrderHierarchyModel : Entity<string>
    {

        /// <summary>
        /// 加个主键Id 要不然报“Unable to create an object of type 'CYVIVO.APS.ProductionOrders.ViewModels.ProductOrderHierarchyModel'. For the different design-time services to work correctly, you must either add a default constructor.”错误
        /// </summary>
        public double Id
        {
            get { return GetProperty(IdProperty); }
            set { SetProperty(IdProperty, value); }
        }
        public static readonly Property<double> IdProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.Id);

        /// <summary>
        /// Filled from the same order Id column as Id, so on every row of this view OrderId equals
        /// Id.
        /// </summary>
        public double OrderId
        {
            get { return GetProperty(OrderIdProperty); }
            set { SetProperty(OrderIdProperty, value); }
        }
        public static readonly Property<double> OrderIdProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.OrderId);

        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        public static readonly Property<string> CodeProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.Code);

        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        public static readonly Property<decimal> QtyProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.Qty);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        public static readonly Property<string> ItemCodeProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.ItemCode);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        public static readonly Property<string> ItemNameProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.ItemName);

        /// <summary>
        /// Nullable, and taken from the joined Item's ItemSourceType, so a null here mirrors a null
        /// on the item.
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            get { return this.GetProperty(ItemSourceTypeProperty); }
            set { this.SetProperty(ItemSourceTypeProperty, value); }
        }
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.ItemSourceType);

        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.ItemSpecificationModel);

        /// <summary>
        /// Taken from the joined ProcessTechRoute's Name, not from the order itself.
        /// </summary>
        public string ProcessTechRouteName
        {
            get { return GetProperty(ProcessTechRouteNameProperty); }
            set { SetProperty(ProcessTechRouteNameProperty, value); }
        }
        public static readonly Property<string> ProcessTechRouteNameProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.ProcessTechRouteName);

        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        public static readonly Property<int> PriorityProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.Priority);

        /// <summary>
        /// Comes from the order's OrderType column; null is allowed.
        /// </summary>
        public CYVIVO.APS.Common.Schedulings.ProductOrderType ? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        public static readonly Property<CYVIVO.APS.Common.Schedulings.ProductOrderType?> OrderTypeProperty =
            P<ProductOrderHierarchyModel>.Register(e => e.OrderType);

    }

    internal class ProductOrderHierarchyModelEntityConfig : EntityConfig<ProductOrderHierarchyModel>
    {
        protected override void ConfigMeta()
        {
            // Select's lambda receives the joined rows in join order: pt1 is the ProductOrder, pt2
            // the Item and pt3 the ProcessTechRoute. Its generic arguments list the joined types
            // in that same order.
            Func<CYVIVO.Domain.Query.IQuery> __query = () => DB.Query<CYVIVO.APS.ProductionOrders.ProductOrder>("a1")
				.Join<CYVIVO.Items.Item>("a2",(g,h)=> g.ItemId == h.Id)
				.Join<CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute>("a3",(p,z)=> p.ProcessTechRouteId == z.Id)
				.Select<CYVIVO.Items.Item,CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute>((pt1,pt2,pt3)=> new
				{
					Id = pt1.Id,
					Order_Id = pt1.Id,
					Code = pt1.Code,
					Qty = pt1.Qty,
					Item_Code = pt2.Code,
					Item_Name = pt2.Name,
					Item_Source_Type = pt2.ItemSourceType,
					Item_Specification_Model = pt2.SpecificationModel,
					Process_Tech_Route_Name = pt3.Name,
					Priority = pt1.Priority,
					Order_Type = pt1.OrderType
				}).ToQuery();
            
            // MapView is handed the function rather than its result, so the query is built
            // whenever that function is called, not at this point.
            Meta.MapView(__query).MapAllProperties();
            this.Meta.IsTreeEntity = false;
        }
    }
}
