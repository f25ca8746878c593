/*
 * Defines the employee entity as managed properties. Each value is registered once in a static
 * field, and the instance accessors read and write through GetProperty and SetProperty instead of
 * backing fields. Code and Name are required and capped at 80 characters, and Code is also marked
 * NotDuplicate. The user link and the employee-group link are each a pair: a nullable reference
 * id, plus a RefEntityProperty registered on that id, so both accessors share one stored link.
 * Status is held as the EmployeeStatus enum.
 */
using System;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Employees
{
    /// <summary>
    /// 员工基类：工号、姓名、联系方式、关联的用户账号与员工组（表 RES_EMP，见 EmployeeConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("员工")]
    [DisplayMember(nameof(Name))]
    [QueryMembers(nameof(Code), nameof(Name))]
    public class Employee : DataEntity
    {
        #region 工号
        /// <summary>
        /// 工号
        /// </summary>
        [Label("工号")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<Employee>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        #endregion

        #region 姓名
        /// <summary>
        /// 姓名
        /// </summary>
        [Label("姓名")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<Employee>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        #endregion

        #region 邮箱
        /// <summary>
        /// 邮箱
        /// </summary>
        [Label("邮箱")]
        public static readonly Property<string> EmailProperty = P<Employee>.Register(e => e.Email);
        public string Email
        {
            get { return GetProperty(EmailProperty); }
            set { SetProperty(EmailProperty, value); }
        }
        #endregion

        #region 电话
        /// <summary>
        /// 电话
        /// </summary>
        [Label("电话")]
        public static readonly Property<string> PhoneProperty = P<Employee>.Register(e => e.Phone);
        public string Phone
        {
            get { return GetProperty(PhoneProperty); }
            set { SetProperty(PhoneProperty, value); }
        }
        #endregion

        #region 用户
        /// <summary>
        /// 关联的用户账号，一个用户关联一个员工
        /// </summary>
        [Label("用户")]
        public static readonly IRefIdProperty UserIdProperty = P<Employee>.RegisterRefId(e => e.UserId, ReferenceType.Association);
        /// <summary>
        /// UserId is nullable, so an employee can exist with no user account. GetRefNullableId then
        /// returns null instead of a number.
        /// </summary>
        public double? UserId
        {
            get { return GetRefNullableId(UserIdProperty); }
            set { SetRefNullableId(UserIdProperty, value); }
        }
        /// <summary>
        /// Registered on UserIdProperty, so User and UserId are two views of the same stored link
        /// rather than separate values.
        /// </summary>
        public static readonly RefEntityProperty<User> UserProperty = P<Employee>.RegisterRef(e => e.User, UserIdProperty);
        public User User
        {
            get { return GetRefEntity(UserProperty); }
            set { SetRefEntity(UserProperty, value); }
        }
        #endregion

        #region 员工组
        /// <summary>
        /// 所属员工组
        /// </summary>
        [Label("员工组")]
        public static readonly IRefIdProperty EmployeeGroupIdProperty = P<Employee>.RegisterRefId(e => e.EmployeeGroupId, ReferenceType.Association);
        /// <summary>
        /// Nullable like UserId, because an employee need not belong to a group. EmployeeController
        /// matches group members by comparing this nullable value against a List&lt;double?&gt;.
        /// </summary>
        public double? EmployeeGroupId
        {
            get { return GetRefNullableId(EmployeeGroupIdProperty); }
            set { SetRefNullableId(EmployeeGroupIdProperty, value); }
        }
        /// <summary>
        /// Shares EmployeeGroupIdProperty with the id accessor, so the group entity and the group
        /// id are one link.
        /// </summary>
        public static readonly RefEntityProperty<EmployeeGroup> EmployeeGroupProperty = P<Employee>.RegisterRef(e => e.EmployeeGroup, EmployeeGroupIdProperty);
        public EmployeeGroup EmployeeGroup
        {
            get { return GetRefEntity(EmployeeGroupProperty); }
            set { SetRefEntity(EmployeeGroupProperty, value); }
        }
        #endregion

        #region 员工状态
        /// <summary>
        /// 在职、离职
        /// </summary>
        [Label("员工状态")]
        public static readonly Property<EmployeeStatus> EmployeeStatusProperty = P<Employee>.Register(e => e.EmployeeStatus);
        /// <summary>
        /// Stored as a non-nullable enum. OnTheJob and Valid share the value 0, so the two names
        /// compare equal.
        /// </summary>
        public EmployeeStatus EmployeeStatus
        {
            get { return GetProperty(EmployeeStatusProperty); }
            set { SetProperty(EmployeeStatusProperty, value); }
        }
        #endregion
    }
}
