/*
 * Declares the row entity for a version comparison of production and process orders. Each value
 * lives in the DataEntity base's property storage under a static Property key registered with
 * P<VersionContrastModel>.Register, and each wrapper property only reads or writes through that
 * key. Suggested dates, the raw material date, duration and delivery deviation are held as text,
 * while RequireDelivery is a DateTime.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.VersionCompares
{
    /// <summary>
    /// Adding a property takes both a static registration and a wrapper that passes that same key
    /// to GetProperty and SetProperty. A wrapper using another key would read or write that other
    /// property instead.
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("版本对比")]
    public class VersionContrastModel : DataEntity
    {
        /// <summary>
        /// 制程工艺单Id
        /// </summary>
        [Label("制程工艺单ID")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<VersionContrastModel>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// Numeric id of the process order the row describes; ProcessTechOrderCode carries its code
        /// as text.
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 变动类型
        /// </summary>
        [Required]
        [Label("变动类型")]
        public static readonly Property<string> ChangeTypeProperty = P<VersionContrastModel>.Register(e => e.ChangeType);
        /// <summary>
        /// ChangeType is the only property in this class marked Required.
        /// </summary>
        public string ChangeType
        {
            get { return GetProperty(ChangeTypeProperty); }
            set { SetProperty(ChangeTypeProperty, value); }
        }

        /// <summary>
        /// 生产单编码
        /// </summary>
        [Label("生产单编码")]
        public static readonly Property<string> ProductionOrderCodeProperty = P<VersionContrastModel>.Register(e => e.ProductionOrderCode);
        /// <summary>
        /// Production order code as text; no production order id is kept beside it.
        /// </summary>
        public string ProductionOrderCode
        {
            get { return GetProperty(ProductionOrderCodeProperty); }
            set { SetProperty(ProductionOrderCodeProperty, value); }
        }

        /// <summary>
        /// 制程工艺单编码
        /// </summary>
        [Label("制程工艺单编码")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<VersionContrastModel>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<VersionContrastModel>.Register(e => e.ItemCode);
        /// <summary>
        /// Item code and item name are kept as two separate text values.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<VersionContrastModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<VersionContrastModel>.Register(e => e.CustomerName);
        /// <summary>
        /// Only the customer name is kept, with no customer id.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 制程名称
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<VersionContrastModel>.Register(e => e.ProcessTechName);
        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }

        /// <summary>
        /// 制程类型
        /// </summary>
        [Label("制程类型")]
        public static readonly Property<string> ProcessTechTypeProperty = P<VersionContrastModel>.Register(e => e.ProcessTechType);
        public string ProcessTechType
        {
            get { return GetProperty(ProcessTechTypeProperty); }
            set { SetProperty(ProcessTechTypeProperty, value); }
        }
        /// <summary>
        /// 订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<VersionContrastModel>.Register(e => e.OrderQty);
        /// <summary>
        /// Quantity is a decimal while Sam is a double, so arithmetic mixing them needs an explicit
        /// conversion.
        /// </summary>
        public decimal OrderQty
        {
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }

        /// <summary>
        /// 工厂名称
        /// </summary> 
        [Label("工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<VersionContrastModel>.Register(e => e.FactoryName);
        /// <summary>
        /// Only the factory name is kept here, while VersionExceeptionModel in this namespace
        /// carries a FactoryId.
        /// </summary>
        public string FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
            set { SetProperty(FactoryNameProperty, value); }
        }

        /// <summary>
        /// 订单状态
        /// </summary> 
        [Label("订单状态")]
        public static readonly Property<int> StateProperty = P<VersionContrastModel>.Register(e => e.State);
        /// <summary>
        /// State is a plain int; the codes it may hold are not defined in this class.
        /// </summary>
        public int State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 生产周期
        /// </summary>
        [Label("生产周期")]
        public static readonly Property<string> DurationProperty = P<VersionContrastModel>.Register(e => e.Duration);
        /// <summary>
        /// Duration is text, so it cannot be summed or compared as a length of time without
        /// parsing.
        /// </summary>
        public string Duration
        {
            get { return GetProperty(DurationProperty); }
            set { SetProperty(DurationProperty, value); }
        }
        /// <summary>
        /// 部件基本工艺定额
        /// </summary>
        [Label("工艺定额")]
        public static readonly Property<double> SamProperty= P<VersionContrastModel>.Register(e => e.Sam);
  
        public double Sam
        {
            get { return GetProperty(SamProperty); }
            set { SetProperty(SamProperty, value); }
        }

        /// <summary>
        /// 排后开始日期
        /// </summary>
        [Label("建议开始日期")]
        public static readonly Property<string> SuggestStartStrProperty = P<VersionContrastModel>.Register(e => e.SuggestStartStr);

        /// <summary>
        /// Held as text rather than DateTime, so comparing or ordering two values compares
        /// characters, not dates. Format dates before assigning them.
        /// </summary>
        public string SuggestStartStr
        {
            get { return GetProperty(SuggestStartStrProperty); }
            set { SetProperty(SuggestStartStrProperty, value); }
        }

        /// <summary>
        /// 排后结束日期
        /// </summary>
        [Label("建议结束日期")]
        public static readonly Property<string> SuggestEndStrProperty = P<VersionContrastModel>.Register(e => e.SuggestEndStr);

        /// <summary>
        /// Same text form as SuggestStartStr.
        /// </summary>
        public string SuggestEndStr
        {
            get { return GetProperty(SuggestEndStrProperty); }
            set { SetProperty(SuggestEndStrProperty, value); }
        }

        /// <summary>
        /// 齐料日期
        /// </summary>
        [Label("齐套时间")]
        public static readonly Property<string> RawMaterialDateProperty = P<VersionContrastModel>.Register(e => e.RawMaterialDate);

        /// <summary>
        /// Also text, even though it names a date.
        /// </summary>
        public string RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        /// <summary>
        /// 客户需求交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<VersionContrastModel>.Register(e => e.RequireDelivery);

        /// <summary>
        /// The one real date on the row. As a non-nullable DateTime, it cannot represent a missing
        /// requirement.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 排后交期偏差天数
        /// </summary>
        [Label("交期偏差天数")]
        public static readonly Property<string> RequireDeliveryDayProperty = P<VersionContrastModel>.Register(e => e.RequireDeliveryDay);

        /// <summary>
        /// Text, so the deviation in days must be parsed before any arithmetic.
        /// </summary>
        public string RequireDeliveryDay
        {
            get { return GetProperty(RequireDeliveryDayProperty); }
            set { SetProperty(RequireDeliveryDayProperty, value); }
        }

    }
}
