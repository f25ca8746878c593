/*
 * Defines a KPI record keyed by module and name that holds a nullable goal, actual value and
 * grade, along with the module and grade enums it uses; KpiModelConfig maps every property to the
 * entity's table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.KPI
{
    /// <summary>
    /// 模块分类
    /// </summary>
    public enum ModuleCategory
    {
        /// <summary>
        /// QMS is the only module category defined.
        /// </summary>
        [Label("QMS")]
        QMS = 0,
    }

    /// <summary>
    /// 指标等级（比图表预警等级 ChartAlertLevel 小 1：绿、黄、红）
    /// </summary>
    public enum KpiGrade
    {
        /// <summary>
        /// Values rise with severity, from Green 0 to Red 2.
        /// </summary>
        [Label("绿")]
        Green = 0,
        [Label("黄")]
        Yellow = 1,
        [Label("红")]
        Red = 2,
    }

    /// <summary>
    /// KPI 指标：按模块、名称区分，保存目标值、实际值与等级
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("KPI指标")]
    [DisplayMember("Name")]
    public class KpiModel : DataEntity
    {
        [Label("模块")]
        public static readonly Property<ModuleCategory> ModuleCategoryProperty = P<KpiModel>.Register(e => e.ModuleCategory);
        public ModuleCategory ModuleCategory
        {
            get { return GetProperty(ModuleCategoryProperty); }
            set { SetProperty(ModuleCategoryProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<KpiModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Goal and Actual are nullable, so a KPI can be stored before either value is known.
        /// </summary>
        [Label("目标值")]
        public static readonly Property<decimal?> GoalProperty = P<KpiModel>.Register(e => e.Goal);
        public decimal? Goal
        {
            get { return GetProperty(GoalProperty); }
            set { SetProperty(GoalProperty, value); }
        }

        [Label("实际值")]
        public static readonly Property<decimal?> ActualProperty = P<KpiModel>.Register(e => e.Actual);
        public decimal? Actual
        {
            get { return GetProperty(ActualProperty); }
            set { SetProperty(ActualProperty, value); }
        }

        /// <summary>
        /// No code here derives the grade from Goal and Actual; it is stored exactly as it is set.
        /// </summary>
        [Label("等级")]
        public static readonly Property<KpiGrade?> KpiGradeProperty = P<KpiModel>.Register(e => e.KpiGrade);
        public KpiGrade? KpiGrade
        {
            get { return GetProperty(KpiGradeProperty); }
            set { SetProperty(KpiGradeProperty, value); }
        }
    }

    internal class KpiModelConfig : EntityConfig<KpiModel>
    {
        protected override void ConfigMeta()
        {
            // No table name is passed, so the table name comes from the framework's convention,
            // and every registered property becomes a column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
