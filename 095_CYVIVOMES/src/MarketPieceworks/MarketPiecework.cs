/*
 * Declares the stored record of the supermarket grass daily piecework report. It holds an employee
 * link, a work method and a date, the contract, customer and product details as plain text, and
 * decimal head counts, quantities, times, prices and wages. Every value sits in a registered
 * managed property, and each getter and setter reads or writes it through GetProperty, SetProperty
 * or the ref-id accessors. MarketPieceworkConfig maps all of these properties to the
 * Market_Piecework table. Nothing in the class computes one value from another, so averages and
 * wages stay exactly as they were set.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;

using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Resources.Employees;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Tech;
using Newtonsoft.Json.Linq;
using CYVIVO.Diagnostics;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;

using CYVIVO.CSM;
using CYVIVO.Rbac;
using CYVIVO.LogData;



namespace CYVIVO.MES.MarketPieceworks
{
    /// <summary>
    /// The entity is serializable, a root entity and queryable by criteria. Its label names it the
    /// supermarket grass daily piecework report.
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery()]
    [Label(" 超市草每日计件报表")]
    public class MarketPiecework : DataEntity
    {

        /// <summary>
        /// The employee link is stored as a double id. Both LogEmployee and UserNameView resolve
        /// through this one id.
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty LogEmployeeIdProperty = P<MarketPiecework>.RegisterRefId<double>(e => e.LogEmployeeId);
        public double LogEmployeeId
        {
            // The id is read through the nullable accessor and cast to double; an unset id reads as 0.
            get { return (double)(GetRefNullableId(LogEmployeeIdProperty) ?? 0d); }
            set { SetRefNullableId(LogEmployeeIdProperty, value); }
        }

        /// <summary>
        /// This is the entity side of the same link. It is registered on LogEmployeeIdProperty, so
        /// it and LogEmployeeId describe one employee reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> LogEmployeeProperty = P<MarketPiecework>.RegisterRef(e => e.LogEmployee, LogEmployeeIdProperty);
        public Employee LogEmployee
        {
            get { return GetRefEntity<Employee>(LogEmployeeProperty); }
            set { SetRefEntity(LogEmployeeProperty, value); }
        }


        /// <summary>
        /// The work method is nullable, so a record may carry no work method at all.
        /// </summary>
        [Label("作业方式")]
        public static readonly Property<WorkMethodEnum?> MethodProperty = P<MarketPiecework>.Register(e => e.Method);
        public WorkMethodEnum? Method
        {
            get { return GetProperty(MethodProperty); }
            set { SetProperty(MethodProperty, value); }
        }


        /// <summary>
        /// The work date is nullable. Unlike the decimal fields, it can be told apart from a
        /// default value when it is left unset.
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime?> WorkTimeProperty = P<MarketPiecework>.Register(e => e.WorkTime);
        public DateTime? WorkTime
        {
            get { return GetProperty(WorkTimeProperty); }
            set { SetProperty(WorkTimeProperty, value); }
        }


        /// <summary>
        /// ContractNo, CustomerName, ProductModel, Specs and OrderQty use the same names as the
        /// fields of MarketViewModel. The controller fills those MarketViewModel rows for contract
        /// selection.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<MarketPiecework>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }


        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<MarketPiecework>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }


        /// <summary>
        /// Status is free text rather than an enum, so the property accepts any string.
        /// </summary>
        [Label("状态")]
        public static readonly Property<string> StatusProperty = P<MarketPiecework>.Register(e => e.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }


        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<MarketPiecework>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }


        [Label("规格")]
        public static readonly Property<string> SpecsProperty = P<MarketPiecework>.Register(e => e.Specs);
        public string Specs
        {
            get { return GetProperty(SpecsProperty); }
            set { SetProperty(SpecsProperty, value); }
        }


        /// <summary>
        /// OrderQty and every decimal field after it are non-nullable. An amount nobody entered
        /// therefore reads the same as zero.
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<MarketPiecework>.Register(e => e.OrderQty);
        public decimal OrderQty
        {
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }


        /// <summary>
        /// All head counts are decimals. No rule in this class makes PerSum equal PerOld plus
        /// PerNew.
        /// </summary>
        [Label("人数")]
        public static readonly Property<decimal> PerSumProperty = P<MarketPiecework>.Register(e => e.PerSum);
        public decimal PerSum
        {
            get { return GetProperty(PerSumProperty); }
            set { SetProperty(PerSumProperty, value); }
        }


        [Label("完成数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<MarketPiecework>.Register(e => e.FinishQty);
        public decimal FinishQty
        {
            get { return GetProperty(FinishQtyProperty); }
            set { SetProperty(FinishQtyProperty, value); }
        }


        [Label("老人人数")]
        public static readonly Property<decimal> PerOldProperty = P<MarketPiecework>.Register(e => e.PerOld);
        public decimal PerOld
        {
            get { return GetProperty(PerOldProperty); }
            set { SetProperty(PerOldProperty, value); }
        }


        [Label("新人人数")]
        public static readonly Property<decimal> PerNewProperty = P<MarketPiecework>.Register(e => e.PerNew);
        public decimal PerNew
        {
            get { return GetProperty(PerNewProperty); }
            set { SetProperty(PerNewProperty, value); }
        }


        /// <summary>
        /// PerAvg, NewToOld and AfterAvg are stored as given. This class does not derive them from
        /// FinishQty or from the head counts.
        /// </summary>
        [Label("人均完成数量")]
        public static readonly Property<decimal> PerAvgProperty = P<MarketPiecework>.Register(e => e.PerAvg);
        public decimal PerAvg
        {
            get { return GetProperty(PerAvgProperty); }
            set { SetProperty(PerAvgProperty, value); }
        }


        [Label("新人分摊数量")]
        public static readonly Property<decimal> NewToOldProperty = P<MarketPiecework>.Register(e => e.NewToOld);
        public decimal NewToOld
        {
            get { return GetProperty(NewToOldProperty); }
            set { SetProperty(NewToOldProperty, value); }
        }


        [Label("分摊后均量")]
        public static readonly Property<decimal> AfterAvgProperty = P<MarketPiecework>.Register(e => e.AfterAvg);
        public decimal AfterAvg
        {
            get { return GetProperty(AfterAvgProperty); }
            set { SetProperty(AfterAvgProperty, value); }
        }


        /// <summary>
        /// The completion time is a plain decimal, and this class fixes no unit for it.
        /// </summary>
        [Label("完成时间")]
        public static readonly Property<decimal> TimeSpendProperty = P<MarketPiecework>.Register(e => e.TimeSpend);
        public decimal TimeSpend
        {
            get { return GetProperty(TimeSpendProperty); }
            set { SetProperty(TimeSpendProperty, value); }
        }


        [Label(" 计件单价")]
        public static readonly Property<decimal> UnitPriceProperty = P<MarketPiecework>.Register(e => e.UnitPrice);
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
            set { SetProperty(UnitPriceProperty, value); }
        }


        /// <summary>
        /// PerPrice, OrderPrice, SumPrice and HourlyPay are independent stored amounts. SumPrice is
        /// not computed here from UnitPrice, PerPrice or HourlyPay.
        /// </summary>
        [Label(" 计件工资")]
        public static readonly Property<decimal> PerPriceProperty = P<MarketPiecework>.Register(e => e.PerPrice);
        public decimal PerPrice
        {
            get { return GetProperty(PerPriceProperty); }
            set { SetProperty(PerPriceProperty, value); }
        }


        [Label("派工单")]
        public static readonly Property<decimal> OrderPriceProperty = P<MarketPiecework>.Register(e => e.OrderPrice);
        public decimal OrderPrice
        {
            get { return GetProperty(OrderPriceProperty); }
            set { SetProperty(OrderPriceProperty, value); }
        }


        [Label("合计工资")]
        public static readonly Property<decimal> SumPriceProperty = P<MarketPiecework>.Register(e => e.SumPrice);
        public decimal SumPrice
        {
            get { return GetProperty(SumPriceProperty); }
            set { SetProperty(SumPriceProperty, value); }
        }


        /// <summary>
        /// MarketPieceworkConfig gives Remark a column length of 1000. No other string property
        /// gets a length there.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<MarketPiecework>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }


        [Label("计时工资")]
        public static readonly Property<decimal> HourlyPayProperty = P<MarketPiecework>.Register(e => e.HourlyPay);
        public decimal HourlyPay
        {
            get { return GetProperty(HourlyPayProperty); }
            set { SetProperty(HourlyPayProperty, value); }
        }


        /// <summary>
        /// This read-only view property follows LogEmployee to its Code. It has no setter, so its
        /// value changes only through the employee link.
        /// </summary>
        [Label("人员姓名")]
        public static readonly Property<string> UserNameViewProperty = P<MarketPiecework>.RegisterView(e => e.UserNameView, p => p.LogEmployee.Code);
        public string UserNameView
        {
            get { return GetProperty(UserNameViewProperty); }
        }
    }
}
