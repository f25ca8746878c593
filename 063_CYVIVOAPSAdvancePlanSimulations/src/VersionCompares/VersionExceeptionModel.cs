/*
 * Entity row for version comparison that records, per process-tech order and factory, a suggested
 * start date, a suggested end date and a material kitting date. It holds only plain registered
 * properties, with no logic or table mapping in this class. The ids are doubles like the other ids
 * in this module, and the three dates are nullable, so a row can lack any of them.
 */
using CYVIVO.APS.AdvancePlan.Simulations.AdvancePlanKPIs;
using CYVIVO.APS.WipResources;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.VersionCompares
{
    /// <summary>
    /// 版本异常
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("版本对比")]
    public class VersionExceeptionModel : DataEntity
    {
        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        [Label("制程工艺单ID")]
        public readonly static Property<double> ProcessTechOrderIdProperty = P<VersionExceeptionModel>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// Stored as a plain value, not a reference property, so no order entity is loaded with it.
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 工厂ID
        /// </summary>
        [Label("工厂ID")]
        public readonly static Property<double> FactoryIdProperty = P<VersionExceeptionModel>.Register(e => e.FactoryId);
        /// <summary>
        /// Also a plain value, with no reference to a factory entity.
        /// </summary>
        public double FactoryId
        {
            get { return GetProperty(FactoryIdProperty); }
            set { SetProperty(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 建议开始日期
        /// </summary>
        [Label("建议开始日期")]
        public readonly static Property<DateTime?> SuggestStartProperty = P<VersionExceeptionModel>.Register(e => e.SuggestStart);
        /// <summary>
        /// Nullable, and nothing in this class requires it to precede SuggestEnd.
        /// </summary>
        public DateTime? SuggestStart
        {
            get { return GetProperty(SuggestStartProperty); }
            set { SetProperty(SuggestStartProperty, value); }
        }

        /// <summary>
        /// 建议结束日期
        /// </summary>
        [Label("建议结束日期")]
        public readonly static Property<DateTime?> SuggestEndProperty = P<VersionExceeptionModel>.Register(e => e.SuggestEnd);
        public DateTime? SuggestEnd
        {
            get { return GetProperty(SuggestEndProperty); }
            set { SetProperty(SuggestEndProperty, value); }
        }

        /// <summary>
        /// 齐套日期
        /// </summary>
        [Label("齐套日期")]
        public readonly static Property<DateTime?> RawMaterialDateProperty = P<VersionExceeptionModel>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// Kitting date, nullable and set independently of the suggested start and end.
        /// </summary>
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
    }
}
