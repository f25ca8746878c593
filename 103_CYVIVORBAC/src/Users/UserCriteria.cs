/*
 * Query object for searching users: each managed property holds one filter value, and Fetch passes
 * the whole criteria object to UserController.GetUsers, which builds the returned list. Values
 * live in the base class's property store through GetProperty and SetProperty, not in fields. The
 * Employee reference is paired with the nullable EmployeeId, so a search can leave the employee
 * unset.
 */
using System;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Rbac.Users
{
    [Serializable]
    [QueryEntity]
    public class UserCriteria : Criteria
    {
        /// <summary>
        /// Declared with new, so it hides a CodeProperty inherited from Criteria; the attributes
        /// here apply only to this criteria's code.
        /// </summary>
        [Label("账号")]
        [Required]
        [NotDuplicate]
        public new static readonly Property<string> CodeProperty = P<UserCriteria>.Register(e => e.Code);
        public string Code
        {
            get
            {
                return GetProperty(CodeProperty);
            }
            set
            {
                SetProperty(CodeProperty, value);
            }
        }

        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<UserCriteria>.RegisterRefId<double>(e => e.EmployeeId);
        public double? EmployeeId
        {
            get
            {
                return GetRefNullableId<double>(EmployeeIdProperty);
            }
            set
            {
                SetRefNullableId(EmployeeIdProperty, value);
            }
        }

        /// <summary>
        /// Registered on top of EmployeeIdProperty, so the Employee entity and EmployeeId describe
        /// one reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<UserCriteria>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get
            {
                return GetRefEntity(EmployeeProperty);
            }
            set
            {
                SetRefEntity(EmployeeProperty, value);
            }
        }

        [Label("员工")]
        public static readonly Property<string> EmployeeNoProperty = P<UserCriteria>.Register(e => e.EmployeeNo);
        public string EmployeeNo
        {
            get
            {
                return GetProperty(EmployeeNoProperty);
            }
            set
            {
                SetProperty(EmployeeNoProperty, value);
            }
        }

        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<UserCriteria>.Register(e => e.State);
        public State? State
        {
            get
            {
                return GetProperty(StateProperty);
            }
            set
            {
                SetProperty(StateProperty, value);
            }
        }

        [Label("卡号")]
        public static readonly Property<string> CardNumberProperty = P<UserCriteria>.Register(e => e.CardNumber);
        public string CardNumber
        {
            get
            {
                return GetProperty(CardNumberProperty);
            }
            set
            {
                SetProperty(CardNumberProperty, value);
            }
        }

        /// <summary>
        /// Resolves the controller on each call and passes this instance, so every filter set above
        /// reaches GetUsers.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<UserController>().GetUsers(this);
        }
    }
}
