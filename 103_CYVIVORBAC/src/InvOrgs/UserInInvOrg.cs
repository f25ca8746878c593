/*
 * Defines the link entity that places a user in an inventory organization. It stores two reference
 * ids, each paired with a navigation property registered against that id, plus an IsInternal flag.
 * The remaining properties are read-only view properties that the managed-property layer fills by
 * walking the references: InvOrg and User, and User.Employee for the name. Persistence and
 * validation for this entity are set up in InvOrgUserConfig.
 */
using System;
using CYVIVO.Security;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac.Users;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Rbac.Roles;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.InvOrgs
{
    /// <summary>
    /// 用户所在组织
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("InvOrg")]
    [Label("用户与库存组织关系")]
    public class UserInInvOrg : DataEntity, IInternalEntity
    {
        /// <summary>
        /// 属性InvOrgId的托管属性声明
        /// </summary>
        [Label("库存组织编码")]
        public static readonly IRefIdProperty InvOrgIdProperty = P<UserInInvOrg>.RegisterRefId<double>(e => e.InvOrgId);
        /// <summary>
        /// 库存组织编码
        /// </summary>
        public double InvOrgId
        {
            // The ids are registered as double, so the boxed ref id is cast back to double.
            get { return (double)this.GetRefId(InvOrgIdProperty); }
            set { this.SetRefId(InvOrgIdProperty, value); }
        }
        /// <summary>
        /// 属性InvOrg的托管属性声明
        /// </summary>
        public static readonly RefEntityProperty<InvOrg> InvOrgProperty = P<UserInInvOrg>.RegisterRef(e => e.InvOrg, InvOrgIdProperty);
        /// <summary>
        /// 库存组织
        /// </summary>
        public InvOrg InvOrg
        {
            // The entity is resolved through InvOrgProperty, which is registered on
            // InvOrgIdProperty, so the reference and InvOrgId describe the same link. The seeding
            // migration sets InvOrg directly, while the importer sets InvOrgId.
            get { return GetRefEntity<InvOrg>(InvOrgProperty); }
            set { SetRefEntity(InvOrgProperty, value); }
        }
        /// <summary>
        /// 属性UserId的托管属性声明
        /// </summary>
        [Label("用户")]
        public static readonly IRefIdProperty UserIdProperty = P<UserInInvOrg>.RegisterRefId<double>(e => e.UserId);
        /// <summary>
        /// 用户
        /// </summary>
        public double UserId
        {
            // Uses the same double cast as InvOrgId, here for the user's ref id.
            get { return (double)this.GetRefId(UserIdProperty); }
            set { this.SetRefId(UserIdProperty, value); }
        }
        /// <summary>
        /// 属性User的托管属性声明
        /// </summary>
        public static readonly RefEntityProperty<User> UserProperty = P<UserInInvOrg>.RegisterRef(e => e.User, UserIdProperty);
        /// <summary>
        /// 用户
        /// </summary>
        public User User
        {
            // Resolves the user through UserProperty, which is tied to UserIdProperty in the same
            // way. UserName and UserState below depend on this reference.
            get { return GetRefEntity<User>(UserProperty); }
            set { SetRefEntity(UserProperty, value); }
        }
        /// <summary>
        /// 属性UserName的托管属性声明
        /// </summary>
        [Label("员工姓名")]
        public static readonly Property<string> UserNameProperty = P<UserInInvOrg>.RegisterView(e => e.UserName, p => p.User.Employee.Name);
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName
        {
            // This view property has no setter; its value is the name of the employee behind User,
            // reached through p.User.Employee.Name.
            get { return GetProperty(UserNameProperty); }
        }
        /// <summary>
        /// 用户状态
        /// </summary>
        [Label("用户状态")]
        public static readonly Property<CYVIVO.Domain.State> UserStateProperty = P<UserInInvOrg>.RegisterView(e => e.UserState, p => p.User.State);
        /// <summary>
        /// 用户状态
        /// </summary>
        public CYVIVO.Domain.State UserState
        {
            // Mirrors the linked user's State, for example Enabled for the seeded SysAdmin.
            get { return GetProperty(UserStateProperty); }
        }
        /// <summary>
        /// 库存组织编码
        /// </summary>
        [Label("库存组织编码")]
        public static readonly Property<string> InvOrgCodeProperty = P<UserInInvOrg>.RegisterView(e => e.InvOrgCode, p => p.InvOrg.Code);
        /// <summary>
        /// 库存组织编码
        /// </summary>
        public string InvOrgCode
        {
            // The value is taken from InvOrg.Code and exposed as a string.
            get { return GetProperty(InvOrgCodeProperty); }
        }
        /// <summary>
        /// 属性InvOrgName的托管属性声明
        /// </summary>
        [Label("库存组织名称")]
        public static readonly Property<string> InvOrgNameProperty = P<UserInInvOrg>.RegisterView(e => e.InvOrgName, p => p.InvOrg.Name);
        /// <summary>
        /// 库存组织名称
        /// </summary>
        public string InvOrgName
        {
            // A read-only view of the linked organization's Name; InvOrgRemark below works the
            // same way with Remark.
            get { return GetProperty(InvOrgNameProperty); }
        }
        /// <summary>
        /// 属性InvOrgRemark的托管属性声明
        /// </summary>
        [Label("库存组织备注")]
        public static readonly Property<string> InvOrgRemarkProperty = P<UserInInvOrg>.RegisterView(e => e.InvOrgRemark, p => p.InvOrg.Remark);
        /// <summary>
        /// 库存组织备注
        /// </summary>
        public string InvOrgRemark
        {
            get { return GetProperty(InvOrgRemarkProperty); }
        }
        /// <summary>
        /// 属性IsInternal的托管属性声明
        /// </summary>
        [Label("是否内置关系")]
        public static readonly Property<Boolean> IsInternalProperty = P<UserInInvOrg>.Register(e => e.IsInternal);
        /// <summary>
        /// 是否内置
        /// </summary>
        public bool IsInternal
        {
            // Stored directly rather than derived; the seeding migration sets it to true on the
            // built-in admin's organization link.
            set
            {
                SetProperty(IsInternalProperty, value);
            }
            get
            {
                return GetProperty(IsInternalProperty);
            }
        }
    }
}
