/*
 * Defines a task type as a root entity whose only field is Name, which is also its display member.
 * TaskInfo refers to it through a nullable TaskTypeId, and the config maps it to a table without
 * phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.Tasks
{
    /// <summary>
    /// 任务类型（如“检验任务”）
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("任务类型")]
    [DisplayMember(nameof(Name))]
    public class TaskType : DataEntity
    {
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<TaskType>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class TaskTypeConfig : EntityConfig<TaskType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
