/*
 * Links one employee to one inspection group as a child row of that group. Each link stores two
 * numeric reference ids and adds two read-only view values, code and name, taken from the
 * referenced employee. The group reference is required, while the employee reference is registered
 * with the default reference type.
 */
namespace CYVIVO.QMS.InspectionGroups
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Resources.Employees;

    /// <summary>
    /// Domain: InspectionGroup.InspectGroupUser
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("用户")]
    public class InspectGroupUser : DataEntity
    {
        #region 属性

        /// <summary>
        /// The employee id is stored as a double to match the id type used across these entities.
        /// The Users property further down resolves the entity from this id.
        /// </summary>
        [Label("用户")]
        public static readonly IRefIdProperty UsersIdProperty = P<InspectGroupUser>.RegisterRefId<double>(e => e.UsersId, ReferenceType.Default);
        public double UsersId
        {
            get { return (double)this.GetRefId(UsersIdProperty); }
            set { this.SetRefId(UsersIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> UsersProperty = P<InspectGroupUser>.RegisterRef(e => e.Users, UsersIdProperty);
        public Employee Users
        {
            get { return this.GetRefEntity(UsersProperty); }
            set { this.SetRefEntity(UsersProperty, value); }
        }

        /// <summary>
        /// Registered as required, so a member row cannot be saved without its owning group.
        /// </summary>
        [Label("检验组")]
        public static readonly IRefIdProperty InspectionGroupIdProperty = P<InspectGroupUser>.RegisterRefId<double>(e => e.InspectionGroupId, ReferenceType.Required);
        public double InspectionGroupId
        {
            get { return (double)this.GetRefId(InspectionGroupIdProperty); }
            set { this.SetRefId(InspectionGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<InspectionGroup> InspectionGroupProperty = P<InspectGroupUser>.RegisterRef(e => e.InspectionGroup, InspectionGroupIdProperty);
        public InspectionGroup InspectionGroup
        {
            get { return this.GetRefEntity(InspectionGroupProperty); }
            set { this.SetRefEntity(InspectionGroupProperty, value); }
        }

        /// <summary>
        /// A view property mapped to Users.Code. It has no setter and changes only when the
        /// referenced employee changes. UserName works the same way.
        /// </summary>
        [Label("用户名")]
        public static readonly Property<string> UserCodeProperty = P<InspectGroupUser>.RegisterView(e => e.UserCode, p => p.Users.Code);
        public string UserCode
        {
            get { return this.GetProperty(UserCodeProperty); }
        }

        [Label("姓名")]
        public static readonly Property<string> UserNameProperty = P<InspectGroupUser>.RegisterView(e => e.UserName, p => p.Users.Name);
        public string UserName
        {
            get { return this.GetProperty(UserNameProperty); }
        }
        #endregion 属性
    }
}
