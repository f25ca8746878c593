/*
 * Records one material call made at a work-order process: which work order, process, employee and
 * item were involved, when and how the call was made, the quantity, and the BOM line's ErpKey as
 * text. WorkOrder, Process, Employee and Item are each held as a pair: a RegisterRefId<double> id
 * property, and a RegisterRef entity property registered with that id property as its key.
 * ItemName and ItemSpecificationModel are read-only view properties taken from the referenced
 * Item. WorkOrderProcessPullRecordConfig maps the entity onto the WO_PROCESS_PULL_REC table and
 * enables phantoms.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items;
using CYVIVO.MES.Programfiles;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.CSM.Customers;
using CYVIVO.Interfaces;
using CYVIVO.Util;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工序叫料记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序叫料记录")]
    public class WorkOrderProcessPullRecord : DataEntity
    {
        /// <summary>
        /// The id is registered as double, and the getter casts GetRefId's result to double, so the
        /// registered type and the cast have to match. The entity property on the next line is
        /// bound to this id property.
        /// </summary>
        [Label("工单")]
        public static readonly CYVIVO.Domain.IRefIdProperty WorkOrderIdProperty = P<WorkOrderProcessPullRecord>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderProcessPullRecord>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        [Label("工序")]
        public static readonly CYVIVO.Domain.IRefIdProperty ProcessIdProperty = P<WorkOrderProcessPullRecord>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Process is written fully qualified so it resolves to CYVIVO.Tech.Processs.Process
        /// despite the many imported namespaces.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<WorkOrderProcessPullRecord>.RegisterRef<CYVIVO.Tech.Processs.Process>(e => e.Process, ProcessIdProperty);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// Same id and entity pairing as WorkOrder. The Employee type is written fully qualified,
        /// as Process is.
        /// </summary>
        [Label("叫料人")]
        public static readonly CYVIVO.Domain.IRefIdProperty EmployeeIdProperty = P<WorkOrderProcessPullRecord>.RegisterRefId<double>(e => e.EmployeeId, ReferenceType.Normal);
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> EmployeeProperty = P<WorkOrderProcessPullRecord>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.Employee, EmployeeIdProperty);
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }
        public CYVIVO.Resources.Employees.Employee Employee
        {
            get { return this.GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }
        /// <summary>
        /// A non-nullable DateTime, so an unset call time cannot be told apart from a real one by
        /// null.
        /// </summary>
        [Label("叫料时间")]
        public static readonly Property<DateTime> CallTimeProperty = P<WorkOrderProcessPullRecord>.Register(e => e.CallTime);
        public DateTime CallTime
        {
            get { return GetProperty(CallTimeProperty); }
            set { SetProperty(CallTimeProperty, value); }
        }
        [Label("叫料方式")]
        public static readonly Property<CYVIVO.MES.WorkOrders.CallType> CallTypeProperty = P<WorkOrderProcessPullRecord>.Register(e => e.CallType);
        public CYVIVO.MES.WorkOrders.CallType CallType
        {
            get { return GetProperty(CallTypeProperty); }
            set { SetProperty(CallTypeProperty, value); }
        }
        /// <summary>
        /// A non-nullable decimal with no range check in this class, so zero or negative quantities
        /// are stored as given.
        /// </summary>
        [Label("叫料数量")]
        public static readonly Property<decimal> QtyProperty = P<WorkOrderProcessPullRecord>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// The BOM line is held as its ErpKey text rather than as an id reference, so unlike Item
        /// there is no entity property to load it through.
        /// </summary>
        [Label("工单BomErpKey")]
        public static readonly Property<string> BomErpKeyProperty = P<WorkOrderProcessPullRecord>.Register(e => e.BomErpKey);
        public string BomErpKey
        {
            get { return GetProperty(BomErpKeyProperty); }
            set { SetProperty(BomErpKeyProperty, value); }
        }
        [Label("物料")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<WorkOrderProcessPullRecord>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<WorkOrderProcessPullRecord>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// View property: RegisterView takes its value from the path p.Item.Name. It therefore has
        /// no setter, and it reads whatever the referenced Item currently holds.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderProcessPullRecord>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        public string ItemName => GetProperty(ItemNameProperty);
        /// <summary>
        /// Same view mechanism as ItemName, reading Item.SpecificationModel, and likewise
        /// read-only.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<WorkOrderProcessPullRecord>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel => GetProperty(ItemSpecificationModelProperty);
    }

    /// <summary>
    /// Metadata configuration for the entity. It is internal, so it is visible only within its own
    /// assembly.
    /// </summary>
    internal class WorkOrderProcessPullRecordConfig : CYVIVO.MetaModel.EntityConfig<WorkOrderProcessPullRecord>
    {
        protected override void ConfigMeta()
        {
            // Only the table name is fixed here. Columns are not listed one by one but left to
            // MapAllProperties, which covers the entity's registered properties.
            Meta.MapTable("WO_PROCESS_PULL_REC")
            .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
