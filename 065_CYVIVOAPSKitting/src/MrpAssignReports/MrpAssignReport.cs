/*
 * Defines the root entity for one MRP assign run: the project it came from, its name, run time,
 * project type, cut-off date, a sync flag, and order and advice totals. The ConditionQueryType
 * attribute ties it to MrpAssignReportCriteria, whose Fetch asks MrpAssignReportService for
 * matching reports. DisplayMember makes AssignName the member shown for a report.
 * MrpAssignDemandDetail rows point back here through MrpAssignReportId, and as in that entity each
 * accessor forwards to a statically registered property and holds no field of its own.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 高级物料需求规划
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(MrpAssignReportCriteria))]
    [DisplayMember("AssignName")]
    [Label("高级物料需求计划")]
    public class MrpAssignReport : DataEntity
    {
        /// <summary>
        /// 高级物料分配方案ID
        /// </summary>
        public static readonly IRefIdProperty MrpAssignProjectIdProperty =
            P<MrpAssignReport>.RegisterRefId(e => e.MrpAssignProjectId, ReferenceType.Normal);
        /// <summary>
        /// 高级物料分配方案ID
        /// </summary>
        public double MrpAssignProjectId
        {
            // The raw id from GetRefId is cast to double, because ids in this model are doubles.
            // The reference is Normal, so the report is a root of its own and is not owned by the
            // project.
            get { return (double)this.GetRefId(MrpAssignProjectIdProperty); }
            set { this.SetRefId(MrpAssignProjectIdProperty, value); }
        }

        /// <summary>
        /// 高级物料分配方案
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignProject> MrpAssignProjectProperty = P<MrpAssignReport>.RegisterRef(e => e.MrpAssignProject, MrpAssignProjectIdProperty);
        /// <summary>
        /// 高级物料分配方案
        /// </summary>
        public MrpAssignProject MrpAssignProject
        {
            // MrpAssignProjectProperty is registered on top of MrpAssignProjectIdProperty, so the
            // entity and the id are two views of one reference.
            get { return this.GetRefEntity(MrpAssignProjectProperty); }
            set { this.SetRefEntity(MrpAssignProjectProperty, value); }
        }


        /// <summary>
        /// 展算方案名称
        /// </summary>
        [Label("分配方案名称")]
        public static readonly Property<string> AssignNameProperty = P<MrpAssignReport>.Register(e => e.AssignName);
        /// <summary>
        /// 展算方案名称
        /// </summary>
        public string AssignName
        {
            // DisplayMember on the class names this property, so it is the text that stands for a
            // report wherever one is displayed.
            get { return this.GetProperty(AssignNameProperty); }
            set { this.SetProperty(AssignNameProperty, value); }
        }


        /// <summary>
        /// 展算时间
        /// </summary>
        [Label("展算时间")]
        public static readonly Property<DateTime> AssignTimeProperty = P<MrpAssignReport>.Register(e => e.AssignTime);
        /// <summary>
        /// 展算时间
        /// </summary>
        public DateTime AssignTime
        {
            // A non-nullable DateTime, unlike ExpectKittingDate on the detail rows, so every
            // report carries some value here.
            get { return this.GetProperty(AssignTimeProperty); }
            set { this.SetProperty(AssignTimeProperty, value); }
        }


        /// <summary>
        /// 项目类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<MrpAssignReport>.Register(e => e.ProjectType);
        /// <summary>
        /// 项目类型
        /// </summary>
        public ProjectType ProjectType
        {
            // Uses the ProjectType enum from the MrpAssignProjects.Enums namespace, the same
            // namespace that the config file imports.
            get { return this.GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }


        /// <summary>
        /// 分配截止时间
        /// </summary>
        [Label("MRP计算截止日期")]
        public static readonly Property<DateTime> AssignEndTimeProperty = P<MrpAssignReport>.Register(e => e.AssignEndTime);
        /// <summary>
        /// 分配截止时间
        /// </summary>
        public DateTime AssignEndTime
        {
            // A separate value from AssignTime; nothing in this class orders the two or checks
            // that the cut-off falls after the run time.
            get { return this.GetProperty(AssignEndTimeProperty); }
            set { this.SetProperty(AssignEndTimeProperty, value); }
        }


        /// <summary> 同步工程数据 </summary>
        [Label("是否同步数据")]
        public static readonly Property<bool> IsSyncDataProperty = P<MrpAssignReport>.Register(e => e.IsSyncData);
        /// <summary> 同步工程数据 </summary>
        public bool IsSyncData
        {
            // A plain bool, whereas the detail entity uses the YesNo enum for its flag; this
            // accessor calls GetProperty without the this qualifier and behaves the same.
            get { return GetProperty(IsSyncDataProperty); }
            set { SetProperty(IsSyncDataProperty, value); }
        }


        /// <summary>
        /// 需求订单数
        /// </summary>
        [Label("需求订单数")]
        public static readonly Property<decimal> DemandOrderQtyProperty = P<MrpAssignReport>.Register(e => e.DemandOrderQty);
        /// <summary>
        /// 需求订单数
        /// </summary>
        public decimal DemandOrderQty
        {
            // Held as a decimal even though it counts orders, which matches KittingOrderQty so the
            // two can be compared directly.
            get { return this.GetProperty(DemandOrderQtyProperty); }
            set { this.SetProperty(DemandOrderQtyProperty, value); }
        }


        /// <summary>
        /// 齐套订单数
        /// </summary>
        [Label("齐套订单数")]
        public static readonly Property<decimal> KittingOrderQtyProperty = P<MrpAssignReport>.Register(e => e.KittingOrderQty);
        /// <summary>
        /// 齐套订单数
        /// </summary>
        public decimal KittingOrderQty
        {
            // Stored as given; this class does not count kitted orders itself.
            get { return this.GetProperty(KittingOrderQtyProperty); }
            set { this.SetProperty(KittingOrderQtyProperty, value); }
        }


        /// <summary>
        /// 齐套率
        /// </summary>
        [Label("齐套率")]
        public static readonly Property<decimal> KittingRateProperty = P<MrpAssignReport>.Register(e => e.KittingRate);
        /// <summary>
        /// 齐套率
        /// </summary>
        public decimal KittingRate
        {
            // Stored as given; no code in this class divides KittingOrderQty by DemandOrderQty, so
            // the three values agree only if whoever sets them keeps them in step.
            get { return this.GetProperty(KittingRateProperty); }
            set { this.SetProperty(KittingRateProperty, value); }
        }


        /// <summary>
        /// 生产建议数
        /// </summary>
        [Label("生产建议数")]
        public static readonly Property<decimal> ProductAdviceQtyProperty = P<MrpAssignReport>.Register(e => e.ProductAdviceQty);
        /// <summary>
        /// 生产建议数
        /// </summary>
        public decimal ProductAdviceQty
        {
            // A stored total only; this class does not derive it from the detail rows.
            get { return this.GetProperty(ProductAdviceQtyProperty); }
            set { this.SetProperty(ProductAdviceQtyProperty, value); }
        }


        /// <summary>
        /// 采购建议数
        /// </summary>
        [Label("采购建议数")]
        public static readonly Property<decimal> PurchaseAdviceQtyProperty = P<MrpAssignReport>.Register(e => e.PurchaseAdviceQty);
        /// <summary>
        /// 采购建议数
        /// </summary>
        public decimal PurchaseAdviceQty
        {
            // A stored total only, set apart from ProductAdviceQty and not summed with it anywhere
            // in this class.
            get { return this.GetProperty(PurchaseAdviceQtyProperty); }
            set { this.SetProperty(PurchaseAdviceQtyProperty, value); }
        }


        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(4000)]
        public static readonly Property<string> RemarkProperty = P<MrpAssignReport>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // The MaxLength(4000) attribute here and the HasLength(4000) call in
            // MrpAssignReportConfig must be changed together so that validation and column size
            // keep matching.
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
    }
}
