/*
 * Declares a view model that holds one row of daily scheduling data as flat, registered values:
 * product order, item, route, customer and process tech order codes or names, quantities, delivery
 * and suggested dates, and a production date with its quantity, hours, shift and remark. Each
 * value has a static property object registered through P<ApDailyScheduleReachViewModel>.Register
 * and a CLR property whose getter and setter pass that object to GetProperty and SetProperty. No
 * value is kept in a field of this class. Unlike ApDailyScheduleViewModel, nothing here is a
 * reference or a view path, so every value must be assigned directly.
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
	    using CYVIVO.CSM.Customers;
	    using CYVIVO.APS.ProcessTechOrders;

    /// <summary>
    /// Derives from ViewModel rather than Entity and carries none of the Serializable, RootEntity
    /// or condition-query attributes that ApDailyScheduleViewModel has, so it has no key type and
    /// no reference properties.
    /// </summary>
    public class ApDailyScheduleReachViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// Each static field is the key that its CLR property's getter and setter use. The lambda
        /// names the CLR property in code, so a rename is checked by the compiler, but the Label
        /// text is a separate literal and is not.
        /// </summary>
        [Label(@"生产订单编码")]
        public static readonly CYVIVO.Domain.Property<string> ProductOrderCodeProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.ProductOrderCode);
        [Label(@"物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.ItemCode);
        [Label(@"物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.ItemName);
        [Label(@"制程路线")]
        public static readonly CYVIVO.Domain.Property<string> ProcessTechRouteNameProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.ProcessTechRouteName);
        [Label(@"客户名称")]
        public static readonly CYVIVO.Domain.Property<string> CustomerNameProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.CustomerName);
        [Label(@"制程工艺单")]
        public static readonly CYVIVO.Domain.Property<string> ProcessTechOrderCodeProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.ProcessTechOrderCode);
        [Label(@"制程名称")]
        public static readonly CYVIVO.Domain.Property<string> TechNameProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.TechName);
        /// <summary>
        /// Qty is a non-nullable decimal, so it always reads as a number and cannot express "not
        /// set". PlanQty below is nullable and can.
        /// </summary>
        [Label(@"订单数量")]
        public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<decimal>(e => e.Qty);
        /// <summary>
        /// Nullable, matching PlanQty on ApDailyScheduleViewModel, so a copied null stays null
        /// instead of becoming zero.
        /// </summary>
        [Label(@"计划数量")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<decimal>> PlanQtyProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.Nullable<decimal>>(e => e.PlanQty);
        /// <summary>
        /// RequireDelivery and PromiseDelivery are non-nullable DateTime, while SuggestStart,
        /// SuggestEnd and ProductionDate are nullable. Only the latter three can be left empty.
        /// </summary>
        [Label(@"客户交期")]
        public static readonly CYVIVO.Domain.Property<System.DateTime> RequireDeliveryProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.DateTime>(e => e.RequireDelivery);
        [Label(@"工厂交期")]
        public static readonly CYVIVO.Domain.Property<System.DateTime> PromiseDeliveryProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.DateTime>(e => e.PromiseDelivery);
        [Label(@"建议开始时间")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<System.DateTime>> SuggestStartProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.Nullable<System.DateTime>>(e => e.SuggestStart);
        [Label(@"建议结束日期")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<System.DateTime>> SuggestEndProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.Nullable<System.DateTime>>(e => e.SuggestEnd);
        /// <summary>
        /// ProductionDate, DQty, CostHour, ShiftName and Remark have no property of the same name
        /// on ApDailyScheduleViewModel, so they cannot be filled from it by name.
        /// </summary>
        [Label(@"生产日期")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<System.DateTime>> ProductionDateProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.Nullable<System.DateTime>>(e => e.ProductionDate);
        /// <summary>
        /// DQty is registered separately from Qty and PlanQty and is nullable, so all three
        /// quantities can differ on one row.
        /// </summary>
        [Label(@"数量")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<decimal>> DQtyProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.Nullable<decimal>>(e => e.DQty);
        [Label(@"消耗工时")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<decimal>> CostHourProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<System.Nullable<decimal>>(e => e.CostHour);
        [Label(@"班次")]
        public static readonly CYVIVO.Domain.Property<string> ShiftNameProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.ShiftName);
        /// <summary>
        /// Remark is the last registered value; a new value needs both a registered static field
        /// here and a CLR property below that uses it.
        /// </summary>
        [Label(@"备注")]
        public static readonly CYVIVO.Domain.Property<string> RemarkProperty = 
			P<ApDailyScheduleReachViewModel>
			.Register<string>(e => e.Remark);


        /// <summary>
        ///  获取或设置 生产订单编码
        /// </summary>
        public string ProductOrderCode
        {
            get
            {
                // Reads the value stored under ProductOrderCodeProperty in the base class; there
                // is no backing field.
                return GetProperty(ProductOrderCodeProperty);
            }
            set
            {
                // Writes go only through SetProperty with the same static key, so the getter and
                // setter must name the same property object or reads would return another value.
                SetProperty(ProductOrderCodeProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 物料编码
        /// </summary>
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
            set
            {
                SetProperty(ItemCodeProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 物料名称
        /// </summary>
        public string ItemName
        {
            get
            {
                // ItemName here is a plain string with a setter, whereas on
                // ApDailyScheduleViewModel it is a view over Item.Name.
                return GetProperty(ItemNameProperty);
            }
            set
            {
                SetProperty(ItemNameProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 制程路线
        /// </summary>
        public string ProcessTechRouteName
        {
            get
            {
                return GetProperty(ProcessTechRouteNameProperty);
            }
            set
            {
                SetProperty(ProcessTechRouteNameProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 客户名称
        /// </summary>
        public string CustomerName
        {
            get
            {
                // CustomerName is settable here; on ApDailyScheduleViewModel it is read-only and
                // derived from Customer.Name.
                return GetProperty(CustomerNameProperty);
            }
            set
            {
                SetProperty(CustomerNameProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 制程工艺单
        /// </summary>
        public string ProcessTechOrderCode
        {
            get
            {
                // Holds the process tech order as a code string; ApDailyScheduleViewModel holds it
                // as an id and entity reference instead.
                return GetProperty(ProcessTechOrderCodeProperty);
            }
            set
            {
                SetProperty(ProcessTechOrderCodeProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 制程名称
        /// </summary>
        public string TechName
        {
            get
            {
                return GetProperty(TechNameProperty);
            }
            set
            {
                SetProperty(TechNameProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 订单数量
        /// </summary>
        public decimal Qty
        {
            get
            {
                // Returns a decimal, never null, because QtyProperty is registered as
                // non-nullable.
                return GetProperty(QtyProperty);
            }
            set
            {
                SetProperty(QtyProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 计划数量
        /// </summary>
        public System.Nullable<decimal> PlanQty
        {
            get
            {
                // Returns null when no plan quantity has been set, so callers doing arithmetic
                // must handle the null case.
                return GetProperty(PlanQtyProperty);
            }
            set
            {
                SetProperty(PlanQtyProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 客户交期
        /// </summary>
        public System.DateTime RequireDelivery
        {
            get
            {
                // Non-nullable date, so callers cannot tell an unset value from a real date by
                // checking for null.
                return GetProperty(RequireDeliveryProperty);
            }
            set
            {
                SetProperty(RequireDeliveryProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 工厂交期
        /// </summary>
        public System.DateTime PromiseDelivery
        {
            get
            {
                return GetProperty(PromiseDeliveryProperty);
            }
            set
            {
                SetProperty(PromiseDeliveryProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 建议开始时间
        /// </summary>
        public System.Nullable<System.DateTime> SuggestStart
        {
            get
            {
                // Nullable: null means no suggested start is held.
                return GetProperty(SuggestStartProperty);
            }
            set
            {
                SetProperty(SuggestStartProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 建议结束日期
        /// </summary>
        public System.Nullable<System.DateTime> SuggestEnd
        {
            get
            {
                // Nullable like SuggestStart; nothing in this class requires SuggestEnd to be
                // later than SuggestStart.
                return GetProperty(SuggestEndProperty);
            }
            set
            {
                SetProperty(SuggestEndProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 生产日期
        /// </summary>
        public System.Nullable<System.DateTime> ProductionDate
        {
            get
            {
                // Null when no production date is held for the row.
                return GetProperty(ProductionDateProperty);
            }
            set
            {
                SetProperty(ProductionDateProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 数量
        /// </summary>
        public System.Nullable<decimal> DQty
        {
            get
            {
                // Returns the DQty value, which is independent of Qty and PlanQty.
                return GetProperty(DQtyProperty);
            }
            set
            {
                SetProperty(DQtyProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 消耗工时
        /// </summary>
        public System.Nullable<decimal> CostHour
        {
            get
            {
                // Nullable decimal; null is distinct from zero hours.
                return GetProperty(CostHourProperty);
            }
            set
            {
                SetProperty(CostHourProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 班次
        /// </summary>
        public string ShiftName
        {
            get
            {
                // Plain string; no link to a shift entity is held.
                return GetProperty(ShiftNameProperty);
            }
            set
            {
                SetProperty(ShiftNameProperty, value);
            }
        }

        /// <summary>
        ///  获取或设置 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                // Stores the remark under RemarkProperty; any string, including null, is passed
                // through.
                SetProperty(RemarkProperty, value);
            }
        }
    }
}
