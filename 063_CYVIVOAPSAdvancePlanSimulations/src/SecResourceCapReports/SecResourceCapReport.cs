/*
 * Persists one capacity row per secondary resource: the number of usable units, the standard
 * capacity in hours and a wastage percentage, linked to SubResource through SecondaryResourceId.
 * SecondaryResourceName and AlgorithmMarking are read-only view values pulled through that link,
 * so they are filled only when a query eager-loads view properties. BeginDate and EndDate are not
 * stored: the controller copies them in from the query criteria, and the detail helper needs both
 * to build its day-by-day rows.
 */
using CYVIVO.APS.SubResources;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechTypes;
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports
{
    /// <summary>
    /// 副资源产能表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SecResourceCapReportCriteria))]
    [Label("副资源产能表")]
    public class SecResourceCapReport : DataEntity
    {
        #region 副资源编码
        /// <summary>
        /// 副资源编码
        /// </summary>
        [Label("副资源编码")]
        public readonly static IRefIdProperty SecondaryResourceIdProperty = P<SecResourceCapReport>.RegisterRefId(e => e.SecondaryResourceId, ReferenceType.Normal);
        /// <summary>
        /// Key of the referenced SubResource. The duplicate rule checks it, so a second report for
        /// the same resource is rejected, and the detail helper uses it to fetch order loadings.
        /// </summary>
        public Double SecondaryResourceId
        {
            get { return (double)GetRefId(SecondaryResourceIdProperty); }
            set { SetRefId(SecondaryResourceIdProperty, value); }
        }

        /// <summary>
        /// 副资源编码
        /// </summary>
		public static readonly RefEntityProperty<SubResource> SecondaryResourceProperty = P<SecResourceCapReport>.RegisterRef(e => e.SecondaryResource, SecondaryResourceIdProperty);
        /// <summary>
        /// Entity behind SecondaryResourceId; both view properties below read through it, and the
        /// duplicate rule's message reads its Code.
        /// </summary>
        public SubResource SecondaryResource
        {
            get { return this.GetRefEntity(SecondaryResourceProperty); }
            set { this.SetRefEntity(SecondaryResourceProperty, value); }
        }

        #endregion

        #region 可用数量
        /// <summary>
        /// 可用数量
        /// </summary>
        [Label("可用数量")]
        public readonly static Property<int> UsableQtyProperty = P<SecResourceCapReport>.Register(e => e.UsableQty);
        /// <summary>
        /// Usable units; the helper multiplies this by StandardCapacity, so zero gives a daily
        /// usable capacity of zero.
        /// </summary>
        public int UsableQty
        {
            get { return GetProperty(UsableQtyProperty); }
            set { SetProperty(UsableQtyProperty, value); }
        }
        #endregion

        #region 副资源产能损耗率(%)
        /// <summary>
        /// 副资源产能损耗率(%)
        /// </summary>
        [Label("副资源产能损耗率(%)")]
        public readonly static Property<decimal> CapacityWastageRateProperty = P<SecResourceCapReport>.Register(e => e.CapacityWastageRate);
        /// <summary>
        /// A percentage, not a fraction: the helper computes UsableQty * StandardCapacity * (100 -
        /// rate) / 100, so 3 units at 8 hours with rate 10 give 21.6 per day, and a rate above 100
        /// makes that figure negative.
        /// </summary>
        public decimal CapacityWastageRate
        {
            get { return GetProperty(CapacityWastageRateProperty); }
            set { SetProperty(CapacityWastageRateProperty, value); }
        }
        #endregion

        #region 开始日期
        /// <summary>
        /// 开始日期
        /// </summary>
        [Label("开始日期")]
        public readonly static Property<DateTime?> BeginDateProperty = P<SecResourceCapReport>.Register(e => e.BeginDate);
        /// <summary>
        /// Has no column; it is set from the criteria's date range after each query, and the helper
        /// reads it with .Value, so it must be set before details are built.
        /// </summary>
        public DateTime? BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }
        #endregion

        #region 结束日期
        /// <summary>
        /// 结束日期
        /// </summary>
        [Label("结束日期")]
        public readonly static Property<DateTime?> EndDateProperty = P<SecResourceCapReport>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }
        #endregion

        #region 标准产能(小时)
        /// <summary>
        /// 标准产能(小时)
        /// </summary>
        [Label("标准产能(小时)")]
        public readonly static Property<decimal> StandardCapacityProperty = P<SecResourceCapReport>.Register(e => e.StandardCapacity);
        /// <summary>
        /// Hours per unit; the same figure is applied to every day of the detail range.
        /// </summary>
        public decimal StandardCapacity
        {
            get { return GetProperty(StandardCapacityProperty); }
            set { SetProperty(StandardCapacityProperty, value); }
        }
        #endregion

        /// <summary>
        /// 算法类型
        /// </summary>
        [Label("算法类型")]
        public readonly static Property<AlgorithmMarking> AlgorithmMarkingProperty = P<SecResourceCapReport>.RegisterView(e => e.AlgorithmMarking, p => p.SecondaryResource.SubResourceType.AlgorithmMarking);

        /// <summary>
        /// Read-only view value from SecondaryResource.SubResourceType.AlgorithmMarking, filled
        /// when the row is loaded with view properties.
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
            get { return GetProperty(AlgorithmMarkingProperty); }
        }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [Label("副资源名称")]
        public readonly static Property<String> SecondaryResourceNameProperty = P<SecResourceCapReport>.RegisterView(e => e.SecondaryResourceName, p => p.SecondaryResource.Name);

        /// <summary>
        /// Read-only view value from SecondaryResource.Name, loaded the same way as
        /// AlgorithmMarking.
        /// </summary>
        public String SecondaryResourceName
        {
            get { return GetProperty(SecondaryResourceNameProperty); }
        }
    }
}
