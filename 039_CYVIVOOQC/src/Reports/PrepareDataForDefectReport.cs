/*
 * Defines the stored row for the finished-product top-10 defect report: how often one defect code
 * occurred for a given year, month, day and week. Each value lives in a registered managed
 * property that is read and written through GetProperty and SetProperty, and the Defect reference
 * is resolved from DefectId. The config maps the entity to its table with a composite index on
 * year, month and day.
 */
using System;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.Reports
{
    /// <summary>
    /// 缺陷排行表
    /// </summary>
    [Serializable, RootEntity]
    [Label("成品缺陷TOP10数据源表")]
    public class PrepareDataForDefectReport : DataEntity
    {
        /// <summary>
        /// 年
        /// </summary>
        [Label("年")]
        public static readonly Property<int> YearProperty = P<PrepareDataForDefectReport>.Register(e => e.Year);

        /// <summary>
        /// 月
        /// </summary>
        [Label("月")]
        public static readonly Property<int> MonthProperty = P<PrepareDataForDefectReport>.Register(e => e.Month);

        /// <summary>
        /// 日
        /// </summary>
        [Label("日")]
        public static readonly Property<int> DayProperty = P<PrepareDataForDefectReport>.Register(e => e.Day);

        /// <summary>
        /// 周
        /// </summary>
        [Label("周")]
        public static readonly Property<int> WeekProperty = P<PrepareDataForDefectReport>.Register(e => e.Week);

        /// <summary>
        /// 缺陷代码出现的次数
        /// </summary>
        [Label("缺陷代码出现的次数")]
        public static readonly Property<int> TotalCountProperty = P<PrepareDataForDefectReport>.Register(e => e.TotalCount);

        /// <summary>
        /// 缺陷代码Id
        /// </summary>
        [Label("缺陷代码")]
        public static readonly IRefIdProperty DefectIdProperty = P<PrepareDataForDefectReport>.RegisterRefId(e => e.DefectId);

        /// <summary>
        /// 缺陷代码
        /// </summary>
        public static readonly RefEntityProperty<Defect> DefectProperty = P<PrepareDataForDefectReport>.RegisterRef(e => e.Defect, DefectIdProperty);

        /// <summary>
        /// Gets or sets 年
        /// </summary>
        public int Year
        {
            // Reads the value from the managed property store rather than a field, so it follows
            // YearProperty's registration.
            get
            {
                return this.GetProperty(YearProperty);
            }

            // Writing through SetProperty keeps the value in the same store the getter reads.
            set
            {
                this.SetProperty(YearProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets 月
        /// </summary>
        public int Month
        {
            get
            {
                return this.GetProperty(MonthProperty);
            }

            set
            {
                this.SetProperty(MonthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets 日
        /// </summary>
        public int Day
        {
            get
            {
                return this.GetProperty(DayProperty);
            }

            set
            {
                this.SetProperty(DayProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets 周
        /// </summary>
        public int Week
        {
            // Week is stored as given; this class applies no calendar rule for numbering weeks.
            get
            {
                return this.GetProperty(WeekProperty);
            }

            set
            {
                this.SetProperty(WeekProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets 缺陷代码出现的次数
        /// </summary>
        public int TotalCount
        {
            // TotalCount holds the occurrence count of the defect for the row's date fields and is
            // stored as set, not summed here.
            get
            {
                return this.GetProperty(TotalCountProperty);
            }

            set
            {
                this.SetProperty(TotalCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets 缺陷代码Id
        /// </summary>
        public double DefectId { get => (double)GetRefId(DefectIdProperty); set => SetRefId(DefectIdProperty, value); }

        /// <summary>
        /// Gets or sets 缺陷代码
        /// </summary>
        public Defect Defect
        {
            // Resolves the Defect through DefectProperty, which is registered against
            // DefectIdProperty, so the entity follows the stored DefectId.
            get => GetRefEntity<Defect>(DefectProperty);
            set => SetRefEntity(DefectProperty, value);
        }
    }

    internal class PrepareDataForDefectReportConfig : EntityConfig<PrepareDataForDefectReport>
    {
        protected override void ConfigMeta()
        {
            // All registered properties, among them Year, Month, Day, Week, TotalCount and
            // DefectId, become columns of this table.
            this.Meta.MapTable("QMS_OQC_DEFECT_REPORT").MapAllProperties();

            this.Meta.EnablePhantoms();
            // One index over Year, Month and Day, in that order, serves lookups that filter by
            // date parts starting with the year.
            this.Meta.IndexGroupOnProperties(PrepareDataForDefectReport.YearProperty, PrepareDataForDefectReport.MonthProperty, PrepareDataForDefectReport.DayProperty);
        }
    }
}
