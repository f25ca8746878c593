/*
 * Turns a set of production orders into display rows, one ExpandProductOrderViewModel per order.
 * Each row carries its top-level order code and its upper-level order code beside copied order
 * fields. ToOrderViewModel first builds two lookups over the whole input, then walks the orders
 * once. Upper-level codes can therefore only come from orders present in the same input. Row
 * values live in managed properties registered as static fields and accessed through GetProperty
 * and SetProperty.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
	/// <summary>
	/// 生产订单展开视图模型
	/// </summary>
	[RootEntity]
	[CYVIVO.ObjectModel.Label("生产订单展开")]
	[CYVIVO.ObjectModel.DisplayMember("Code")]
	[Serializable]
	public class ExpandProductOrderViewModel : CYVIVO.Domain.ViewModel
	{
		/// <summary>
		/// Returns rows in the same order as the input, one per order; an empty input gives an
		/// empty list. Only values and display strings are copied, and no entity references are
		/// kept.
		/// </summary>
		public static EntityList<ExpandProductOrderViewModel> ToOrderViewModel(EntityList<ProductOrder> orders)
		{
			// Maps order id to order code for the upper-level lookup. ToDictionary throws
			// ArgumentException if two input orders share an id.
			Dictionary<double, string> preOrders = orders.ToDictionary(p => p.Id, p => p.Code);
			// Flattens every order's relation list and keys it by RelationProductOrderId. Each key
			// maps to the ProductOrderId of the first relation found for it, so when several
			// relations name the same related order, the earliest in input order wins. Example: a
			// relation with ProductOrderId 1 and RelationProductOrderId 2 gives the entry {2: 1}.
			Dictionary<double, double> parentOrders = orders.SelectMany(p => p.ProductOrderRelationList).GroupBy(p => p.RelationProductOrderId).ToDictionary(p => p.Key, p => p.First().ProductOrderId);
			EntityList<ExpandProductOrderViewModel> viewModels = new EntityList<ExpandProductOrderViewModel>();
			ExpandProductOrderViewModel viewModel;
			foreach (ProductOrder order in orders)
			{
				viewModel = new ExpandProductOrderViewModel();
				// Reads the top order's display text from ExtValues under the key
				// TopOrderIdProperty.Name plus "_Display". ToString is called on it directly, so
				// that entry must be present and non-null for every order.
				viewModel.TopCode = order.ExtValues[ProductOrder.TopOrderIdProperty.Name + "_Display"].ToString();
				// Orders that appear in no relation as RelationProductOrderId keep PreCode unset.
				if (parentOrders.ContainsKey(order.Id))
				{
					// Continuing the example, order 2 looks up parent id 1, and preOrders[1]
					// supplies order 1's code. If the parent id is not among the input orders,
					// this indexer throws KeyNotFoundException.
					viewModel.PreCode = preOrders[parentOrders[order.Id]];
				}
				viewModel.Code = order.Code;
				// The item code comes from the same "_Display" ExtValues convention as the top
				// code, so it has the same presence requirement.
				viewModel.ItemCode = order.ExtValues[ProductOrder.ItemIdProperty.Name + "_Display"].ToString();
				viewModel.ItemName = order.ItemName;
				viewModel.Qty = order.Qty;
				viewModel.ItemSourceType = order.ItemSourceType;
				viewModel.ItemSpecificationModel = order.ItemSpecificationModel;
				viewModel.ProcessTechRouteName = order.ProcessTechRouteName;
				viewModel.SaleNo = order.SaleNo;
				viewModel.RequireDelivery = order.RequireDelivery;
				viewModel.PromiseDelivery = order.PromiseDelivery;
				viewModel.Priority = order.Priority;
				viewModel.OrderState = order.OrderState;
				viewModel.DataSource = order.DataSource;
				// Rows are added in the same sequence as the input orders.
				viewModels.Add(viewModel);
			}
			return viewModels;
		}
		#region 属性定义
		/// <summary>	  
		/// 顶层订单编号
		/// </summary>

		[Label("顶层订单编号")]
		public static readonly Property<string> TopCodeProperty = P<ExpandProductOrderViewModel>.Register(e => e.TopCode);
		/// <summary>
		/// 顶层订单编号
		/// </summary>
		public string TopCode
		{
			get { return GetProperty<string>(TopCodeProperty); }
			set { SetProperty(TopCodeProperty, value); }
		}
		/// <summary>	  
		/// 上层订单编号
		/// </summary>

		[Label("上层订单编号")]
		public static readonly Property<string> PreCodeProperty = P<ExpandProductOrderViewModel>.Register(e => e.PreCode);
		/// <summary>
		/// 上层订单编号
		/// </summary>
		public string PreCode
		{
			get { return GetProperty<string>(PreCodeProperty); }
			set { SetProperty(PreCodeProperty, value); }
		}
		/// <summary>	  
		/// 生产订单编号
		/// </summary>
		[Label("生产订单编号")]
		public static readonly Property<string> CodeProperty = P<ExpandProductOrderViewModel>.Register(e => e.Code);
		/// <summary>
		/// 生产订单编号
		/// </summary>
		public string Code
		{
			get { return GetProperty<string>(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}
		/// <summary>	  
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ExpandProductOrderViewModel>.Register(e => e.ItemCode);
		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			get { return GetProperty<string>(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}
		/// <summary>	  
		/// 物料名称
		/// </summary>

		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<ExpandProductOrderViewModel>.Register(e => e.ItemName);
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			get { return GetProperty<string>(ItemNameProperty); }
			set { SetProperty(ItemNameProperty, value); }
		}
		/// <summary>	  
		/// 数量
		/// </summary>

		[Label("订单数量")]
		public static readonly Property<decimal> QtyProperty = P<ExpandProductOrderViewModel>.Register(e => e.Qty);
		/// <summary>
		/// 数量
		/// </summary>
		public decimal Qty
		{
			get { return GetProperty<decimal>(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}
		/// <summary>	  
		/// 部件类型
		/// </summary>
		[Label("部件类型")]
		public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<ExpandProductOrderViewModel>.Register(e => e.ItemSourceType);
		/// <summary>
		/// 部件类型
		/// </summary>
		public ItemSourceType? ItemSourceType
		{
			get { return GetProperty<ItemSourceType?>(ItemSourceTypeProperty); }
			set { SetProperty(ItemSourceTypeProperty, value); }
		}
		/// <summary>	  
		/// 规格型号
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<string> ItemSpecificationModelProperty = P<ExpandProductOrderViewModel>.Register(e => e.ItemSpecificationModel);
		/// <summary>
		/// 规格型号
		/// </summary>
		public string ItemSpecificationModel
		{
			get { return GetProperty<string>(ItemSpecificationModelProperty); }
			set { SetProperty(ItemSpecificationModelProperty, value); }
		}
		/// <summary>	  
		/// 制程路线
		/// </summary>

		[Label("制程路线")]
		public static readonly Property<string> ProcessTechRouteNameProperty = P<ExpandProductOrderViewModel>.Register(e => e.ProcessTechRouteName);

		/// <summary>
		/// 制程路线
		/// </summary>
		public string ProcessTechRouteName
		{
			get { return GetProperty<string>(ProcessTechRouteNameProperty); }
			set { SetProperty(ProcessTechRouteNameProperty, value); }
		}

		/// <summary>	  
		/// 销售订单编号
		/// </summary>
		[Label("销售订单")]
		public static readonly Property<string> SaleNoProperty = P<ExpandProductOrderViewModel>.Register(e => e.SaleNo);
		/// <summary>
		/// 销售订单编号
		/// </summary>
		public string SaleNo
		{
			get { return GetProperty<string>(SaleNoProperty); }
			set { SetProperty(SaleNoProperty, value); }
		}
		/// <summary>	  
		/// 客户交期
		/// </summary>
		[Label("客户交期")]
		public static readonly Property<DateTime> RequireDeliveryProperty = P<ExpandProductOrderViewModel>.Register(e => e.RequireDelivery);
		/// <summary>
		/// 客户交期
		/// </summary>
		public DateTime RequireDelivery
		{
			get { return GetProperty<DateTime>(RequireDeliveryProperty); }
			set { SetProperty(RequireDeliveryProperty, value); }
		}
		/// <summary>	  
		/// 承诺交期
		/// </summary>
		[Label("工厂交期")]
		public static readonly Property<DateTime> PromiseDeliveryProperty = P<ExpandProductOrderViewModel>.Register(e => e.PromiseDelivery);
		/// <summary>
		/// 承诺交期
		/// </summary>
		public DateTime PromiseDelivery
		{
			get { return GetProperty<DateTime>(PromiseDeliveryProperty); }
			set { SetProperty(PromiseDeliveryProperty, value); }
		}
		/// <summary>	  
		/// 优先级
		/// </summary>
		[Label("优先级")]
		public static readonly Property<Int32> PriorityProperty = P<ExpandProductOrderViewModel>.Register(e => e.Priority);
		/// <summary>
		/// 优先级
		/// </summary>
		public int Priority
		{
			get { return GetProperty<int>(PriorityProperty); }
			set { SetProperty(PriorityProperty, value); }
		}
		/// <summary>	  
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<ProductOrderState> OrderStateProperty = P<ExpandProductOrderViewModel>.Register(e => e.OrderState);
		/// <summary>
		/// 状态
		/// </summary>
		public ProductOrderState OrderState
		{
			get { return GetProperty<ProductOrderState>(OrderStateProperty); }
			set { SetProperty(OrderStateProperty, value); }
		}
		/// <summary>	  
		/// 数据来源
		/// </summary>
		[Label("数据来源")]
		public static readonly Property<DataSource> DataSourceProperty = P<ExpandProductOrderViewModel>.Register(e => e.DataSource);
		/// <summary>
		/// 数据来源
		/// </summary>
		public DataSource DataSource
		{
			get { return GetProperty<DataSource>(DataSourceProperty); }
			set { SetProperty(DataSourceProperty, value); }
		}
		#endregion
	}
}
