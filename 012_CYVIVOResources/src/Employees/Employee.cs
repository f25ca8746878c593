/*
 * Defines the employee record stored in RES_EMP. It holds code and name, an optional user account
 * id, contact fields, type and status, the online/offline state, the confirming department, and
 * optional links to one work group and one employee group. Each field is a registered framework
 * property read and written through GetProperty/SetProperty. Each link pairs a nullable id
 * property with an entity property registered against that id. WorkGroups and EmployeeGroups are
 * computed list views over those single links and are skipped by JSON serialization.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees.Enums;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 员工
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("员工")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class Employee : DataEntity
    {
        #region 工号、姓名
        /// <summary>
        /// 工号
        /// </summary>
        [Label("工号")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<Employee>.Register(e => e.Code);
        /// <summary>
        /// Code is required, capped at 80 characters and marked NotDuplicate. EmployeeController
        /// looks employees up by it, including the WCS account, whose code is built as WCS_ plus
        /// the inventory organization.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        [Label("姓名")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<Employee>.Register(e => e.Name);
        /// <summary>
        /// Name is required but not marked unique, so GetEmployeeByFullName returns only the first
        /// match when two employees share a name.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        #endregion

        #region 账号
        /// <summary>
        /// 关联的用户账号Id，一个用户关联一个员工
        /// </summary>
        [Label("用户")]
        public static readonly Property<double?> UserIdProperty = P<Employee>.Register(e => e.UserId);
        /// <summary>
        /// UserId is a plain nullable value, not a registered reference, so no user entity is
        /// loaded through it. GetEmployeeByUserId filters on this column.
        /// </summary>
        public double? UserId
        {
            get { return GetProperty(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }
        #endregion

        #region 联系方式
        /// <summary>
        /// 联系电话
        /// </summary>
        [Label("联系电话")]
        public static readonly Property<string> PhoneProperty = P<Employee>.Register(e => e.Phone);
        public string Phone
        {
            get { return GetProperty(PhoneProperty); }
            set { SetProperty(PhoneProperty, value); }
        }

        /// <summary>
        /// 企业微信账号，推送消息时使用
        /// </summary>
        [Label("企业微信")]
        public static readonly Property<string> BzWeChatProperty = P<Employee>.Register(e => e.BzWeChat);
        public string BzWeChat
        {
            get { return GetProperty(BzWeChatProperty); }
            set { SetProperty(BzWeChatProperty, value); }
        }
        #endregion

        #region 类型、状态
        /// <summary>
        /// 员工类型
        /// </summary>
        [Label("员工类型")]
        public static readonly Property<EmployeeType?> EmployeeTypeProperty = P<Employee>.Register(e => e.EmployeeType);
        public EmployeeType? EmployeeType
        {
            get { return GetProperty(EmployeeTypeProperty); }
            set { SetProperty(EmployeeTypeProperty, value); }
        }

        /// <summary>
        /// 员工状态
        /// </summary>
        [Label("员工状态")]
        public static readonly Property<EmployeeStatus> EmployeeStatusProperty = P<Employee>.Register(e => e.EmployeeStatus);
        /// <summary>
        /// EmployeeStatus is non-nullable, unlike EmployeeType, so every employee carries a status
        /// value.
        /// </summary>
        public EmployeeStatus EmployeeStatus
        {
            get { return GetProperty(EmployeeStatusProperty); }
            set { SetProperty(EmployeeStatusProperty, value); }
        }

        /// <summary>
        /// 当前上下线状态，由 EmployeeOnlineRecordController 维护
        /// </summary>
        [Label("上下线状态")]
        public static readonly Property<OperationType> OperationTypeProperty = P<Employee>.Register(e => e.OperationType);
        public OperationType OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }

        /// <summary>
        /// 首件三方确认时员工所代表的确认部门
        /// </summary>
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum?> ConfirmEnterpriseProperty = P<Employee>.Register(e => e.ConfirmEnterprise);
        public ConfirmEnterpriseEnum? ConfirmEnterprise
        {
            get { return GetProperty(ConfirmEnterpriseProperty); }
            set { SetProperty(ConfirmEnterpriseProperty, value); }
        }
        #endregion

        #region 班组
        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<Employee>.RegisterRefId(e => e.WorkGroupId, ReferenceType.Normal);
        /// <summary>
        /// Null means the employee has no work group. GetEmployeeListByWorkGroup and
        /// GetLoginUserWorkGroup both read this id.
        /// </summary>
        public double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// Registered against WorkGroupIdProperty, so this entity property and the id describe the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<Employee>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        #endregion

        #region 员工组
        /// <summary>
        /// 员工组
        /// </summary>
        [Label("员工组")]
        public static readonly IRefIdProperty EmployeeGroupIdProperty = P<Employee>.RegisterRefId(e => e.EmployeeGroupId, ReferenceType.Normal);
        public double? EmployeeGroupId
        {
            get { return GetRefNullableId(EmployeeGroupIdProperty); }
            set { SetRefNullableId(EmployeeGroupIdProperty, value); }
        }
        /// <summary>
        /// The employee group type lives in CYVIVO.Common.Employees rather than this namespace, so
        /// it is named in full here and in EmployeeController.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.Employees.EmployeeGroup> EmployeeGroupProperty = P<Employee>.RegisterRef(e => e.EmployeeGroup, EmployeeGroupIdProperty);
        public CYVIVO.Common.Employees.EmployeeGroup EmployeeGroup
        {
            get { return GetRefEntity(EmployeeGroupProperty); }
            set { SetRefEntity(EmployeeGroupProperty, value); }
        }
        #endregion

        #region 所属分组（列表形式）
        /// <summary>
        /// 所属班组（员工只属一个班组：即 WorkGroup）
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Collections.Generic.List<WorkGroup> WorkGroups
        {
            // Builds a new list on every read: empty when WorkGroup is null, otherwise exactly one
            // element. Adding to or removing from the returned list therefore leaves the employee
            // unchanged.
            get { return WorkGroup == null ? new System.Collections.Generic.List<WorkGroup>() : new System.Collections.Generic.List<WorkGroup> { WorkGroup }; }
        }

        /// <summary>
        /// 所属员工组（员工只属一个员工组：即 EmployeeGroup）
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Collections.Generic.List<CYVIVO.Common.Employees.EmployeeGroup> EmployeeGroups
        {
            // Same shape as WorkGroups: zero or one element, rebuilt from EmployeeGroup on each
            // read.
            get { return EmployeeGroup == null ? new System.Collections.Generic.List<CYVIVO.Common.Employees.EmployeeGroup>() : new System.Collections.Generic.List<CYVIVO.Common.Employees.EmployeeGroup> { EmployeeGroup }; }
        }
        #endregion
    }

    /// <summary>
    /// 员工实体配置
    /// </summary>
    internal class EmployeeConfig : EntityConfig<Employee>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of RES_EMP.
            Meta.MapTable("RES_EMP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 员工类型
    /// </summary>
    public enum EmployeeType
    {
        /// <summary>
        /// 维修（IT）人员，接收报修通知
        /// </summary>
        [Label("IT")]
        IT = 0,
    }

    /// <summary>
    /// 员工状态
    /// </summary>
    public enum EmployeeStatus
    {
        /// <summary>
        /// 在职
        /// </summary>
        [Label("在职")]
        Item00 = 0,
    }
}
