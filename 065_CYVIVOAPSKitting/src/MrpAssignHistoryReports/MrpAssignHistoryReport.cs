/*
 * Root entity that holds one saved version of an MRP assignment report. It records a version
 * number, plan name, assignment time and cut-off date, a sync flag, and summary figures such as
 * demand orders, kitted orders, kitting rate and advice counts. It also keeps a remark, the id of
 * the report it was taken from and a reference to its MrpAssignProject. ConditionQueryType binds
 * it to MrpAssignHistoryReportCriteria, whose Fetch supplies the query results. Demand detail rows
 * point back to it through their HistoryReportId, and it keeps no list of them itself. The config
 * class maps it to APS_MRP_HIS_REPORT.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 高级物料需求计划(历史版本)
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("VersionNo")]
    [Label("高级物料需求计划(历史版本)")]
    [ConditionQueryType(typeof(MrpAssignHistoryReportCriteria))]
    public class MrpAssignHistoryReport : DataEntity
    {
        #region 基础属性
        /// <summary>
        /// 版本号
        /// </summary>
        [Label("版本号")]
        public static readonly Property<string> VersionNoProperty = P<MrpAssignHistoryReport>.Register(e => e.VersionNo);
        /// <summary>
        /// DisplayMember names this property as the one that stands for the report, so versions are
        /// told apart by this string.
        /// </summary>
        public string VersionNo
        {
            get { return GetProperty(VersionNoProperty); }
            set { this.SetProperty(VersionNoProperty, value); }
        }

        /// <summary>
        /// 分配方案名称
        /// </summary>
        [Label("分配方案名称")]
        public static readonly Property<string> AssignNameProperty = P<MrpAssignHistoryReport>.Register(e => e.AssignName);
        public string AssignName
        {
            get { return GetProperty(AssignNameProperty); }
            set { this.SetProperty(AssignNameProperty, value); }
        }

        /// <summary>
        /// 展算时间
        /// </summary>
        [Label("展算时间")]
        public static readonly Property<DateTime> AssignTimeProperty = P<MrpAssignHistoryReport>.Register(e => e.AssignTime);
        /// <summary>
        /// Non-nullable DateTime, unlike the expected kitting date on detail rows, so every report
        /// carries an assignment time.
        /// </summary>
        public DateTime AssignTime
        {
            get { return GetProperty(AssignTimeProperty); }
            set { this.SetProperty(AssignTimeProperty, value); }
        }

        /// <summary>
        /// MRP计算截止日期
        /// </summary>
        [Label("MRP计算截止日期")]
        public static readonly Property<DateTime> AssignEndTimeProperty = P<MrpAssignHistoryReport>.Register(e => e.AssignEndTime);
        /// <summary>
        /// A separate date from AssignTime: the cut-off for the MRP calculation, not the moment the
        /// run happened.
        /// </summary>
        public DateTime AssignEndTime
        {
            get { return GetProperty(AssignEndTimeProperty); }
            set { this.SetProperty(AssignEndTimeProperty, value); }
        }

        /// <summary>
        /// 是否同步数据
        /// </summary>
        [Label("是否同步数据")]
        public static readonly Property<bool> IsSyncDataProperty = P<MrpAssignHistoryReport>.Register(e => e.IsSyncData);
        public bool IsSyncData
        {
            get { return GetProperty(IsSyncDataProperty); }
            set { this.SetProperty(IsSyncDataProperty, value); }
        }

        /// <summary>
        /// 需求订单数
        /// </summary>
        [Label("需求订单数")]
        public static readonly Property<decimal> DemandOrderQtyProperty = P<MrpAssignHistoryReport>.Register(e => e.DemandOrderQty);
        /// <summary>
        /// A count held as decimal, like the other summary figures, so it can be compared with
        /// KittingOrderQty without conversion.
        /// </summary>
        public decimal DemandOrderQty
        {
            get { return GetProperty(DemandOrderQtyProperty); }
            set { this.SetProperty(DemandOrderQtyProperty, value); }
        }

        /// <summary>
        /// 齐套订单数
        /// </summary>
        [Label("齐套订单数")]
        public static readonly Property<decimal> KittingOrderQtyProperty = P<MrpAssignHistoryReport>.Register(e => e.KittingOrderQty);
        public decimal KittingOrderQty
        {
            get { return GetProperty(KittingOrderQtyProperty); }
            set { this.SetProperty(KittingOrderQtyProperty, value); }
        }

        /// <summary>
        /// 齐套率
        /// </summary>
        [Label("齐套率")]
        public static readonly Property<decimal> KittingRateProperty = P<MrpAssignHistoryReport>.Register(e => e.KittingRate);
        /// <summary>
        /// Stored as given and not computed here from DemandOrderQty and KittingOrderQty. Whoever
        /// writes the report must keep the three figures consistent.
        /// </summary>
        public decimal KittingRate
        {
            get { return GetProperty(KittingRateProperty); }
            set { this.SetProperty(KittingRateProperty, value); }
        }

        /// <summary>
        /// 生产建议数
        /// </summary>
        [Label("生产建议数")]
        public static readonly Property<decimal> ProductAdviceQtyProperty = P<MrpAssignHistoryReport>.Register(e => e.ProductAdviceQty);
        public decimal ProductAdviceQty
        {
            get { return GetProperty(ProductAdviceQtyProperty); }
            set { this.SetProperty(ProductAdviceQtyProperty, value); }
        }

        /// <summary>
        /// 采购建议数
        /// </summary>
        [Label("采购建议数")]
        public static readonly Property<decimal> PurchaseAdviceQtyProperty = P<MrpAssignHistoryReport>.Register(e => e.PurchaseAdviceQty);
        public decimal PurchaseAdviceQty
        {
            get { return GetProperty(PurchaseAdviceQtyProperty); }
            set { this.SetProperty(PurchaseAdviceQtyProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(4000)]
        public static readonly Property<string> RemarkProperty = P<MrpAssignHistoryReport>.Register(e => e.Remark);
        /// <summary>
        /// The MaxLength attribute and the config's HasLength both use 4000. Change them together
        /// so validation and column size match.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 原始报告Id
        /// </summary>
        [Label("原始报告Id")]
        public static readonly Property<double> OriginalReportIdProperty = P<MrpAssignHistoryReport>.Register(e => e.OriginalReportId);
        /// <summary>
        /// A plain double registered with Register, not a reference. It records which report this
        /// version came from but gives no navigation to it.
        /// </summary>
        public double OriginalReportId
        {
            get { return GetProperty(OriginalReportIdProperty); }
            set { this.SetProperty(OriginalReportIdProperty, value); }
        }

        /// <summary>
        /// 方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<MrpAssignHistoryReport>.Register(e => e.ProjectType);
        /// <summary>
        /// Non-nullable here, while the criteria's ProjectType is nullable so that a query can
        /// leave it unset.
        /// </summary>
        public ProjectType ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }
        #endregion

        #region 引用属性
        /// <summary>
        /// 方案
        /// </summary>
        public static readonly IRefIdProperty MrpAssignProjectIdProperty = P<MrpAssignHistoryReport>.RegisterRefId(e => e.MrpAssignProjectId, ReferenceType.Association);
        /// <summary>
        /// Id of the assignment project this version belongs to. It is non-nullable and read with a
        /// cast to double.
        /// </summary>
        public double MrpAssignProjectId
        {
            get { return (double)GetRefId(MrpAssignProjectIdProperty); }
            set { SetRefId(MrpAssignProjectIdProperty, value); }
        }

        /// <summary>
        /// Bound to MrpAssignProjectIdProperty, giving the project entity behind that id.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignProject> MrpAssignProjectProperty = P<MrpAssignHistoryReport>.RegisterRef(e => e.MrpAssignProject, MrpAssignProjectIdProperty);
        public MrpAssignProject MrpAssignProject
        {
            get { return GetRefEntity(MrpAssignProjectProperty); }
            set { this.SetRefEntity(MrpAssignProjectProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// Configures the storage of MrpAssignHistoryReport.
    /// </summary>
    internal class MrpAssignHistoryReportConfig : EntityConfig<MrpAssignHistoryReport>
    {
        protected override void ConfigMeta()
        {
            // Every registered property becomes a column of this table.
            Meta.MapTable("APS_MRP_HIS_REPORT")
                .MapAllProperties();
            // Sets the Remark column length to match the MaxLength(4000) attribute on the
            // property.
            Meta.Property(MrpAssignHistoryReport.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.DisableDataSync();
            Meta.DisablePhantoms();
        }
    }
}
