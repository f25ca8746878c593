/*
 * Stores one monthly production target, a decimal target output, for a given month, factory,
 * process and base type. Each value is registered once as a static property descriptor through
 * P<MonthOutput>. Its CLR property then reads and writes through GetProperty/SetProperty, so the
 * entity's property store holds the data. Factory and Process each pair a ref-id property with a
 * ref-entity property registered against that id. Lists of these entities are fetched through
 * MonthOutputCriteria.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.SuperToBigGoods
{
    /// <summary>
    /// 月目标清单产量
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(MonthOutputCriteria))]
    [Label("月目标清单产量")]
    public class MonthOutput : DataEntity
    {
        /// <summary> 年月 </summary>
        [Label("年月")]
        public static readonly Property<DateTime> YearMonthProperty = P<MonthOutput>.Register(e => e.YearMonth);
        /// <summary>
        /// The value holds a full DateTime, but the controller filters only on its year and month
        /// parts, and the validation messages format it as "yyyy-MM".
        /// </summary>
        public DateTime YearMonth
        {
            get { return GetProperty(YearMonthProperty); }
            set { SetProperty(YearMonthProperty, value); }
        }

        /// <summary> 工厂ID </summary>
        [Required]
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<MonthOutput>.RegisterRefId(e => e.FactoryId);

        /// <summary> 工厂 </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<MonthOutput>.RegisterRef(e => e.Factory,
            FactoryIdProperty);

        /// <summary>
        /// The id is exposed as a double, matching the double? ids on MonthOutputCriteria that the
        /// controller compares against. FactoryIdProperty is marked Required.
        /// </summary>
        public double FactoryId
        {
            get { return (double)GetRefId(FactoryIdProperty); }
            set { SetRefId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// FactoryProperty is registered against FactoryIdProperty, so this entity accessor and
        /// FactoryId work on the same reference.
        /// </summary>
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
        /// <summary> 工序ID </summary>
        [Required]
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MonthOutput>.RegisterRefId(e => e.ProcessId);

        /// <summary> 工序 </summary>
        [Label("工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<MonthOutput>.RegisterRef(e => e.Process,
            ProcessIdProperty);

        /// <summary>
        /// The process id works like FactoryId: a double, with a Required id property, and
        /// ProcessProperty is registered against it.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary> 基准 </summary>
        [Label("基准")]
        public static readonly Property<BaseType> BaseTypeProperty = P<MonthOutput>.Register(e => e.BaseType);
        /// <summary>
        /// BaseType is the fourth key, with YearMonth, FactoryId and ProcessId, in the
        /// not-duplicate rule in MonthOutputConfig.
        /// </summary>
        public BaseType BaseType
        {
            get { return GetProperty(BaseTypeProperty); }
            set { SetProperty(BaseTypeProperty, value); }
        }

        /// <summary> 目标产量 </summary>
        [Label("目标产量")]
        public static readonly Property<decimal> TargetOutputProperty = P<MonthOutput>.Register(e => e.TargetOutput);
        /// <summary>
        /// MonthOutputConfig rejects a value of zero or less: 0 or -5 fails validation, while 0.01
        /// passes.
        /// </summary>
        public decimal TargetOutput
        {
            get { return GetProperty(TargetOutputProperty); }
            set { SetProperty(TargetOutputProperty, value); }
        }
    }
}
