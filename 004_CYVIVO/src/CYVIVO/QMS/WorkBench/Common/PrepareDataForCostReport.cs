/*
 * Defines a persisted row for the quality-cost report: a Cost amount with its CostType for a given
 * Year and Month. The values are held in managed properties, so reads and writes go through the
 * framework. The config class maps every registered property to the QMS_COST_REPORT table and
 * enables phantoms for the entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.WorkBench.Common
{
    [Serializable]
    [RootEntity]
    [Label("质量成本报表数据表")]
    public class PrepareDataForCostReport : DataEntity
    {
        [Label("年")]
        public static readonly Property<int> YearProperty = P<PrepareDataForCostReport>.Register(e => e.Year);
        public int Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        [Label("月")]
        public static readonly Property<int> MonthProperty = P<PrepareDataForCostReport>.Register(e => e.Month);
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }
        [Label("成本")]
        public static readonly Property<decimal> CostProperty = P<PrepareDataForCostReport>.Register(e => e.Cost);
        public decimal Cost
        {
            get { return GetProperty(CostProperty); }
            set { SetProperty(CostProperty, value); }
        }

        [Label("")]
        public static readonly Property<QMS.WorkBench.Common.CostType> CostTypeProperty = P<PrepareDataForCostReport>.Register(e => e.CostType);
        public QMS.WorkBench.Common.CostType CostType
        {
            get { return GetProperty(CostTypeProperty); }
            set { SetProperty(CostTypeProperty, value); }
        }
    }

    class PrepareDataForCostReportConfig : EntityConfig<PrepareDataForCostReport>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers every registered property, so a new Register call in the
            // entity needs a matching column in this table.
            Meta.MapTable("QMS_COST_REPORT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
