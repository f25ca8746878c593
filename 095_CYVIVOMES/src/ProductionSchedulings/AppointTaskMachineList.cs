/*
 * Defines a root entity with a double key. It holds a work-order code, a machine code, a machine
 * name and an inventory-organisation id. Its nested config maps it with MapView to
 * Appoint_Task_Machine_List, so its rows come from a view and not from a table. Unlike the other
 * configs, this config class is nested inside the entity it configures.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 执行任务工单主表【指派】
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("加捻拉丝机台号")]
    public class AppointTaskMachineList : Entity<double>
	{
        /// <summary>
        /// 工单编码
        /// </summary>
        [Label("工单编码")]
        public static readonly Property<string> NoProperty = P<AppointTaskMachineList>.Register(e => e.No);
        public string No { get { return this.GetProperty(NoProperty); } set { this.SetProperty(NoProperty, value); } }
        /// <summary>
        /// 机台编码
        /// </summary>
        [Label("机台编码")]
        public static readonly Property<string> CodeProperty = P<AppointTaskMachineList>.Register(e => e.Code);
        public string Code { get { return this.GetProperty(CodeProperty); } set { this.SetProperty(CodeProperty, value); } }
        /// <summary>
        /// 机台名称
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> NameProperty = P<AppointTaskMachineList>.Register(e => e.Name);
        public string Name { get { return this.GetProperty(NameProperty); } set { this.SetProperty(NameProperty, value); } }
        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("INVORGID")]
        public static readonly Property<int> InvOrgIdProperty = P<AppointTaskMachineList>.Register(e => e.InvOrgId);
        /// <summary>
        /// The label is the plain column-style text INVORGID, and the property is a non-nullable
        /// int.
        /// </summary>
        public int InvOrgId { get { return this.GetProperty(InvOrgIdProperty); } set { this.SetProperty(InvOrgIdProperty, value); } }

        internal class AppointTaskMachineListConfig : EntityConfig<AppointTaskMachineList>
        {
            protected override void ConfigMeta()
            {
                // MapView replaces the MapTable call used elsewhere. MapAllProperties then maps
                // all four registered properties: No, Code, Name and InvOrgId.
                this.Meta.MapView("Appoint_Task_Machine_List")
                        .MapAllProperties();
            }
        }
    }
}
