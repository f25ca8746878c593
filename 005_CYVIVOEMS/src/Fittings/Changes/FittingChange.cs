/*
 * Defines the root data entity for a fitting-change bill. It holds a bill number, source type,
 * apply time and state, references to a proposer, an equipment account, two enterprise units and a
 * process, and a lazily loaded list of detail rows. Each value lives in a static registered
 * property, and the instance accessors only route through GetProperty/SetProperty,
 * GetRefId/SetRefId or GetRefEntity/SetRefEntity. Each reference is registered as an id property
 * and then as an entity property bound to that id. Text shown alongside the bill is registered as
 * views that follow paths into the referenced entities.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Fittings.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using System;

namespace CYVIVO.EMS.Fittings.Changes
{
    /// <summary>
    /// 配件更换单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FittingChangeCriteria))]
    [EntityWithConfig(typeof(FittingChangeNoConfig))]
    [Label("配件更换清单")]
    public class FittingChange : DataEntity
    {
        /// <summary>
        /// The bill number is required and must not repeat across bills.
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<FittingChange>.Register(e => e.No);
        /// <summary>
        /// Stores the bill's source kind as a ChangeFrom enum value.
        /// </summary>
        [Label("配件更换单据类型")]
        public static readonly Property<ChangeFrom> ChangeFromProperty = P<FittingChange>.Register(e => e.ChangeFrom);
        [Label("申请时间")]
        public static readonly Property<DateTime> ApplyTimeProperty = P<FittingChange>.Register(e => e.ApplyTime);
        /// <summary>
        /// The id property is declared before its entity property because RegisterRef takes it as
        /// an argument, and static initializers run in textual order. If the two lines were
        /// swapped, a null id property would be passed.
        /// </summary>
        [Label("申请人")]
        public static readonly IRefIdProperty ProposerIdProperty = P<FittingChange>.RegisterRefId(e => e.ProposerId);
        /// <summary>
        /// Binds the Proposer entity to ProposerIdProperty, so the id and the entity describe the
        /// same reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ProposerProperty = P<FittingChange>.RegisterRef(e => e.Proposer, ProposerIdProperty);
        [Label("设备编码")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<FittingChange>.RegisterRefId(e => e.EquipAccountId);
        /// <summary>
        /// The equipment account is also the start of the WorkShopName, ProcessName and AccountName
        /// view paths.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<FittingChange>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        [Label("部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<FittingChange>.RegisterRefId(e => e.DepartmentId);
        /// <summary>
        /// Both Department and EquipUseDept point to Enterprise rows. The OrganizationName view
        /// reads only Department.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<FittingChange>.RegisterRef(e => e.Department, DepartmentIdProperty);
        [Label("设备使用部门")]
        public static readonly IRefIdProperty EquipUseDeptIdProperty = P<FittingChange>.RegisterRefId(e => e.EquipUseDeptId);
        public static readonly RefEntityProperty<Enterprise> EquipUseDeptProperty = P<FittingChange>.RegisterRef(e => e.EquipUseDept, EquipUseDeptIdProperty);
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdIdProperty = P<FittingChange>.RegisterRefId(e => e.ProcessId);
        public static readonly RefEntityProperty<Process> ProcessProperty = P<FittingChange>.RegisterRef(e => e.Process, ProcessIdIdProperty);
        [Label("单据状态")]
        public static readonly Property<FittingChangeBillState> BillStateProperty = P<FittingChange>.Register(e => e.BillState);
        /// <summary>
        /// Registered as a list property of FittingChangeDetail rows owned by the bill.
        /// </summary>
        public static readonly ListProperty<EntityList<FittingChangeDetail>> DetailListProperty = P<FittingChange>.RegisterList(e => e.DetailList);


        /// <summary>
        /// View values follow the lambda path, which here runs two references deep: EquipAccount,
        /// then WorkShop, then Name.
        /// </summary>
        [Label("部门")]
        public static readonly Property<string> WorkShopNameProperty = P<FittingChange>.RegisterView(e => e.WorkShopName, p => p.EquipAccount.WorkShop.Name);
        [Label("申请人部门/班组")]
        public static readonly Property<string> OrganizationNameProperty = P<FittingChange>.RegisterView(e => e.OrganizationName, p => p.Department.Name);
        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<FittingChange>.RegisterView(e => e.ProcessName, p => p.EquipAccount.Process.Name);
        [Label("设备名称")]
        public static readonly Property<string> AccountNameProperty = P<FittingChange>.RegisterView(e => e.AccountName, p => p.EquipAccount.Name);
        /// <summary>
        /// The view property names say Employee while the instance accessors say Proposer. Both
        /// refer to the same values.
        /// </summary>
        [Label("申请人")]
        public static readonly Property<string> EmployeeNameProperty = P<FittingChange>.RegisterView(e => e.ProposerName, p => p.Proposer.Name);
        [Label("人员编号")]
        public static readonly Property<string> EmployeeCodeProperty = P<FittingChange>.RegisterView(e => e.ProposerCode, p => p.Proposer.Code);
        [Label("联系方式")]
        public static readonly Property<string> PhoneProperty = P<FittingChange>.RegisterView(e => e.Phone, p => p.Proposer.Phone);
        [Label("班组/部门")]
        public static readonly Property<string> WorkGroupNameProperty = P<FittingChange>.RegisterView(e => e.WorkGroupName, p => p.Proposer.WorkGroup.Name);
        /// <summary>
        /// Applies ToLabel to the proposer's EmployeeType, so this view holds label text rather
        /// than the enum value.
        /// </summary>
        [Label("职位")]
        public static readonly Property<string> EmployeeTypeProperty = P<FittingChange>.RegisterView(e => e.EmployeeType, p => p.Proposer.EmployeeType.ToLabel());

        /// <summary>
        /// The accessors below carry no logic of their own. Any validation or change tracking comes
        /// from the registered property passed to GetProperty or SetProperty.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        public ChangeFrom ChangeFrom
        {
            get { return GetProperty(ChangeFromProperty); }
            set { SetProperty(ChangeFromProperty, value); }
        }
        public DateTime ApplyTime
        {
            get { return GetProperty(ApplyTimeProperty); }
            set { SetProperty(ApplyTimeProperty, value); }
        }
        /// <summary>
        /// Each id accessor casts the raw value from GetRefId to double, so every reference id on
        /// this entity is exposed as a double.
        /// </summary>
        public double ProposerId
        {
            get { return (double)GetRefId(ProposerIdProperty); }
            set { SetRefId(ProposerIdProperty, value); }
        }
        /// <summary>
        /// Reads and writes go through ProposerProperty, which is tied to ProposerIdProperty, so
        /// setting the entity and setting the id affect one reference.
        /// </summary>
        public Employee Proposer
        {
            get { return GetRefEntity(ProposerProperty); }
            set { SetRefEntity(ProposerProperty, value); }
        }
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }
        public double DepartmentId
        {
            get { return (double)GetRefId(DepartmentIdProperty); }
            set { SetRefId(DepartmentIdProperty, value); }
        }
        public Enterprise Department
        {
            get { return GetRefEntity(DepartmentProperty); }
            set { SetRefEntity(DepartmentProperty, value); }
        }
        public double EquipUseDeptId
        {
            get { return (double)GetRefId(EquipUseDeptIdProperty); }
            set { SetRefId(EquipUseDeptIdProperty, value); }
        }
        public Enterprise EquipUseDept
        {
            get { return GetRefEntity(EquipUseDeptProperty); }
            set { SetRefEntity(EquipUseDeptProperty, value); }
        }
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdIdProperty); }
            set { SetRefId(ProcessIdIdProperty, value); }
        }
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// Bill state is a FittingChangeBillState enum stored through BillStateProperty.
        /// </summary>
        public FittingChangeBillState BillState
        {
            get { return GetProperty(BillStateProperty); }
            set { SetProperty(BillStateProperty, value); }
        }
        /// <summary>
        /// DetailList has no setter and is fetched through GetLazyList. Callers change the rows in
        /// the list but never replace the list itself.
        /// </summary>
        public EntityList<FittingChangeDetail> DetailList { get { return GetLazyList(DetailListProperty); } }

        /// <summary>
        /// View-backed properties still expose setters that write through the same registered view
        /// property.
        /// </summary>
        public string WorkShopName { get { return GetProperty(WorkShopNameProperty); } set { SetProperty(WorkShopNameProperty, value); } }

        public string OrganizationName { get { return GetProperty(OrganizationNameProperty); } set { SetProperty(OrganizationNameProperty, value); } }
        public string ProcessName { get { return GetProperty(ProcessNameProperty); } set { SetProperty(ProcessNameProperty, value); } }
        public string AccountName { get { return GetProperty(AccountNameProperty); } set { SetProperty(AccountNameProperty, value); } }
        /// <summary>
        /// ProposerName maps to EmployeeNameProperty, which follows Proposer.Name.
        /// </summary>
        public string ProposerName { get { return GetProperty(EmployeeNameProperty); } set { SetProperty(EmployeeNameProperty, value); } }
        public string ProposerCode { get { return GetProperty(EmployeeCodeProperty); } set { SetProperty(EmployeeCodeProperty, value); } }
        public string Phone { get { return GetProperty(PhoneProperty); } set { SetProperty(PhoneProperty, value); } }

        /// <summary>
        /// WorkGroupName follows the proposer's work group, two references deep, rather than the
        /// bill's Department.
        /// </summary>
        public string WorkGroupName { get { return GetProperty(WorkGroupNameProperty); } set { SetProperty(WorkGroupNameProperty, value); } }

        /// <summary>
        /// Returns the label string produced by ToLabel, not an enum, so comparisons against it
        /// must use label text.
        /// </summary>
        public string EmployeeType { get { return GetProperty(EmployeeTypeProperty); } set { SetProperty(EmployeeTypeProperty, value); } }
    }
}
