using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Serialization;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans.ViewModels
{
	[Serializable]//Executor:UniversalGenerator
	[RootEntity]//Executor:UniversalGenerator
	[Label("已排单查询")]//Executor:UniversalGenerator
	public class AssignedOrderQueryViewModel : global::CYVIVO.Domain.ViewModel
	{
		#region 属性定义

		[Label("生产订单编号")]//Executor:UniversalGenerator
		public static readonly Property<string> ProductOrderCodeProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ProductOrderCode);//Executor:UniversalGenerator
		public string ProductOrderCode //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ProductOrderCodeProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ProductOrderCodeProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("物料")]//Executor:UniversalGenerator
		public static readonly Property<string> ItemCodeProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ItemCode);//Executor:UniversalGenerator
		public string ItemCode //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ItemCodeProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ItemCodeProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("销售订单编号")]//Executor:UniversalGenerator
		public static readonly Property<string> SaleOrderCodeProperty = P<AssignedOrderQueryViewModel>.Register(e => e.SaleOrderCode);//Executor:UniversalGenerator
		public string SaleOrderCode //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(SaleOrderCodeProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(SaleOrderCodeProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("产品机型")]//Executor:UniversalGenerator
		public static readonly Property<string> ProductModelCodeOrNameProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ProductModelCodeOrName);//Executor:UniversalGenerator
		public string ProductModelCodeOrName //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ProductModelCodeOrNameProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ProductModelCodeOrNameProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("评审状态")]//Executor:UniversalGenerator
		public static readonly Property<ReviewStatus?> ReviewStatusProperty = P<AssignedOrderQueryViewModel>.Register(e => e.ReviewStatus);//Executor:UniversalGenerator
		public ReviewStatus? ReviewStatus //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ReviewStatusProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ReviewStatusProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("客户")]//Executor:UniversalGenerator
		public static readonly Property<string> CustomerCodeOrNameProperty = P<AssignedOrderQueryViewModel>.Register(e => e.CustomerCodeOrName);//Executor:UniversalGenerator
		public string CustomerCodeOrName //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(CustomerCodeOrNameProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(CustomerCodeOrNameProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("顶层订单")]//Executor:UniversalGenerator
		public static readonly Property<string> TopOrderProperty = P<AssignedOrderQueryViewModel>.Register(e => e.TopOrder);//Executor:UniversalGenerator
		public string TopOrder //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(TopOrderProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(TopOrderProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("客户交期")]//Executor:UniversalGenerator
		public static readonly Property<DateRange> RequireDeliveryProperty = P<AssignedOrderQueryViewModel>.Register(e => e.RequireDelivery);//Executor:UniversalGenerator
		public DateRange RequireDelivery //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(RequireDeliveryProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(RequireDeliveryProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("工厂交期")]//Executor:UniversalGenerator
		public static readonly Property<DateRange> PromiseDeliveryProperty = P<AssignedOrderQueryViewModel>.Register(e => e.PromiseDelivery);//Executor:UniversalGenerator
		public DateRange PromiseDelivery //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(PromiseDeliveryProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(PromiseDeliveryProperty, value);//Executor:UniversalGenerator
			}
		}

		#endregion
	}
}
