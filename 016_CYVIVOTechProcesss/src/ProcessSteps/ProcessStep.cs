/*
 * Declares a process-step root entity that has a single managed Name property. Its config maps
 * every registered property to the TECH_PROCESS_STEP table and turns on phantom support.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.ProcessSteps
{
    /// <summary>
    /// 工步（工序下的操作步骤），由工单工步关系、维修记录等按Id引用
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工步")]
    public class ProcessStep : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ProcessStep>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    /// <summary>
    /// 工步实体配置
    /// </summary>
    internal class ProcessStepConfig : EntityConfig<ProcessStep>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties takes every registered property, so a property added to the entity
            // also needs a column in this table.
            Meta.MapTable("TECH_PROCESS_STEP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
