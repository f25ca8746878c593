/*
 * Declares a work-step root entity that is tied to a process by id and carries a code and a name.
 * Its config maps the entity to a table whose name is left to the framework. All registrations are
 * grouped in a region ahead of the accessors. Each accessor reads and writes only its registered
 * managed property.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工步（工序下的作业步骤）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工步")]
    public class WorkStep : DataEntity
    {
        #region 属性
        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkStep>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Registered against ProcessIdProperty, so the Process getter resolves the entity from the
        /// stored ProcessId, and setting Process goes through that same key.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<WorkStep>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<WorkStep>.Register(e => e.Code);
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WorkStep>.Register(e => e.Name);
        #endregion

        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId
        {
            // The stored key is cast to double to match the property's declared type.
            get { return (double)GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class WorkStepConfig : EntityConfig<WorkStep>
    {
        protected override void ConfigMeta()
        {
            // MapTable is called without a table name, so the table name comes from the
            // framework's default rather than from this config.
            Meta.MapTable().MapAllProperties();
        }
    }
}
