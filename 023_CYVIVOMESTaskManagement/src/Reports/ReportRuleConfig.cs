/*
 * Defines a root data entity that stores, for one product family id, a reporting mode and a
 * boolean flag, and an entity config that maps the entity to a table. `MapTable()` is called
 * without a name, so the table name comes from the framework's default, and `MapAllProperties`
 * maps every registered property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.TaskManagement.Dispatchs;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 报工规则（按产品族）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("报工规则")]
    public class ReportRuleConfig : DataEntity
    {
        /// <summary>
        /// 产品族Id
        /// </summary>
        [Label("产品族")]
        public static readonly Property<double> ProductFamilyIdProperty = P<ReportRuleConfig>.Register(e => e.ProductFamilyId);
        /// <summary>
        /// This is a plain registered double, not a reference id, so there is no navigation entity.
        /// An unset value reads as 0 rather than null.
        /// </summary>
        public double ProductFamilyId
        {
            get { return GetProperty(ProductFamilyIdProperty); }
            set { SetProperty(ProductFamilyIdProperty, value); }
        }

        /// <summary>
        /// 报工方式
        /// </summary>
        [Label("报工方式")]
        public static readonly Property<ReportMode> ReportModeProperty = P<ReportRuleConfig>.Register(e => e.ReportMode);
        public ReportMode ReportMode
        {
            get { return GetProperty(ReportModeProperty); }
            set { SetProperty(ReportModeProperty, value); }
        }

        /// <summary>
        /// 共模比报工
        /// </summary>
        [Label("共模比报工")]
        public static readonly Property<bool> IsSyntypeProperty = P<ReportRuleConfig>.Register(e => e.IsSyntype);
        public bool IsSyntype
        {
            get { return GetProperty(IsSyntypeProperty); }
            set { SetProperty(IsSyntypeProperty, value); }
        }
    }

    internal class ReportRuleConfigConfig : EntityConfig<ReportRuleConfig>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
