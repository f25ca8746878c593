/*
 * Holds one inspection line for a serial number, such as a measured value against its lower and
 * upper spec limits, the process step, the unit and the result. It is a child entity whose parent
 * id points to WorkOrderInspectionSn, and it fills that parent's InspectionSnDtlList. The value
 * and both limits are stored as strings alongside an integer precision, and this class does no
 * numeric comparison between them. Rows are persisted in WO_INS_SN_DTL.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// ChildEntity marks this type as owned by a root rather than standing alone, and its owner is
    /// given by the Parent reference below.
    /// </summary>
    [System.Serializable]
    [ChildEntity]
    [Label("工单序列号生产检验明细")]
    public class WorkOrderInspectionSnDtl : DataEntity
    {

        #region 域属性&域方法

        [Label("工单检验序列号")]
        public static readonly IRefIdProperty WorkOrderInspectionSnIdProperty = P<WorkOrderInspectionSnDtl>.RegisterRefId(e => e.WorkOrderInspectionSnId, ReferenceType.Parent);
        /// <summary>
        /// Registering the reference with ReferenceType.Parent is what makes this id the owner
        /// link, and that ties these rows to the parent's InspectionSnDtlList.
        /// </summary>
        public double WorkOrderInspectionSnId
        {
            get { return (double)GetRefId(WorkOrderInspectionSnIdProperty); }
            set { SetRefId(WorkOrderInspectionSnIdProperty, value); }
        }

        /// <summary>
        /// The parent reference is built on WorkOrderInspectionSnIdProperty, so it and the id hold
        /// one value.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrderInspectionSn> WorkOrderInspectionSnProperty = P<WorkOrderInspectionSnDtl>.RegisterRef(e => e.WorkOrderInspectionSn, WorkOrderInspectionSnIdProperty);
        public WorkOrderInspectionSn WorkOrderInspectionSn
        {
            get { return GetRefEntity(WorkOrderInspectionSnProperty); }
            set { SetRefEntity(WorkOrderInspectionSnProperty, value); }
        }

        [Label("序列号")]
        public static readonly Property<string> LabelNoProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.LabelNo);
        /// <summary>
        /// This serial number is stored on the line itself, as well as on the parent. Nothing here
        /// keeps the two values in step.
        /// </summary>
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }


        [Label("工步")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkOrderInspectionSnDtl>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// This id points to the Process step the check belongs to, and ProcessProperty resolves
        /// it.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<WorkOrderInspectionSnDtl>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.InspectionResult);
        /// <summary>
        /// The result is nullable, so a line can be saved before any outcome is set.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        [Label("检验类别")]
        public static readonly Property<string> CategoryProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.Category);
        /// <summary>
        /// 检验类别
        /// </summary>
        public string Category
        {
            // The category is free text with no check against a list of allowed values.
            get { return GetProperty(CategoryProperty); }
            set { SetProperty(CategoryProperty, value); }
        }

        [Label("检验项目")]
        public static readonly Property<string> NameProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.Name);
        /// <summary>
        /// 检验项目名称
        /// </summary>
        public string Name
        {
            // The item name is stored as plain text on each line rather than as a reference to a
            // definition.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("检测值")]
        public static readonly Property<string> ValueProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.Value);
        /// <summary>
        /// 检验记录值
        /// </summary>
        public string Value
        {
            // The measured value is a string, so text and numbers both fit. Any numeric use must
            // parse it.
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        [Label("规格下限")]
        public static readonly Property<string> LimitLowDisplayProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.LimitLowDisplay);
        /// <summary>
        /// 规格下限
        /// </summary>
        public string LimitLowDisplay
        {
            // The lower limit is display text, so it keeps the formatting it was entered with and
            // is not used in any check in this class.
            get { return GetProperty(LimitLowDisplayProperty); }
            set { SetProperty(LimitLowDisplayProperty, value); }
        }

        [Label("规格上限")]
        public static readonly Property<string> LimitMaxDisplayProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.LimitMaxDisplay);
        /// <summary>
        /// 规格上限
        /// </summary>
        public string LimitMaxDisplay
        {
            // The upper limit is display text too, kept in the same form as the lower limit.
            get { return GetProperty(LimitMaxDisplayProperty); }
            set { SetProperty(LimitMaxDisplayProperty, value); }
        }

        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<WorkOrderInspectionSnDtl>.RegisterRefId(e => e.UnitId);
        /// <summary>
        /// 单位
        /// </summary>
        public double UnitId
        {
            // The unit id is a non-nullable double, so it cannot hold "no unit" as null.
            get { return (double)GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }

        /// <summary>
        /// The Unit reference is built on UnitIdProperty and shares its stored value.
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<WorkOrderInspectionSnDtl>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        [Label("数字精度")]
        public static readonly Property<int> AccuracyProperty = P<WorkOrderInspectionSnDtl>.Register(e => e.Accuracy);
        /// <summary>
        /// 数字精度
        /// </summary>
        public int Accuracy
        {
            // As a non-nullable int, the precision reads 0 until it is set.
            get { return GetProperty(AccuracyProperty); }
            set { SetProperty(AccuracyProperty, value); }
        }



        #endregion 域属性&域方法
    }

    internal class WorkOrderInspectionSnDtlConfig : EntityConfig<WorkOrderInspectionSnDtl>
    {
        protected override void ConfigMeta()
        {
            // The detail table is mapped with all registered properties and phantom support, in
            // the same way as the parent.
            Meta.MapTable("WO_INS_SN_DTL").MapAllProperties().EnablePhantoms();
        }
    }
}
