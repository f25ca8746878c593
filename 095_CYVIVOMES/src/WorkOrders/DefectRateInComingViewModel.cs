/*
 * Holds one row of the incoming-material defect breakdown that hangs under a DefectRateViewModel.
 * The row carries the work order number, the material code, name and spec, the issued and
 * replenished quantity, the production batch, the incoming defect count, and the defect rate as
 * both a decimal and a display string. Each value is stored in a managed property registered once
 * as a static field, and the instance accessors only read and write through GetProperty and
 * SetProperty. The parent link is a double id registered as a Parent reference, with the
 * DefectRateViewModel property registered against that same id. The parent reaches these rows
 * through its DefectRateInComingViewModels list.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
namespace CYVIVO.MES.WorkOrders
{
    ///<summary>
    /// 生产不良率-来料不良视图
    ///</summary>
    [Serializable]
    [RootEntity]
    [Label("生产不良率-来料不良视图")]
    public class DefectRateInComingViewModel : ViewModel
    {
        #region 属性
        #region 父对象Id

        /// <summary>
        /// 父对象Id属性 
        /// </summary>
        [Label("父对象")]
        public static readonly IRefIdProperty DefectRateViewModelIdProperty = P<DefectRateInComingViewModel>.RegisterRefId<double>(e => e.DefectRateViewModelId, referenceType: ReferenceType.Parent);

        /// <summary>
        /// 父对象Id 
        /// </summary>
        public double DefectRateViewModelId
        {
            // GetRefId is cast to double because the id was registered with RegisterRefId<double>,
            // so any other stored type would make this cast throw.
            get { return (double)GetRefId(DefectRateViewModelIdProperty); }
            // The id and the DefectRateViewModel property below share one registered link, so
            // setting the id here is another way of choosing the parent row.
            set { SetRefId(DefectRateViewModelIdProperty, value); }
        }
        #endregion

        #region 父对象
        /// <summary>
        /// 父对象属性 
        /// </summary>
        public static readonly RefEntityProperty<DefectRateViewModel> DefectRateViewModelProperty = P<DefectRateInComingViewModel>.RegisterRef<DefectRateViewModel>(e => e.DefectRateViewModel, DefectRateViewModelIdProperty);

        /// <summary>
        /// 父对象 
        /// </summary>
        public DefectRateViewModel DefectRateViewModel
        {
            // The entity is resolved through DefectRateViewModelProperty, which RegisterRef bound
            // to DefectRateViewModelIdProperty, so it tracks that id.
            get { return GetRefEntity<DefectRateViewModel>(DefectRateViewModelProperty); }
            // Assigning the parent entity goes through the same registered reference as the id
            // above, so both accessors describe one link.
            set { this.SetRefEntity(DefectRateViewModelProperty, value); }
        }
        #endregion

        #region 工单号

        /// <summary>
        /// WorkOrderNo属性 
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<DefectRateInComingViewModel>.Register<string>(e => e.WorkOrderNo);

        /// <summary>
        /// 工单号 
        /// </summary>
        public string WorkOrderNo
        {
            // Plain string value with no checks, so null and empty are stored as given.
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }
        #endregion

        #region 物料编码

        /// <summary>
        /// MaterialCode属性 
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> MaterialCodeProperty = P<DefectRateInComingViewModel>.Register<string>(e => e.MaterialCode);

        /// <summary>
        /// 物料编码 
        /// </summary>
        public string MaterialCode
        {
            get { return GetProperty(MaterialCodeProperty); }
            set { this.SetProperty(MaterialCodeProperty, value); }
        }
        #endregion

        #region 物料名称

        /// <summary>
        /// MaterialName属性 
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> MaterialNameProperty = P<DefectRateInComingViewModel>.Register<string>(e => e.MaterialName);

        /// <summary>
        /// 物料名称 
        /// </summary>
        public string MaterialName
        {
            get { return GetProperty(MaterialNameProperty); }
            set { this.SetProperty(MaterialNameProperty, value); }
        }
        #endregion

        #region 规格型号

        /// <summary>
        /// SpecModel属性 
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecModelProperty = P<DefectRateInComingViewModel>.Register<string>(e => e.SpecModel);

        /// <summary>
        /// 规格型号 
        /// </summary>
        public string SpecModel
        {
            get { return GetProperty(SpecModelProperty); }
            set { this.SetProperty(SpecModelProperty, value); }
        }
        #endregion

        #region 领补料数

        /// <summary>
        /// IssueReplenishQty属性 
        /// </summary>
        [Label("领补料数")]
        public static readonly Property<decimal> IssueReplenishQtyProperty = P<DefectRateInComingViewModel>.Register<decimal>(e => e.IssueReplenishQty);

        /// <summary>
        /// 领补料数 
        /// </summary>
        public decimal IssueReplenishQty
        {
            // The decimal quantity is kept apart from DefectQty and DefectRate, and nothing in
            // this type derives one value from another.
            get { return GetProperty(IssueReplenishQtyProperty); }
            set { this.SetProperty(IssueReplenishQtyProperty, value); }
        }
        #endregion

        #region 生产批次

        /// <summary>
        /// ProductionBatch属性 
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductionBatchProperty = P<DefectRateInComingViewModel>.Register<string>(e => e.ProductionBatch);

        /// <summary>
        /// 生产批次 
        /// </summary>
        public string ProductionBatch
        {
            get { return GetProperty(ProductionBatchProperty); }
            set { this.SetProperty(ProductionBatchProperty, value); }
        }
        #endregion

        #region 来料不良数

        /// <summary>
        /// DefectQty属性 
        /// </summary>
        [Label("来料不良数")]
        public static readonly Property<decimal> DefectQtyProperty = P<DefectRateInComingViewModel>.Register<decimal>(e => e.DefectQty);

        /// <summary>
        /// 来料不良数 
        /// </summary>
        public decimal DefectQty
        {
            // The count is stored exactly as set, and this class computes no rate from it.
            get { return GetProperty(DefectQtyProperty); }
            set { this.SetProperty(DefectQtyProperty, value); }
        }
        #endregion

        #region 来料不良率（%）

        /// <summary>
        /// DefectRate属性 
        /// </summary>
        [Label("来料不良率（%）")]
        public static readonly Property<decimal> DefectRateProperty = P<DefectRateInComingViewModel>.Register<decimal>(e => e.DefectRate);

        /// <summary>
        /// 来料不良率（%） 
        /// </summary>
        public decimal DefectRate
        {
            // The rate is a plain stored decimal that its label marks as a percentage, and nothing
            // here keeps it in step with DefectRateStr.
            get { return GetProperty(DefectRateProperty); }
            set { this.SetProperty(DefectRateProperty, value); }
        }

        #endregion

        #region 来料不良率（%）

        /// <summary>
        /// DefectRateStr属性 
        /// </summary>
        [Label("来料不良率（%）")]
        public static readonly Property<string> DefectRateStrProperty = P<DefectRateInComingViewModel>.Register<string>(e => e.DefectRateStr);

        /// <summary>
        /// 来料不良率（%）显示内容
        /// </summary>
        public string DefectRateStr
        {
            // This is the string form of the rate under the same label, filled in separately from
            // the decimal DefectRate.
            get { return GetProperty(DefectRateStrProperty); }
            set { this.SetProperty(DefectRateStrProperty, value); }
        }
        #endregion

        #endregion
    }
}
