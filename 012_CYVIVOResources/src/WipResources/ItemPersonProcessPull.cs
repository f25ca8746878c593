/*
 * Defines a child row of WipResource that ties a responsible employee to a process for
 * process-triggered material preparation, stored in ITEM_PROCESS_PULL. The parent link is
 * registered with ReferenceType.Parent, so each row belongs to one WipResource. The employee and
 * process links are id-plus-ref pairs with non-nullable ids, and an effective status is kept on
 * each row. Four read-only view properties copy the employee's Code and Name and the process's
 * Code and Name, so the row exposes them directly.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Processes;

namespace CYVIVO.Resources.WipResources
{
    /// <summary>
    /// 物料负责人工序拉动备料实体
    /// </summary>
    [ChildEntity, Label("物料负责人工序拉动备料")]
    [Serializable]
    public class ItemPersonProcessPull : DataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemPersonProcessPull() { }

        /// <summary>
        /// 生产资源属性
        /// </summary>
        [Label("生产资源")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ItemPersonProcessPull>.RegisterRefId<double>(e => e.WipResourceId,ReferenceType.Parent);

        /// <summary>
        /// 生产资源标识
        /// </summary>
        public double WipResourceId
        {
            // Non-nullable parent key; the Parent reference type on WipResourceIdProperty ties
            // this row to the WipResource whose id it holds.
            get { return GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// 生产资源属性
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ItemPersonProcessPull>.RegisterRef<WipResource>(e => e.WipResource, WipResourceIdProperty);

        /// <summary>
        /// 生产资源
        /// </summary>
        public WipResource WipResource
        {
            // Resolved from WipResourceIdProperty, which gives navigation from a child row back to
            // its parent.
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// 物料负责人属性
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ResponsiblePersonIdProperty = P<ItemPersonProcessPull>.RegisterRefId<double>(e => e.ResponsiblePersonId);

        /// <summary>
        /// 物料负责人标识
        /// </summary>
        public double ResponsiblePersonId
        {
            // Read through GetRefId rather than the nullable accessor, so the employee id cannot
            // be null on this entity.
            get { return GetRefId(ResponsiblePersonIdProperty); }
            set { SetRefId(ResponsiblePersonIdProperty, value); }
        }

        /// <summary>
        /// 物料负责人属性
        /// </summary>
        public static readonly RefEntityProperty<Employee> ResponsiblePersonProperty = P<ItemPersonProcessPull>.RegisterRef<Employee>(e => e.ResponsiblePerson, ResponsiblePersonIdProperty);

        /// <summary>
        /// 物料负责人
        /// </summary>
        public Employee ResponsiblePerson
        {
            // The employee resolved from ResponsiblePersonId; ResponsiblePersonCode and
            // ResponsiblePersonName are derived from it.
            get { return GetRefEntity(ResponsiblePersonProperty); }
            set { SetRefEntity(ResponsiblePersonProperty, value); }
        }

        /// <summary>
        /// 工序属性
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ItemPersonProcessPull>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 工序标识
        /// </summary>
        public double ProcessId
        {
            // Uses the same non-nullable id pattern; the process it names supplies ProcessCode and
            // ProcessName.
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessExt> ProcessProperty = P<ItemPersonProcessPull>.RegisterRef<ProcessExt>(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序
        /// </summary>
        public ProcessExt Process
        {
            // Resolves the ProcessExt row from ProcessId, so changing ProcessId changes which
            // process this returns.
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 生效状态属性
        /// </summary>
        [Label("生效状态")]
        public static readonly Property<EffectiveStatus> EffectiveStatusProperty = P<ItemPersonProcessPull>.Register(e => e.EffectiveStatus);

        /// <summary>
        /// 生效状态
        /// </summary>
        public EffectiveStatus EffectiveStatus
        {
            // Calls the same inherited GetProperty that the other getters use; the this prefix
            // changes nothing.
            get { return this.GetProperty(EffectiveStatusProperty); }
            set { this.SetProperty(EffectiveStatusProperty, value); }
        }

        /// <summary>
        /// 物料负责人工号属性
        /// </summary>
        [Label("物料负责人工号")]
        public static readonly Property<string> ResponsiblePersonCodeProperty = P<ItemPersonProcessPull>.RegisterView(e => e.ResponsiblePersonCode, (p => p.ResponsiblePerson.Code));

        /// <summary>
        /// 物料负责人工号属性
        /// </summary>
        public string ResponsiblePersonCode
        {
            // Getter only: the value comes from the view expression ResponsiblePerson.Code, so
            // changing it means changing ResponsiblePersonId.
            get { return GetProperty(ResponsiblePersonCodeProperty); }
        }

        /// <summary>
        /// 物料负责人姓名属性
        /// </summary>
        [Label("物料负责人姓名")]
        public static readonly Property<string> ResponsiblePersonNameProperty = P<ItemPersonProcessPull>.RegisterView(e => e.ResponsiblePersonName, (p => p.ResponsiblePerson.Name));

        /// <summary>
        /// 物料负责人姓名属性
        /// </summary>
        public string ResponsiblePersonName
        {
            // Getter only; mirrors ResponsiblePerson.Name for the current ResponsiblePersonId.
            get { return GetProperty(ResponsiblePersonNameProperty); }
        }
        /// <summary>
        /// 工序代码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<ItemPersonProcessPull>.RegisterView(e => e.ProcessCode, (p => p.Process.Code));
        /// <summary>
        /// 工序代码
        /// </summary>
        public string ProcessCode
        {
            // Getter only; follows Process.Code for the current ProcessId.
            get { return GetProperty(ProcessCodeProperty); }
        }

        /// <summary>
        /// 工序名称属性
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<ItemPersonProcessPull>.RegisterView(e => e.ProcessName, (p => p.Process.Name));

        /// <summary>
        /// 工序名称属性
        /// </summary>
        public string ProcessName
        {
            // Getter only; follows Process.Name for the current ProcessId.
            get { return GetProperty(ProcessNameProperty); }
        }

    }
    /// <summary>
    /// 物料负责人工序拉动备料的配置类型
    /// </summary>
    internal class ItemPersonProcessPullEntityConfig : EntityConfig<ItemPersonProcessPull>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps all properties to ITEM_PROCESS_PULL; this config declares no index, whereas
            // ProcessPullCfg's config does.
            Meta.MapTable("ITEM_PROCESS_PULL").MapAllProperties();

            // Enables phantoms, as the other entity configs do.
            Meta.EnablePhantoms();
        }
    }
}
