/*
 * One process-step parameter row keyed by a double Id. It combines three references (process step,
 * product model, process), the step order, per-row working fields (work order number, resource id,
 * defect flag, selection flag, edit flag) and two child lists of parameter details and failure
 * details. Each reference is an id property with an entity property registered on that id.
 * ProcessEquipParamViewModelEntityConfig fills the ids and order from a database view and leaves
 * the working fields unmapped, so after loading those fields hold defaults until callers set them.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Tech.ProcessSteps;
using CYVIVO.Tech.Processs;
using CYVIVO.Items;

namespace CYVIVO.MES.ProcessEquipParams
{
    /// <summary>
    /// 工序工步参数视图
    /// </summary>
    [Serializable]
    [RootEntity, Label("工序工步参数视图")]
    public class ProcessEquipParamViewModel : Entity<double>
    {
        /// <summary>
        /// 工序工步
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<ProcessEquipParamViewModel>.RegisterRefId(e => e.ProcessStepId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// 工序工步
        /// </summary>
        public double ProcessStepId
        {
            // Reads the stored reference id and unboxes it to double.
            get { return (double)(GetRefId(ProcessStepIdProperty)); }
            // Marks the change as FromInternal, the same source the ProcessStep setter below uses.
            set { SetRefId(ProcessStepIdProperty, (object)value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 工序工步
        /// </summary>
        public static readonly RefEntityProperty<ProcessStep> ProcessStepProperty = P<ProcessEquipParamViewModel>.RegisterRef(e => e.ProcessStep, ProcessStepIdProperty);
        /// <summary>
        /// 工序工步
        /// </summary>
        public ProcessStep ProcessStep
        {
            // ProcessStepProperty is registered on ProcessStepIdProperty, so the entity returned
            // follows whatever ProcessStepId holds.
            get { return GetRefEntity(ProcessStepProperty); }
            set { SetRefEntity(ProcessStepProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }
        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<ProcessEquipParamViewModel>.RegisterRefId(e => e.ProductModelId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// 产品机型
        /// </summary>
        public double ProductModelId
        {
            // The view fills this from the joined product model row, so it always names an
            // existing product model for loaded rows.
            get { return (double)(GetRefId(ProductModelIdProperty)); }
            set { SetRefId(ProductModelIdProperty, (object)value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 产品机型
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<ProcessEquipParamViewModel>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        /// <summary>
        /// 产品机型
        /// </summary>
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessEquipParamViewModel>.RegisterRefId(e => e.ProcessId, CYVIVO.Domain.ReferenceType.Default);
        /// <summary>
        /// 工序
        /// </summary>
        public double ProcessId
        {
            // The view takes this from the duration row's own ProcessId column and has no join on
            // Process.
            get { return (double)(GetRefId(ProcessIdProperty)); }
            set { SetRefId(ProcessIdProperty, (object)value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessEquipParamViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 工步顺序
        /// </summary>
        [Label("工步顺序")]
        public static readonly Property<int> ProcessIndexProperty = P<ProcessEquipParamViewModel>.Register(e => e.ProcessIndex);
        /// <summary>
        /// 工步顺序
        /// </summary>
        public int ProcessIndex
        {
            // Filled from the duration row's Index column in the view; unlike the plain Index
            // property it is a managed, mapped property.
            get { return GetProperty(ProcessIndexProperty); }
            set { this.SetProperty((IManagedProperty)ProcessIndexProperty, (object)value); }
        }

        /// <summary>
        /// 顺序（不映射列）
        /// </summary>
        public int? Index { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ProcessEquipParamViewModel>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            // WorkOrderNo, ResourceId, IsPoor, IsSelect and IsEdit are excluded from the view
            // mapping, so a loaded row starts with null or false here.
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty((IManagedProperty)WorkOrderNoProperty, (object)value); }
        }
        /// <summary>
        /// 资源Id
        /// </summary>
        [Label("资源Id")]
        public static readonly Property<double?> ResourceIdProperty = P<ProcessEquipParamViewModel>.Register(e => e.ResourceId);
        /// <summary>
        /// 资源Id
        /// </summary>
        public double? ResourceId
        {
            // Nullable so a row can carry no resource; being unmapped, it stays null after loading
            // until assigned.
            get { return GetProperty(ResourceIdProperty); }
            set { this.SetProperty((IManagedProperty)ResourceIdProperty, (object)value); }
        }

        /// <summary>
        /// 是否不良
        /// </summary>
        [Label("是否不良")]
        public static readonly Property<bool> IsPoorProperty = P<ProcessEquipParamViewModel>.Register(e => e.IsPoor);
        /// <summary>
        /// 是否不良
        /// </summary>
        public bool IsPoor
        {
            // False on every loaded row; only an assignment after load changes it.
            get { return GetProperty(IsPoorProperty); }
            set { this.SetProperty(IsPoorProperty, value); }
        }

        /// <summary>
        /// 选择
        /// </summary>
        [Label("选择")]
        public static readonly Property<bool> IsSelectProperty = P<ProcessEquipParamViewModel>.Register(e => e.IsSelect);
        /// <summary>
        /// 选择
        /// </summary>
        public bool IsSelect
        {
            // Selection flag for list rows; it is neither read from the view nor mapped to a
            // column.
            get { return GetProperty(IsSelectProperty); }
            set { this.SetProperty(IsSelectProperty, value); }
        }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        [Label("是否可编辑")]
        public static readonly Property<bool> IsEditProperty = P<ProcessEquipParamViewModel>.Register(e => e.IsEdit);
        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEdit
        {
            // Edit flag kept only in memory on the row, like the other unmapped working fields.
            get { return GetProperty(IsEditProperty); }
            set { this.SetProperty(IsEditProperty, value); }
        }

        /// <summary>
        /// 设备参数
        /// </summary>
        [Label("设备参数")]
        public static readonly ListProperty<EntityList<ProcessEquipParamDtlViewModel>> ParamListProperty = P<ProcessEquipParamViewModel>.RegisterList(e => e.ParamList);
        /// <summary>
        /// 设备参数
        /// </summary>
        public EntityList<ProcessEquipParamDtlViewModel> ParamList
        {
            // Fetched through GetLazyList on first read. FailList below differs: its loader
            // ignores the owner entity and always returns a new empty EntityList, so failure rows
            // never come from storage and only hold what code adds.
            get { return GetLazyList(ParamListProperty); }
        }

        /// <summary>
        /// 不良参数列表
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessEquipParamFailViewModel>> FailListProperty = P<ProcessEquipParamViewModel>.RegisterList(e => e.FailList,
            new ListPropertyMeta { HasManyType = HasManyType.Second, DataProvider = new Domain.ListLoaderProvider(delegate (Entity DispatchTask) { return new Domain.EntityList<ProcessEquipParamFailViewModel>(); }) });

        /// <summary>
        /// 不良参数列表
        /// </summary>
        public EntityList<ProcessEquipParamFailViewModel> FailList { get { return GetLazyList(FailListProperty); } }

        
    }
}
