/*
 * Declares a root entity, keyed by a string, for one daily scheduling row linked to a product
 * order, an item, a process route, a process tech, a customer and a process tech order. Each link
 * is a pair: a weak ref-id property registered with RegisterRefId<double>, and a ref-entity
 * property registered with RegisterRef against that id property, so each entity is resolved
 * through its id. ItemCode, ItemName, TechName and CustomerName are view properties whose values
 * are defined by a path through a reference, such as Item.Code. Quantities and dates are plain
 * registered values. ApDailyScheduleViewModelCriteria is named as the condition-query type.
 */
namespace CYVIVO.APS.AdvancePlan.ApDailySchedules.ViewModels
{
    using System;
	using System.Linq.Expressions;
    using CYVIVO;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
	
	    using CYVIVO.APS.ProductionOrders;
	    using CYVIVO.APS.ProcessTechRoutes;
	    using CYVIVO.Items;
	    using CYVIVO.Resources.ProcessTechs;
	    using CYVIVO.CSM.Customers;
	    using CYVIVO.APS.ProcessTechOrders;

    /// <summary>
    /// 制程工艺单-每日排产计划
    /// </summary>
	[Serializable]
	[CYVIVO.RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(ApDailyScheduleViewModelCriteria))]
    [Label(@"制程工艺进度")]
    public class ApDailyScheduleViewModel : CYVIVO.Domain.Entity<string>
    {
	
		/// <summary>
        ///  生产订单
        /// </summary>
        public static readonly CYVIVO.Domain.IRefIdProperty ProductOrderIdProperty = 
            P<ApDailyScheduleViewModel>.RegisterRefId<double>(e => e.ProductOrderId, ReferenceType.Weak);

        /// <summary>
        /// 获取或设置 生产订单
        /// </summary>
        public double ProductOrderId
        {
            // Reads the id through ProductOrderIdProperty and casts it to a non-nullable double.
            // ProcessTechRouteId and ProcessTechId instead use GetRefNullableId and return
            // double?.
            get{ return (double)GetRefId(ProductOrderIdProperty); }
            // ProductOrder is resolved through this id property, because ProductOrderProperty is
            // registered with ProductOrderIdProperty.
            set{ SetRefId(ProductOrderIdProperty, value); }
        }
	
	/// <summary>
        /// 获取或设置 生产订单
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.APS.ProductionOrders.ProductOrder> ProductOrderProperty = 
            P<ApDailyScheduleViewModel>.RegisterRef<CYVIVO.APS.ProductionOrders.ProductOrder>(e => e.ProductOrder, ProductOrderIdProperty);
        /// <summary>
        /// 获取或设置 生产订单
        /// </summary>
        public CYVIVO.APS.ProductionOrders.ProductOrder ProductOrder
        {
            // ProductOrderProperty's initializer reads ProductOrderIdProperty. Static initializers
            // run in textual order, so the id field must stay declared above it or RegisterRef
            // would receive null. The same rule holds for every id and reference pair below.
            get{ return GetRefEntity<CYVIVO.APS.ProductionOrders.ProductOrder>(ProductOrderProperty);}
            // Assigns the product order through the reference property tied to
            // ProductOrderIdProperty.
            set{ SetRefEntity(ProductOrderProperty, value); }
        }
	
		/// <summary>
        ///  物料
        /// </summary>
        [Label(@"物料")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = 
            P<ApDailyScheduleViewModel>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Weak);

        /// <summary>
        /// 获取或设置 物料
        /// </summary>
        public double ItemId
        {
            get{ return (double)GetRefId(ItemIdProperty); }
            set{ SetRefId(ItemIdProperty, value); }
        }
	
	/// <summary>
        /// 获取或设置 物料
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = 
            P<ApDailyScheduleViewModel>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 获取或设置 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // ItemCode and ItemName are both defined by paths through this reference, so they
            // follow whichever item is referenced.
            get{ return GetRefEntity<CYVIVO.Items.Item>(ItemProperty);}
            set{ SetRefEntity(ItemProperty, value); }
        }
	
		/// <summary>
        /// 物料编码
        /// </summary>
        [Label(@"物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = 
            P<ApDailyScheduleViewModel>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 获取 物料编码
        /// </summary>
        public string ItemCode
        {
			// ItemCode is read-only. Its value comes from the view path p.Item.Code, so the way to
			// change it is to change Item or ItemId.
			get{ return GetProperty(ItemCodeProperty); }
		}
	
		/// <summary>
        /// 物料名称
        /// </summary>
        [Label(@"物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = 
            P<ApDailyScheduleViewModel>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 获取或设置 物料名称
        /// </summary>
        public string ItemName
        {
            // Defined by the view path p.Item.Name.
            get{ return GetProperty(ItemNameProperty); }
            // Unlike ItemCode and CustomerName, this view property also has a setter, which writes
            // through SetProperty under ItemNameProperty.
            set{ SetProperty(ItemNameProperty, value); }
        }
	
		/// <summary>
        ///  制程路线
        /// </summary>
        [Label(@"制程路线")]
        public static readonly CYVIVO.Domain.IRefIdProperty ProcessTechRouteIdProperty = 
            P<ApDailyScheduleViewModel>.RegisterRefId<double>(e => e.ProcessTechRouteId, ReferenceType.Weak);

        /// <summary>
        /// 获取或设置 制程路线
        /// </summary>
        public double? ProcessTechRouteId
        {
            // Returns double?, where null means no process route is referenced.
            get{ return (double?)GetRefNullableId(ProcessTechRouteIdProperty); }
            // Passing null clears the route id.
            set{ SetRefNullableId(ProcessTechRouteIdProperty, value); }
        }
	
	/// <summary>
        /// 获取或设置 制程路线
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute> ProcessTechRouteProperty = 
            P<ApDailyScheduleViewModel>.RegisterRef<CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute>(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        /// <summary>
        /// 获取或设置 制程路线
        /// </summary>
        public CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute ProcessTechRoute
        {
            // No view property in this class reads through the route reference.
            get{ return GetRefEntity<CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute>(ProcessTechRouteProperty);}
            set{ SetRefEntity(ProcessTechRouteProperty, value); }
        }
	
		/// <summary>
        ///  制程工艺
        /// </summary>
        [Label(@"制程工艺")]
        public static readonly CYVIVO.Domain.IRefIdProperty ProcessTechIdProperty = 
            P<ApDailyScheduleViewModel>.RegisterRefId<double>(e => e.ProcessTechId, ReferenceType.Weak);

        /// <summary>
        /// 获取或设置 制程工艺
        /// </summary>
        public double? ProcessTechId
        {
            // Nullable like ProcessTechRouteId; TechName depends on the ProcessTech resolved from
            // this id.
            get{ return (double?)GetRefNullableId(ProcessTechIdProperty); }
            set{ SetRefNullableId(ProcessTechIdProperty, value); }
        }
	
	/// <summary>
        /// 获取或设置 制程工艺
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Resources.ProcessTechs.ProcessTech> ProcessTechProperty = 
            P<ApDailyScheduleViewModel>.RegisterRef<CYVIVO.Resources.ProcessTechs.ProcessTech>(e => e.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// 获取或设置 制程工艺
        /// </summary>
        public CYVIVO.Resources.ProcessTechs.ProcessTech ProcessTech
        {
            // TechName's view path, p.ProcessTech.Name, goes through this reference.
            get{ return GetRefEntity<CYVIVO.Resources.ProcessTechs.ProcessTech>(ProcessTechProperty);}
            set{ SetRefEntity(ProcessTechProperty, value); }
        }
	
		/// <summary>
        /// 制程名称
        /// </summary>
        [Label(@"制程名称")]
        public static readonly CYVIVO.Domain.Property<string> TechNameProperty = 
            P<ApDailyScheduleViewModel>.RegisterView<string>(e => e.TechName, p => p.ProcessTech.Name);

        /// <summary>
        /// 获取或设置 制程名称
        /// </summary>
        public string TechName
        {
			// The value is defined by p.ProcessTech.Name.
			get{ return GetProperty(TechNameProperty); }
            // Like ItemName, this view property has a setter that writes through SetProperty under
            // TechNameProperty.
            set{ SetProperty(TechNameProperty, value); }
		}
	
		/// <summary>
        ///  客户
        /// </summary>
        [Label(@"客户")]
        public static readonly CYVIVO.Domain.IRefIdProperty CustomerIdProperty = 
            P<ApDailyScheduleViewModel>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Weak);

        /// <summary>
        /// 获取或设置 客户
        /// </summary>
        public double? CustomerId
        {
            get{ return (double?)GetRefId(CustomerIdProperty); }
            set{ SetRefId(CustomerIdProperty, value); }
        }
	
	/// <summary>
        /// 获取或设置 客户
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = 
            P<ApDailyScheduleViewModel>.RegisterRef<CYVIVO.CSM.Customers.Customer>(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 获取或设置 客户
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Customer
        {
            // CustomerName's view path, p.Customer.Name, reads through this reference.
            get{ return GetRefEntity<CYVIVO.CSM.Customers.Customer>(CustomerProperty);}
            set{ SetRefEntity(CustomerProperty, value); }
        }
	
		/// <summary>
        /// 客户名称
        /// </summary>
        [Label(@"客户名称")]
        public static readonly CYVIVO.Domain.Property<string> CustomerNameProperty = 
            P<ApDailyScheduleViewModel>.RegisterView<string>(e => e.CustomerName, p => p.Customer.Name);

        /// <summary>
        /// 获取 客户名称
        /// </summary>
        public string CustomerName
        {
			// Read-only; the value comes from p.Customer.Name, so it changes only when Customer or
			// CustomerId changes.
			get{ return GetProperty(CustomerNameProperty); }
		}
	
		/// <summary>
        /// 制程工艺单
        /// </summary>
        [Label(@"制程工艺单")]
        public static readonly CYVIVO.Domain.IRefIdProperty ProcessTechOrderIdProperty = 
            P<ApDailyScheduleViewModel>.RegisterRefId<double>(e => e.ProcessTechOrderId, ReferenceType.Weak);

        /// <summary>
        /// 获取或设置 制程工艺单
        /// </summary>
        public double ProcessTechOrderId
        {
            get{ return (double)GetRefNullableId(ProcessTechOrderIdProperty); }
            set{ SetRefNullableId(ProcessTechOrderIdProperty, value); }
        }
	
	/// <summary>
        /// 获取或设置 制程工艺单
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder> ProcessTechOrderProperty = 
            P<ApDailyScheduleViewModel>.RegisterRef<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        /// <summary>
        /// 获取或设置 制程工艺单
        /// </summary>
        public CYVIVO.APS.ProcessTechOrders.ProcessTechOrder ProcessTechOrder
        {
            // No view property here reads through this reference. ApDailyScheduleReachViewModel
            // carries the same link only as the string ProcessTechOrderCode.
            get{ return GetRefEntity<CYVIVO.APS.ProcessTechOrders.ProcessTechOrder>(ProcessTechOrderProperty);}
            set{ SetRefEntity(ProcessTechOrderProperty, value); }
        }
		
        /// <summary>
        /// From here on, values are plain registered properties, not references. Their names and
        /// types match those on ApDailyScheduleReachViewModel.
        /// </summary>
        [Label(@"订单数量")]
		public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = 
			P<ApDailyScheduleViewModel>
			.Register<decimal>(e => e.Qty);
		
		/// <summary>
        /// 订单数量
        /// </summary>
		public decimal Qty{
			// Non-nullable decimal, so it always reads as a number.
			get{ return GetProperty(QtyProperty); }
			set{ SetProperty(QtyProperty,value); }
		}
		
        /// <summary>
        /// Nullable, unlike Qty: a row can exist with no plan quantity.
        /// </summary>
        [Label(@"计划数量")]
		public static readonly CYVIVO.Domain.Property<decimal?> PlanQtyProperty = 
			P<ApDailyScheduleViewModel>
			.Register<decimal?>(e => e.PlanQty);
		
		/// <summary>
        /// 计划数量
        /// </summary>
		public decimal? PlanQty{
			get{ return GetProperty(PlanQtyProperty); }
			// Null is stored as given, so it stays distinct from a zero plan quantity.
			set{ SetProperty(PlanQtyProperty,value); }
		}
		
        /// <summary>
        /// Non-nullable, like PromiseDelivery; only the suggested dates below may be null.
        /// </summary>
        [Label(@"客户交期")]
		public static readonly CYVIVO.Domain.Property<DateTime> RequireDeliveryProperty = 
			P<ApDailyScheduleViewModel>
			.Register<DateTime>(e => e.RequireDelivery);
		
		/// <summary>
        /// 客户交期
        /// </summary>
		public DateTime RequireDelivery{
			get{ return GetProperty(RequireDeliveryProperty); }
			set{ SetProperty(RequireDeliveryProperty,value); }
		}
		
        [Label(@"工厂交期")]
		public static readonly CYVIVO.Domain.Property<DateTime> PromiseDeliveryProperty = 
			P<ApDailyScheduleViewModel>
			.Register<DateTime>(e => e.PromiseDelivery);
		
		/// <summary>
        /// 工厂交期
        /// </summary>
		public DateTime PromiseDelivery{
			// Returns the stored factory delivery date; it is a separate value from
			// RequireDelivery, and nothing here relates the two.
			get{ return GetProperty(PromiseDeliveryProperty); }
			set{ SetProperty(PromiseDeliveryProperty,value); }
		}
		
        /// <summary>
        /// Nullable: null means no suggested start is held.
        /// </summary>
        [Label(@"建议开始时间")]
		public static readonly CYVIVO.Domain.Property<DateTime?> SuggestStartProperty = 
			P<ApDailyScheduleViewModel>
			.Register<DateTime?>(e => e.SuggestStart);
		
		/// <summary>
        /// 建议开始时间
        /// </summary>
		public DateTime? SuggestStart{
			get{ return GetProperty(SuggestStartProperty); }
			set{ SetProperty(SuggestStartProperty,value); }
		}
		
        /// <summary>
        /// Nullable like SuggestStart; no ordering between the two dates is enforced here.
        /// </summary>
        [Label(@"建议结束日期")]
		public static readonly CYVIVO.Domain.Property<DateTime?> SuggestEndProperty = 
			P<ApDailyScheduleViewModel>
			.Register<DateTime?>(e => e.SuggestEnd);
		
		/// <summary>
        /// 建议结束日期
        /// </summary>
		public DateTime? SuggestEnd{
			get{ return GetProperty(SuggestEndProperty); }
			// Stores the value under SuggestEndProperty; null is accepted.
			set{ SetProperty(SuggestEndProperty,value); }
		}
    }
}
