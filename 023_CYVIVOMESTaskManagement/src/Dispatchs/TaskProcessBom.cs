/*
 * Defines a child row of a DispatchTask that lists one material needed at one process, with its
 * usage per unit and the quantity already used. DispatchTaskId is registered as a parent
 * reference, which makes each row belong to its task, while the material and the process are
 * normal references to Item and Process. TaskProcessBomConfig stores the rows in TM_DISP_TASK_BOM
 * and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 任务单的工序装配BOM：任务单所在工序要用的物料、单位用量与已用数量
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("任务单工序BOM")]
    public class TaskProcessBom : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent here, unlike the Normal references below, marks the DispatchTask as
        /// the owner of this child row.
        /// </summary>
        [Label("调度任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<TaskProcessBom>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Parent);
        public double DispatchTaskId
        {
            get { return (double)GetRefId(DispatchTaskIdProperty); }
            set { SetRefId(DispatchTaskIdProperty, value); }
        }
        /// <summary>
        /// The entity property shares DispatchTaskIdProperty, so setting either the task or its id
        /// updates one stored reference.
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<TaskProcessBom>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// Item and Process each have their own id, so one task can hold rows for the same material
        /// at different processes.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TaskProcessBom>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<TaskProcessBom>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<TaskProcessBom>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<TaskProcessBom>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Qty and UseQty are decimal, so fractional amounts such as 0.5 per unit are kept exactly.
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> QtyProperty = P<TaskProcessBom>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("已用数量")]
        public static readonly Property<decimal> UseQtyProperty = P<TaskProcessBom>.Register(e => e.UseQty);
        public decimal UseQty
        {
            get { return GetProperty(UseQtyProperty); }
            set { SetProperty(UseQtyProperty, value); }
        }
    }

    internal class TaskProcessBomConfig : EntityConfig<TaskProcessBom>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_DISP_TASK_BOM").MapAllProperties();
            // EnablePhantoms is called here as in the proof task configs, so this table shares
            // their phantom handling.
            Meta.EnablePhantoms();
        }
    }
}
