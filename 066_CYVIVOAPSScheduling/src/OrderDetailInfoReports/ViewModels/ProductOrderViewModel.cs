using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using RD=CYVIVO;
using System;
using System.Linq;
using RD1=CYVIVO.APS.Common.Schedulings;
using RD2=CYVIVO.Domain;
using RD3=CYVIVO.APS.ProductionOrders;
using RD4=CYVIVO.ManagedProperty;
using RD5=CYVIVO.MetaModel;
using RD6=CYVIVO.Items;
using RD7=CYVIVO.CSM.Customers;
using RD8=CYVIVO.Domain.Query;
using RD9=CYVIVO.APS.ProcessTechRoutes;
using RD10=CYVIVO.Resources.Enterprises;
namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels
{
	/// <summary>
	/// Read-only report row for one production order, filled from the joined query in the
	/// configuration below rather than from a table of its own.
	/// </summary>
	[Serializable()]
	[RootEntity]
	[Label("生产订单视图模型")]
	public class ProductOrderViewModel : Entity<Double>
	{
		#region 属性 Properties
		/// <summary>
		/// 定义 订单编号 属性.
		/// </summary>
		[Label("订单编号")]
		public static readonly Property<String> OrderCodeProperty = P<ProductOrderViewModel>.Register(e => e.OrderCode);
		/// <summary>
		/// 获取或设置 订单编号 的值
		/// </summary>
		public String OrderCode
		{
			get { return GetProperty(OrderCodeProperty); }
			set { this.SetProperty(OrderCodeProperty, value); }
		}

		/// <summary>
		/// 定义 物料编码 属性.
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<String> ItemCodeProperty = P<ProductOrderViewModel>.Register(e => e.ItemCode);
		/// <summary>
		/// 获取或设置 物料编码 的值
		/// </summary>
		public String ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}

		/// <summary>
		/// 定义 物料名称 属性.
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<String> ItemNameProperty = P<ProductOrderViewModel>.Register(e => e.ItemName);
		/// <summary>
		/// 获取或设置 物料名称 的值
		/// </summary>
		public String ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { this.SetProperty(ItemNameProperty, value); }
		}

		/// <summary>
		/// 定义 规格型号 属性.
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<String> SpecificationModelProperty = P<ProductOrderViewModel>.Register(e => e.SpecificationModel);
		/// <summary>
		/// 获取或设置 规格型号 的值
		/// </summary>
		public String SpecificationModel
		{
			get { return GetProperty(SpecificationModelProperty); }
			set { this.SetProperty(SpecificationModelProperty, value); }
		}

		/// <summary>
		/// 定义 物料扩展属性 属性.
		/// </summary>
		[Label("物料扩展属性")]
		public static readonly Property<String> ItemExtPropNameProperty = P<ProductOrderViewModel>.Register(e => e.ItemExtPropName);
		/// <summary>
		/// 获取或设置 物料扩展属性 的值
		/// </summary>
		public String ItemExtPropName
		{
			get { return GetProperty(ItemExtPropNameProperty); }
			set { this.SetProperty(ItemExtPropNameProperty, value); }
		}

		/// <summary>
		/// 定义 客户 属性.
		/// </summary>
		[Label("客户")]
		public static readonly Property<String> CustomerNameProperty = P<ProductOrderViewModel>.Register(e => e.CustomerName);
		/// <summary>
		/// 获取或设置 客户 的值
		/// </summary>
		public String CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
			set { this.SetProperty(CustomerNameProperty, value); }
		}

		/// <summary>
		/// 定义 销售订单 属性.
		/// </summary>
		[Label("销售订单")]
		public static readonly Property<String> SaleOrderProperty = P<ProductOrderViewModel>.Register(e => e.SaleOrder);
		/// <summary>
		/// 获取或设置 销售订单 的值
		/// </summary>
		public String SaleOrder
		{
			get { return GetProperty(SaleOrderProperty); }
			set { this.SetProperty(SaleOrderProperty, value); }
		}

		/// <summary>
		/// 定义 客户交期 属性.
		/// </summary>
		[Label("客户交期")]
		public static readonly Property<DateTime?> RequireDeliveryProperty = P<ProductOrderViewModel>.Register(e => e.RequireDelivery);
		/// <summary>
		/// 获取或设置 客户交期 的值
		/// </summary>
		public DateTime? RequireDelivery
		{
			get { return GetProperty(RequireDeliveryProperty); }
			set { this.SetProperty(RequireDeliveryProperty, value); }
		}

		/// <summary>
		/// 定义 工厂交期 属性.
		/// </summary>
		[Label("工厂交期")]
		public static readonly Property<DateTime?> PromiseDeliveryProperty = P<ProductOrderViewModel>.Register(e => e.PromiseDelivery);
		/// <summary>
		/// 获取或设置 工厂交期 的值
		/// </summary>
		public DateTime? PromiseDelivery
		{
			get { return GetProperty(PromiseDeliveryProperty); }
			set { this.SetProperty(PromiseDeliveryProperty, value); }
		}

		/// <summary>
		/// 定义 订单数量 属性.
		/// </summary>
		[Label("订单数量")]
		public static readonly Property<Decimal> OrderQtyProperty = P<ProductOrderViewModel>.Register(e => e.OrderQty);
		/// <summary>
		/// 获取或设置 订单数量 的值
		/// </summary>
		public Decimal OrderQty
		{
			get { return GetProperty(OrderQtyProperty); }
			set { this.SetProperty(OrderQtyProperty, value); }
		}

		/// <summary>
		/// 定义 制程路线 属性.
		/// </summary>
		[Label("制程路线")]
		public static readonly Property<String> ProcessTechRouteProperty = P<ProductOrderViewModel>.Register(e => e.ProcessTechRoute);
		/// <summary>
		/// 获取或设置 制程路线 的值
		/// </summary>
		public String ProcessTechRoute
		{
			get { return GetProperty(ProcessTechRouteProperty); }
			set { this.SetProperty(ProcessTechRouteProperty, value); }
		}

		/// <summary>
		/// 定义 分配工厂ID 属性.
		/// </summary>
		[Label("分配工厂ID")]
		public static readonly Property<Double?> FactoryIdProperty = P<ProductOrderViewModel>.Register(e => e.FactoryId);
		/// <summary>
		/// 获取或设置 分配工厂ID 的值
		/// </summary>
		public Double? FactoryId
		{
			// Null when the order has no factory, because the factory comes from a left join.
			get { return GetProperty(FactoryIdProperty); }
			set { this.SetProperty(FactoryIdProperty, value); }
		}

		/// <summary>
		/// 定义 分配工厂 属性.
		/// </summary>
		[Label("分配工厂")]
		public static readonly Property<String> FactoryProperty = P<ProductOrderViewModel>.Register(e => e.Factory);
		/// <summary>
		/// 获取或设置 分配工厂 的值
		/// </summary>
		public String Factory
		{
			get { return GetProperty(FactoryProperty); }
			set { this.SetProperty(FactoryProperty, value); }
		}

		/// <summary>
		/// 定义 状态 属性.
		/// </summary>
		[Label("状态")]
		public static readonly Property<RD1::ProductOrderState> StateProperty = P<ProductOrderViewModel>.Register(e => e.State);
		/// <summary>
		/// 获取或设置 状态 的值
		/// </summary>
		public RD1::ProductOrderState State
		{
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}
		#endregion 属性 Properties
		
	internal class ProductOrderViewModelEntityConfig : RD5::EntityConfig<ProductOrderViewModel>
	{
		protected override void ConfigMeta()
		{
			// Only the item join is inner, so an order whose item is missing drops out of the
			// report. Customer, route and factory are left joins, so their fields come back null
			// while the order row stays.
			var view = Meta.MapView(
				() => RD2::DB
					.Query<RD3::ProductOrder>("productOrder")
					.Join<RD6::Item>("item", (po, item) => po.ItemId == item.Id)
					.LeftJoin<RD7::Customer>("customer", (po, cus) => po.CustomerId == cus.Id)
					.LeftJoin<RD9::ProcessTechRoute>("processTechRoute", (po, ptr) => po.ProcessTechRouteId == ptr.Id)
					.LeftJoin<RD10::Enterprise>((po,en) => po.FactoryId == en.Id)
					.Select((po,item,cus,ptr,en) => new 
					{
						Id = po.Id,
						Order_Code = po.Code,
						Item_Code = item.Code,
						Item_Name = item.Name,
						Specification_Model = item.SpecificationModel,
						Item_Ext_Prop_Name = po.ItemExtPropName,
						Customer_Name = cus.Name,
						Sale_Order = po.SaleNo,
						Require_Delivery = po.RequireDelivery,
						Promise_Delivery = po.PromiseDelivery,
						Order_Qty = po.Qty,
						Process_Tech_Route = ptr.Name,
						Factory_Id = en.Id,
						Factory = en.Name,
						State = po.OrderState
					})
					.ToQuery()
			);
			// Maps every registered property onto the view's columns, so each property above needs
			// a matching alias in the select.
			view.MapAllProperties();
		}
	}
	}
}
