/*
 * Describes one row of an order follow-up report that is read from a database view instead of a
 * table of its own. The nested configuration builds that view by joining each production order to
 * its item, customer, process tech orders, process techs, routes, route nodes and factory
 * enterprise, and projects one column for each mapped property. Each property is registered as a
 * static Property field and read or written through an accessor that calls the base class's
 * GetProperty or SetProperty. Twelve properties have no column in the view and are excluded from
 * mapping, so the view query does not supply them.
 */
using System;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Items;

namespace CYVIVO.APS.Scheduling.OrderFollowUpReports
{
    /// <summary>
    /// OrderFollowUpReport - 跟催报表 UI开发
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(OrderFollowUpReportCriteria))]
    [Label("订单跟催表")]
    public class OrderFollowUpReport : Entity<string>
    {
        /// <summary>
        /// OrderFollowUpReport Configuration
        /// </summary>
        internal class OrderFollowUpReportEntityConfig : EntityConfig<OrderFollowUpReport>
        {
            // Method overrides
            protected override void ConfigMeta()
            {
                // Builds the view that rows are read from. Product orders are inner-joined to
                // item, so an order whose ItemId matches no item yields no row. Every other join
                // is a left join, so an unmatched table leaves its columns null instead of
                // dropping the row. Joins with one type argument relate to the production order,
                // and joins with two relate to the process tech order. Id is the production order
                // code and the process tech order code joined by an underscore, so codes PO1 and
                // T5 give PO1_T5. Each projected name, with its underscores removed, matches a
                // property of this class.
                Meta.MapView(() => DB.Query<ProductionOrders.ProductOrder>("product_order")
                   .Join<Item>("item", (po, item) => po.ItemId == item.Id)
                   .LeftJoin<CSM.Customers.Customer>("customer", (po, cus) => po.CustomerId == cus.Id)
                   .LeftJoin<ProcessTechOrders.ProcessTechOrder>("pto", (po, pto) => po.Id == pto.ProductOrderId)
                   .LeftJoin<ProcessTechOrders.ProcessTechOrder, Resources.ProcessTechs.ProcessTech>("ptech", (pto, tech) => pto.ProcessTechId == tech.Id)
                   .LeftJoin<ProcessTechOrders.ProcessTechOrder, ProcessTechRoutes.ProcessTechRoute>("ptroute", (pto, route) => pto.ProcessTechRouteId == route.Id)
                   .LeftJoin<ProcessTechOrders.ProcessTechOrder, ProcessTechRoutes.ProcessTechRouteNode>("node", (pto, node) => pto.ProcessTechId == node.ProcessTechId && pto.ProcessTechRouteId == node.ProcessTechRouteId)
                   .LeftJoin<Resources.Enterprises.Enterprise>("ent", (po, ent) => po.FactoryId == ent.Id)
                   .Select((po, item, cus, pto, tech, route, node, ent) => new
                   {
                       Id = po.Code + "_" + pto.Code,
                       Product_Order = po.Code,
                       Product_Order_Id = po.Id,
                       Sale_Order = po.SaleNo,
                       Item_Code = item.Code,
                       Item_Name = item.Name,
                       Item_Ext_Prop_Name = po.ItemExtPropName,
                       Item_Type = item.Type,
                       Top_Order = po.TopOrderId,
                       Product_Raw_Material_Date = po.RawMaterialDate,
                       Require_Delivery = po.RequireDelivery,
                       Promise_Delivery = po.PromiseDelivery,
                       Customer_Name = cus.Name,
                       Process_Tech_Route_Name = route.Name,
                       Product_Order_State = po.OrderState,
                       Process_Tech_Code = tech.Code,
                       Process_Tech_Name = tech.Name,
                       Process_Tech_Order_Id = pto.Id,
                       Process_Tech_Order = pto.Code,
                       Process_Tech_Order_State = pto.OrderState,
                       Process_Raw_Material_Data = pto.RawMaterialDate,
                       Order_Qty = pto.Qty,
                       Product_Factory_Id = po.FactoryId,
                       Factory = ent.Name,
                       Crux_Complete_Date = pto.CruxCompleteDate,
                       Process_Tech_Id = tech.Id,
                       node.No
                   }).ToQuery()).MapAllProperties();
                // This call and the eleven after it cover exactly the properties that have no
                // projected column in the view. A new property therefore needs either a matching
                // column in the Select above or its own entry in this list.
                Meta.Property(e => e.UpOrder).DontMapColumn();
                // Nothing in the joined tables supplies planned times, so both planned time
                // properties are left out of the view.
                Meta.Property(e => e.PlanStartTime).DontMapColumn();
                Meta.Property(e => e.PlanEndTime).DontMapColumn();
                // The actual start and end times are likewise not projected by the view.
                Meta.Property(e => e.ActualStartTime).DontMapColumn();
                Meta.Property(e => e.ActualEndTime).DontMapColumn();
                // Only Order_Qty, taken from the process tech order, is projected. The planned,
                // done and not-done quantities have no column.
                Meta.Property(e => e.PlanQty).DontMapColumn();
                Meta.Property(e => e.DoneQty).DontMapColumn();
                Meta.Property(e => e.NotDoneQty).DontMapColumn();
                // Workshop and WipResource come from none of the joined tables.
                Meta.Property(e => e.Workshop).DontMapColumn();
                Meta.Property(e => e.WipResource).DontMapColumn();
                // The schedule factory pair is kept apart from the projected Product_Factory_Id
                // and Factory, which come from the production order's FactoryId and the joined
                // enterprise name.
                Meta.Property(e => e.ScheduleFactoryId).DontMapColumn();
                Meta.Property(e => e.ScheduleFactory).DontMapColumn();
                // Declares that the entity is not a tree. The view projects no parent column, and
                // TopOrder holds only the projected TopOrderId value.
                Meta.IsTreeEntity = false;
            }
        }

        #region Properties
        /// <summary>
        /// ProductOrder属性
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderProperty = P<OrderFollowUpReport>.Register(e => e.ProductOrder);
        /// <summary>
        /// ProductOrderState属性
        /// </summary>
        [Label("生产订单状态")]
        public static readonly Property<ProductOrderState> ProductOrderStateProperty = P<OrderFollowUpReport>.Register(e => e.ProductOrderState);
        /// <summary>
        /// ProductOrderId属性
        /// </summary>
        [Label("生产订单ID")]
        public static readonly Property<double> ProductOrderIdProperty = P<OrderFollowUpReport>.Register(e => e.ProductOrderId);
        /// <summary>
        /// SaleOrder属性
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<OrderFollowUpReport>.Register(e => e.SaleOrder);

        /// <summary>
        /// ItemCode属性
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OrderFollowUpReport>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemName属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OrderFollowUpReport>.Register(e => e.ItemName);
        /// <summary>
        /// ItemExtPropName属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<OrderFollowUpReport>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// ItemType属性
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty = P<OrderFollowUpReport>.Register(e => e.ItemType);
        /// <summary>
        /// UpOrder属性
        /// </summary>
        [Label("上层订单")]
        public static readonly Property<string> UpOrderProperty = P<OrderFollowUpReport>.Register(e => e.UpOrder);
        /// <summary>
        /// TopOrder属性
        /// </summary>
        [Label("顶层订单")]
        public static readonly Property<string> TopOrderProperty = P<OrderFollowUpReport>.Register(e => e.TopOrder);
        /// <summary>
        /// ProductRawMaterialDate属性
        /// </summary>
        [Label("生产订单齐料日期")]
        public static readonly Property<DateTime?> ProductRawMaterialDateProperty = P<OrderFollowUpReport>.Register(e => e.ProductRawMaterialDate);
        /// <summary>
        /// RequireDelivery属性
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<OrderFollowUpReport>.Register(e => e.RequireDelivery);
        /// <summary>
        /// PromiseDelivery属性
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<OrderFollowUpReport>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// CustomerName属性
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OrderFollowUpReport>.Register(e => e.CustomerName);
        /// <summary>
        /// ProcessTechRouteName属性
        /// </summary>
        [Label("制程路线")]
        public static readonly Property<string> ProcessTechRouteNameProperty = P<OrderFollowUpReport>.Register(e => e.ProcessTechRouteName);

        /// <summary>
        /// ProcessTechCode属性
        /// </summary>
        [Label("制程工艺编码")]
        public static readonly Property<string> ProcessTechCodeProperty = P<OrderFollowUpReport>.Register(e => e.ProcessTechCode);
        /// <summary>
        /// ProcessTechName属性
        /// </summary>
        [Label("制程工艺名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<OrderFollowUpReport>.Register(e => e.ProcessTechName);
        /// <summary>
        /// ProcessTechOrderId属性
        /// </summary>
        [Label("制程工艺单ID")]
        public static readonly Property<double?> ProcessTechOrderIdProperty = P<OrderFollowUpReport>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// ProcessTechOrder属性
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<string> ProcessTechOrderProperty = P<OrderFollowUpReport>.Register(e => e.ProcessTechOrder);
        /// <summary>
        /// ProcessTechOrderState属性
        /// </summary>
        [Label("制程单状态")]
        public static readonly Property<ProcessTechOrderState?> ProcessTechOrderStateProperty = P<OrderFollowUpReport>.Register(e => e.ProcessTechOrderState);
        /// <summary>
        /// ProcessRawMaterialData属性
        /// </summary>
        [Label("制程单齐料日期")]
        public static readonly Property<DateTime?> ProcessRawMaterialDataProperty = P<OrderFollowUpReport>.Register(e => e.ProcessRawMaterialData);
        /// <summary>
        /// PlanStartTime属性
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime?> PlanStartTimeProperty = P<OrderFollowUpReport>.Register(e => e.PlanStartTime);
        /// <summary>
        /// PlanEndTime属性
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<DateTime?> PlanEndTimeProperty = P<OrderFollowUpReport>.Register(e => e.PlanEndTime);
        /// <summary>
        /// ActualStartTime属性
        /// </summary>
        [Label("实际开始日期")]
        public static readonly Property<DateTime?> ActualStartTimeProperty = P<OrderFollowUpReport>.Register(e => e.ActualStartTime);
        /// <summary>
        /// ActualEndTime属性
        /// </summary>
        [Label("实际结束日期")]
        public static readonly Property<DateTime?> ActualEndTimeProperty = P<OrderFollowUpReport>.Register(e => e.ActualEndTime);
        /// <summary>
        /// OrderQty属性
        /// </summary>
        [Label("订单数")]
        public static readonly Property<decimal?> OrderQtyProperty = P<OrderFollowUpReport>.Register(e => e.OrderQty);

        /// <summary>
        /// PlanQty属性
        /// </summary>
        [Label("计划数")]
        public static readonly Property<decimal?> PlanQtyProperty = P<OrderFollowUpReport>.Register(e => e.PlanQty);
        /// <summary>
        /// DoneQty属性
        /// </summary>
        [Label("已完成数")]
        public static readonly Property<decimal?> DoneQtyProperty = P<OrderFollowUpReport>.Register(e => e.DoneQty);
        /// <summary>
        /// NotDoneQty属性
        /// </summary>
        [Label("未完成数")]
        public static readonly Property<decimal?> NotDoneQtyProperty = P<OrderFollowUpReport>.Register(e => e.NotDoneQty);
        /// <summary>
        /// CruxCompleteDate属性
        /// </summary>
        [Label("关键事件完成期")]
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<OrderFollowUpReport>.Register(e => e.CruxCompleteDate);
        /// <summary>
        /// ProductFactoryId属性
        /// </summary>
        [Label("生产订单工厂ID")]
        public static readonly Property<double?> ProductFactoryIdProperty = P<OrderFollowUpReport>.Register(e => e.ProductFactoryId);
        /// <summary>
        /// ScheduleFactoryId属性
        /// </summary>
        [Label("排程工厂ID")]
        public static readonly Property<double?> ScheduleFactoryIdProperty = P<OrderFollowUpReport>.Register(e => e.ScheduleFactoryId);
        /// <summary>
        /// Factory属性
        /// </summary>
        [Label("生产订单工厂")]
        public static readonly Property<string> FactoryProperty = P<OrderFollowUpReport>.Register(e => e.Factory);
        /// <summary>
        /// ScheduleFactory属性
        /// </summary>
        [Label("排程工厂")]
        public static readonly Property<string> ScheduleFactoryProperty = P<OrderFollowUpReport>.Register(e => e.ScheduleFactory);
        /// <summary>
        /// Workshop属性
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> WorkshopProperty = P<OrderFollowUpReport>.Register(e => e.Workshop);
        /// <summary>
        /// WipResource属性
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> WipResourceProperty = P<OrderFollowUpReport>.Register(e => e.WipResource);
        /// <summary>
        /// ProcessTechId属性
        /// </summary>
        [Label("制程工艺ID")]
        public static readonly Property<string> ProcessTechIdProperty = P<OrderFollowUpReport>.Register(e => e.ProcessTechId);
        /// <summary>
        /// No属性
        /// </summary>
        [Label("节点序号")]
        public static readonly Property<int> NoProperty = P<OrderFollowUpReport>.Register(e => e.No);
        #endregion

        #region Accessors

        /// <summary>
        /// 生产订单
        /// </summary>
        public string ProductOrder
        {
            // Holds the production order code projected as Product_Order. This code is also the
            // first half of Id.
            get { return GetProperty(ProductOrderProperty); }
            // Setting this does not change Id, because Id is composed only inside the view query.
            set { SetProperty(ProductOrderProperty, value); }
        }
        /// <summary>
        /// 生产订单状态
        /// </summary>
        public ProductOrderState ProductOrderState
        {
            // Read from the production order's OrderState. Every row starts from a production
            // order, and this type is not nullable, unlike the process tech order state.
            get { return GetProperty(ProductOrderStateProperty); }
            set { SetProperty(ProductOrderStateProperty, value); }
        }
        /// <summary>
        /// 生产订单ID
        /// </summary>
        public double ProductOrderId
        {
            // Holds po.Id as a double. This is the production order's identifier, not this row's
            // string Id.
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }
        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrder
        {
            // Taken from the production order's SaleNo column.
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Comes from the inner-joined item, so a row exists only when this join matched.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            // Read from the production order's ItemExtPropName, not from the item table. Two rows
            // for the same item can therefore differ here.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType ItemType
        {
            // Projected from the item's Type column.
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }
        /// <summary>
        /// 上层订单
        /// </summary>
        public string UpOrder
        {
            // Has no view column, so the view query does not fill this value.
            get { return GetProperty(UpOrderProperty); }
            set { SetProperty(UpOrderProperty, value); }
        }
        /// <summary>
        /// 顶层订单
        /// </summary>
        public string TopOrder
        {
            // Projected from the production order's TopOrderId and held here as a string.
            get { return GetProperty(TopOrderProperty); }
            set { SetProperty(TopOrderProperty, value); }
        }
        /// <summary>
        /// 生产订单齐料日期
        /// </summary>
        public DateTime? ProductRawMaterialDate
        {
            // Read from the production order's RawMaterialDate. It is nullable and distinct from
            // the process tech order's own date.
            get { return GetProperty(ProductRawMaterialDateProperty); }
            set { SetProperty(ProductRawMaterialDateProperty, value); }
        }
        /// <summary>
        /// 客户交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // Read from RequireDelivery on the production order, which is not left-joined.
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 工厂交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            // Read from PromiseDelivery on the production order, the same table as
            // RequireDelivery.
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // Comes from the left-joined customer, so it is null when the production order's
            // CustomerId matches no customer.
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        /// <summary>
        /// 制程路线
        /// </summary>
        public string ProcessTechRouteName
        {
            // Name of the route reached through the process tech order's ProcessTechRouteId. It is
            // null when no process tech order or route matches.
            get { return GetProperty(ProcessTechRouteNameProperty); }
            set { SetProperty(ProcessTechRouteNameProperty, value); }
        }

        /// <summary>
        /// 制程工艺编码
        /// </summary>
        public string ProcessTechCode
        {
            // Code of the process tech reached through pto.ProcessTechId. This value and
            // ProcessTechName are both null when that join finds nothing.
            get { return GetProperty(ProcessTechCodeProperty); }
            set { SetProperty(ProcessTechCodeProperty, value); }
        }
        /// <summary>
        /// 制程工艺名称
        /// </summary>
        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }
        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        public double? ProcessTechOrderId
        {
            // Holds pto.Id. It is nullable because the process tech order is left-joined, so a
            // production order without one still appears with no value here.
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺单
        /// </summary>
        public string ProcessTechOrder
        {
            // Holds pto.Code, the second half of Id.
            get { return GetProperty(ProcessTechOrderProperty); }
            set { SetProperty(ProcessTechOrderProperty, value); }
        }
        /// <summary>
        /// 制程单状态
        /// </summary>
        public ProcessTechOrderState? ProcessTechOrderState
        {
            // Nullable for the same left-join reason as ProcessTechOrderId.
            get { return GetProperty(ProcessTechOrderStateProperty); }
            set { SetProperty(ProcessTechOrderStateProperty, value); }
        }
        /// <summary>
        /// 制程单齐料日期
        /// </summary>
        public DateTime? ProcessRawMaterialData
        {
            // Holds the process tech order's RawMaterialDate, not the production order's date held
            // in ProductRawMaterialDate.
            get { return GetProperty(ProcessRawMaterialDataProperty); }
            set { SetProperty(ProcessRawMaterialDataProperty, value); }
        }
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime? PlanStartTime
        {
            // One of the timing fields that ConfigMeta excludes from the view.
            get { return GetProperty(PlanStartTimeProperty); }
            set { SetProperty(PlanStartTimeProperty, value); }
        }
        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime? PlanEndTime
        {
            get { return GetProperty(PlanEndTimeProperty); }
            set { SetProperty(PlanEndTimeProperty, value); }
        }
        /// <summary>
        /// 实际开始日期
        /// </summary>
        public DateTime? ActualStartTime
        {
            get { return GetProperty(ActualStartTimeProperty); }
            set { SetProperty(ActualStartTimeProperty, value); }
        }
        /// <summary>
        /// 实际结束日期
        /// </summary>
        public DateTime? ActualEndTime
        {
            get { return GetProperty(ActualEndTimeProperty); }
            set { SetProperty(ActualEndTimeProperty, value); }
        }
        /// <summary>
        /// 订单数
        /// </summary>
        public decimal? OrderQty
        {
            // Holds pto.Qty, the quantity on the process tech order and not on the production
            // order.
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }

        /// <summary>
        /// 计划数
        /// </summary>
        public decimal? PlanQty
        {
            // Excluded from the view, like DoneQty and NotDoneQty.
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }
        /// <summary>
        /// 已完成数
        /// </summary>
        public decimal? DoneQty
        {
            get { return GetProperty(DoneQtyProperty); }
            set { SetProperty(DoneQtyProperty, value); }
        }
        /// <summary>
        /// 未完成数
        /// </summary>
        public decimal? NotDoneQty
        {
            get { return GetProperty(NotDoneQtyProperty); }
            // No code here computes this from PlanQty and DoneQty. It is set on its own through
            // this accessor, like those two.
            set { SetProperty(NotDoneQtyProperty, value); }
        }
        /// <summary>
        /// 关键事件完成期
        /// </summary>
        public DateTime? CruxCompleteDate
        {
            // Holds pto.CruxCompleteDate from the left-joined process tech order, so it can be
            // null.
            get { return GetProperty(CruxCompleteDateProperty); }
            set { SetProperty(CruxCompleteDateProperty, value); }
        }
        /// <summary>
        /// 生产订单工厂ID
        /// </summary>
        public double? ProductFactoryId
        {
            // Holds po.FactoryId. The name of the matching enterprise is held in Factory.
            get { return GetProperty(ProductFactoryIdProperty); }
            set { SetProperty(ProductFactoryIdProperty, value); }
        }
        /// <summary>
        /// 排程工厂ID
        /// </summary>
        public double? ScheduleFactoryId
        {
            // Unmapped counterpart of ProductFactoryId, with no column in the view.
            get { return GetProperty(ScheduleFactoryIdProperty); }
            set { SetProperty(ScheduleFactoryIdProperty, value); }
        }
        /// <summary>
        /// 生产订单工厂
        /// </summary>
        public string Factory
        {
            // Name of the enterprise whose Id equals the production order's FactoryId. It is null
            // when no enterprise matches.
            get { return GetProperty(FactoryProperty); }
            set { SetProperty(FactoryProperty, value); }
        }
        /// <summary>
        /// 排程工厂
        /// </summary>
        public string ScheduleFactory
        {
            // Unmapped, and independent of the projected Factory value.
            get { return GetProperty(ScheduleFactoryProperty); }
            set { SetProperty(ScheduleFactoryProperty, value); }
        }
        /// <summary>
        /// 车间
        /// </summary>
        public string Workshop
        {
            // No view column supplies this value.
            get { return GetProperty(WorkshopProperty); }
            set { SetProperty(WorkshopProperty, value); }
        }
        /// <summary>
        /// 属性名
        /// </summary>
        public string WipResource
        {
            get { return GetProperty(WipResourceProperty); }
            set { SetProperty(WipResourceProperty, value); }
        }
        /// <summary>
        /// 制程工艺ID
        /// </summary>
        public string ProcessTechId
        {
            // Projected from tech.Id, the key of the left-joined process tech, and held as a
            // string.
            get { return GetProperty(ProcessTechIdProperty); }
            set { SetProperty(ProcessTechIdProperty, value); }
        }
        /// <summary>
        /// 节点序号
        /// </summary>
        public int No
        {
            // Node number from the route node join. That join matches on both the process tech
            // order's ProcessTechId and its ProcessTechRouteId, so each matching node gives its
            // own row. Such rows share the same Id, because Id uses only the two order codes.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        #endregion
    }
}
