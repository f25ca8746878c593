/*
 * Holds the optional filter values for listing MonthOutput records. Every filter is nullable, and
 * null means "do not filter on this". Fetch resolves MonthOutputController from AppRuntime.Service
 * and passes this criteria object to GetMonthOutputs. That method turns each non-null value into a
 * Where clause and reads ordering and paging from this object. Factory and Process pair a nullable
 * ref-id with a ref-entity property, as on MonthOutput.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.SuperToBigGoods
{
    [Serializable]
    [QueryEntity]
    public class MonthOutputCriteria : Criteria
    {
        /// <summary>
        /// The year is compared with YEAR() of MonthOutput.YearMonth. Setting it without Month
        /// returns the whole year.
        /// </summary>
        [Label("年份")]
        public static readonly Property<int?> YearProperty = P<MonthOutputCriteria>.Register(e => e.Year);
        public int? Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// The month is matched against MONTH() only, so Month = 3 with no Year returns March
        /// records of every year.
        /// </summary>
        [Label("月份")]
        public static readonly Property<int?> MonthProperty = P<MonthOutputCriteria>.Register(e => e.Month);
        public int? Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        /// <summary> 工厂标识 </summary>
        [Required]
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<MonthOutputCriteria>.RegisterRefId(e => e.FactoryId);

        /// <summary> 工厂 </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<MonthOutputCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// Reading through GetRefNullableId lets an unset factory come back as null, and the
        /// controller then skips the factory filter.
        /// </summary>
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary> 工序 </summary> 
        [Required]
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MonthOutputCriteria>.RegisterRefId(e => e.ProcessId);
        [Label("工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<MonthOutputCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Like FactoryId, a null ProcessId leaves the process unfiltered. A value is compared for
        /// equality with MonthOutput.ProcessId.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary> 基准 </summary>
        [Label("基准")]
        public static readonly Property<BaseType?> BaseTypeProperty = P<MonthOutputCriteria>.Register(e => e.BaseType);
        /// <summary>
        /// The nullable BaseType lets the query cover all base types when it is left unset.
        /// </summary>
        public BaseType? BaseType
        {
            get { return GetProperty(BaseTypeProperty); }
            set { SetProperty(BaseTypeProperty, value); }
        }

        /// <summary> 目标产量 </summary>
        [Label("目标产量")]
        public static readonly Property<decimal?> TargetOutputProperty = P<MonthOutputCriteria>.Register(e => e.TargetOutput);
        /// <summary>
        /// A set TargetOutput is matched by exact decimal equality, not as a range.
        /// </summary>
        public decimal? TargetOutput
        {
            get { return GetProperty(TargetOutputProperty); }
            set { SetProperty(TargetOutputProperty, value); }
        }

        /// <summary>
        /// Fetch delegates to the controller, passing this object, so the filters, OrderInfoList
        /// and PagingInfo set here drive the whole query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<MonthOutputController>().GetMonthOutputs(this);
        }
    }
}
