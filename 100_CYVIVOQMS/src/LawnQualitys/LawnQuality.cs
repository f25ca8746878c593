/*
 * Defines the daily lawn quality entity, which holds one month-to-date amount per date, team and
 * quality type, along with its table mapping. LawnQualityConfig maps every property to a column of
 * QMS_PRT_LAWNQUALITY, overrides the column names for Date and Type, and enables phantoms for the
 * entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.LawnQualitys.Enums;

namespace CYVIVO.QMS.LawnQualitys
{
    /// <summary>
    /// 草坪质量日报：某日、某班组、某质量类型的月累计数量。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草坪质量")]
    public class LawnQuality : DataEntity
    {
        [Label("日期")]
        public static readonly Property<DateTime> DateProperty = P<LawnQuality>.Register(e => e.Date);
        public DateTime Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }

        /// <summary>
        /// Team and Type are stored as enum values. Nothing in this entity or its config makes the
        /// date, team and type combination unique.
        /// </summary>
        [Label("班组")]
        public static readonly Property<TeamEnum> TeamProperty = P<LawnQuality>.Register(e => e.Team);
        public TeamEnum Team
        {
            get { return GetProperty(TeamProperty); }
            set { SetProperty(TeamProperty, value); }
        }

        [Label("质量类型")]
        public static readonly Property<QualityTypeEnum> TypeProperty = P<LawnQuality>.Register(e => e.Type);
        public QualityTypeEnum Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 月累计数量
        /// </summary>
        [Label("月累计")]
        public static readonly Property<decimal> MonthToDateProperty = P<LawnQuality>.Register(e => e.MonthToDate);
        /// <summary>
        /// Held as decimal, so month-to-date amounts keep fractional parts without binary
        /// floating-point rounding.
        /// </summary>
        public decimal MonthToDate
        {
            get { return GetProperty(MonthToDateProperty); }
            set { SetProperty(MonthToDateProperty, value); }
        }
    }

    internal class LawnQualityConfig : EntityConfig<LawnQuality>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_PRT_LAWNQUALITY").MapAllProperties();
            // Only Date and Type get explicit column names, DATE_ and TYPE_. Every other property
            // keeps the column name that MapAllProperties gives it, so renaming a property changes
            // its column.
            Meta.Property(LawnQuality.DateProperty).MapColumn().HasColumnName("DATE_");
            Meta.Property(LawnQuality.TypeProperty).MapColumn().HasColumnName("TYPE_");
            Meta.EnablePhantoms();
        }
    }
}
