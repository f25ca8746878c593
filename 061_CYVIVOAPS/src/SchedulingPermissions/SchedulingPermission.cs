/*
 * Root record that grants scheduling permissions to one user account and owns a lazily loaded list
 * of per-resource operation permissions. The user link is required and marked not duplicate. Two
 * read-only view properties project the referenced user's employee name and state.
 * SchedulingPermissionCriteria is registered as its condition query type, and the config maps it
 * to APS_SCHEDULING_PERMISSION with phantoms enabled.
 */
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.SchedulingPermissions
{
    [Serializable]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(SchedulingPermissionCriteria))]
    [RootEntity]
    [Label("排产权限分配")]
    public class SchedulingPermission : DataEntity
    {
        public static readonly ListProperty<EntityList<SchedulingOperationPermission>> SchedulingOperationPermissionListProperty = P<SchedulingPermission>.RegisterList(e => e.SchedulingOperationPermissionList);
        public EntityList<SchedulingOperationPermission> SchedulingOperationPermissionList
        {
            // Getter only, so the list comes from GetLazyList. Callers change its contents on the
            // returned list rather than replacing it.
            get { return base.GetLazyList(SchedulingOperationPermissionListProperty); }
        }

        [Label("账号")]
        [Required, NotDuplicate]
        public static readonly IRefIdProperty UserIdProperty = P<SchedulingPermission>.RegisterRefId(e => e.UserId, ReferenceType.Normal);
        public double UserId
        {
            get { return (double)base.GetRefId(UserIdProperty); }
            set { base.SetRefId(UserIdProperty, value); }
        }

        public static readonly RefEntityProperty<User> UserProperty = P<SchedulingPermission>.RegisterRef(e => e.User, UserIdProperty);
        public User User
        {
            get { return base.GetRefEntity(UserProperty); }
            set { base.SetRefEntity(UserProperty, value); }
        }

        /// <summary>
        /// View property with no setter. Its value is read along the User, Employee, Name path, so
        /// it follows whichever user is referenced.
        /// </summary>
        [Label("账号名称")]
        public static readonly Property<string> EmployeeNameProperty = P<SchedulingPermission>.RegisterView(e => e.EmployeeName, p => p.User.Employee.Name);
        public string EmployeeName
        {
            get { return base.GetProperty(EmployeeNameProperty); }
        }

        [Label("用户状态")]
        public static readonly Property<State> UserStateProperty = P<SchedulingPermission>.RegisterView(e => e.UserState, p => p.User.State);
        public State UserState
        {
            get { return base.GetProperty(UserStateProperty); }
        }
    }

    internal class SchedulingPermissionConfig : CYVIVO.MetaModel.EntityConfig<SchedulingPermission>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_SCHEDULING_PERMISSION").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }

}
