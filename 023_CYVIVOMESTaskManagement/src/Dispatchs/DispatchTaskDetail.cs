/*
 * Defines the assignment child of a dispatch task. Each row names one assignee by a numeric id
 * plus an AdoType that says what kind of object the id refers to, with an optional group and a
 * process match score. The parent link is a Parent reference to DispatchTask, whose Details list
 * holds these rows and whose Employees getter resolves the Employee, EmployeeGroup and WorkGroup
 * rows into employees. The entity is mapped to TM_DISP_TASK_DTL.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 调度任务单指派明细：任务单指派给的员工、员工组或班组
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("调度任务单指派明细")]
    public class DispatchTaskDetail : DataEntity
    {
        /// <summary>
        /// This is a Parent reference with a non-nullable id, so each detail belongs to exactly one
        /// DispatchTask.
        /// </summary>
        [Label("调度任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<DispatchTaskDetail>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Parent);
        public double DispatchTaskId
        {
            get { return (double)GetRefId(DispatchTaskIdProperty); }
            set { SetRefId(DispatchTaskIdProperty, value); }
        }
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<DispatchTaskDetail>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// 指派对象Id（员工、员工组、班组或用户，按 AdoType）
        /// </summary>
        [Label("指派对象")]
        public static readonly Property<double> AdoIdProperty = P<DispatchTaskDetail>.Register(e => e.AdoId);
        /// <summary>
        /// AdoId is a plain double rather than a reference, so which table it points into depends
        /// on AdoType, and nothing here checks it; AdoName is stored text and is not read from the
        /// target.
        /// </summary>
        public double AdoId
        {
            get { return GetProperty(AdoIdProperty); }
            set { SetProperty(AdoIdProperty, value); }
        }

        [Label("指派对象名称")]
        public static readonly Property<string> AdoNameProperty = P<DispatchTaskDetail>.Register(e => e.AdoName);
        public string AdoName
        {
            get { return GetProperty(AdoNameProperty); }
            set { SetProperty(AdoNameProperty, value); }
        }

        [Label("指派类型")]
        public static readonly Property<AdoType> AdoTypeProperty = P<DispatchTaskDetail>.Register(e => e.AdoType);
        public AdoType AdoType
        {
            get { return GetProperty(AdoTypeProperty); }
            set { SetProperty(AdoTypeProperty, value); }
        }

        [Label("所属分组")]
        public static readonly Property<AdoGroup?> AdoGroupProperty = P<DispatchTaskDetail>.Register(e => e.AdoGroup);
        /// <summary>
        /// The group is nullable and uses its own enum, separate from AdoType.
        /// </summary>
        public AdoGroup? AdoGroup
        {
            get { return GetProperty(AdoGroupProperty); }
            set { SetProperty(AdoGroupProperty, value); }
        }

        [Label("工序匹配度")]
        public static readonly Property<decimal> ProcessMatchDegreeProperty = P<DispatchTaskDetail>.Register(e => e.ProcessMatchDegree);
        /// <summary>
        /// The match degree is a decimal with no range enforced here.
        /// </summary>
        public decimal ProcessMatchDegree
        {
            get { return GetProperty(ProcessMatchDegreeProperty); }
            set { SetProperty(ProcessMatchDegreeProperty, value); }
        }
    }

    /// <summary>
    /// 指派类型
    /// </summary>
    public enum AdoType
    {
        /// <summary>
        /// These numeric values are what gets stored; DispatchTask.Employees resolves only
        /// Employee, EmployeeGroup and WorkGroup, so User rows yield no employees there.
        /// </summary>
        [Label("员工")]
        Employee = 0,

        [Label("员工组")]
        EmployeeGroup = 1,

        [Label("班组")]
        WorkGroup = 2,

        [Label("用户")]
        User = 3,
    }

    /// <summary>
    /// 指派对象所属的分组
    /// </summary>
    public enum AdoGroup
    {
        [Label("班组")]
        WorkGroup = 0,

        [Label("员工组")]
        EmployeeGroup = 1,
    }

    /// <summary>
    /// Maps the detail entity to table TM_DISP_TASK_DTL with every registered property mapped, and
    /// enables phantoms as the parent entity does.
    /// </summary>
    internal class DispatchTaskDetailConfig : EntityConfig<DispatchTaskDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_DISP_TASK_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
