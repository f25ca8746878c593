/*
 * Holds query criteria for roles: optional code, name and admin-flag filters kept as registered
 * managed properties. Fetching hands the whole criteria object to the role controller, which is
 * resolved from the runtime service container, and returns the controller's entity list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.RBAC.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Roles
{
    [Serializable]
    [QueryEntity]
    public class RoleCriteria : Criteria
    {

        #region Properties

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<RoleCriteria>.Register(e => e.Code);
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<RoleCriteria>.Register(e => e.Name);
        /// <summary>
        /// Nullable, so the criteria can hold no admin value at all as well as true or false.
        /// </summary>
        [Label("管理员")]
        public static readonly Property<Boolean?> IsAdminProperty = P<RoleCriteria>.Register(e => e.IsAdmin);
        #endregion

        #region Properties Get/Set

        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 管理员
        /// </summary>
        public Boolean? IsAdmin
        {
            get { return GetProperty(IsAdminProperty); }
            set { SetProperty(IsAdminProperty, value); }
        }

        #endregion

        protected override EntityList Fetch()
        {
            // The controller is resolved on each fetch rather than kept in a field.
            return AppRuntime.Service.Resolve<RoleController>().GetRoles(this);
        }
    }
}
