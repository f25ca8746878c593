/*
 * Defines the User root entity with an account code, a state, a card number, a signature flag and
 * an optional association to an Employee through a nullable id. Two read-only view properties
 * expose the linked employee's code and name through the Employee reference, so they follow
 * whatever EmployeeId points to.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Employees;
using CYVIVO.ObjectModel;
using System.Security.Cryptography;
using CYVIVO.Domain.Query;
using CYVIVO.Context;


namespace CYVIVO.Common.Users {
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [CriteriaQuery]
    [Label("用户")]
    public class User : DataEntity {
        /// <summary>
        /// New instances start in State.Valid before any caller assignment.
        /// </summary>
        public User() {
            this.State = State.Valid;
        }

        /// <summary>
        /// These rules make Code required, checked for duplicates and at most 80 characters long.
        /// UserConfig also puts a unique index on its column.
        /// </summary>
        [Label("账号")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<User>.Register( e => e.Code );
        public string Code {
            get { return this.GetProperty( CodeProperty ); }
            set { this.SetProperty( CodeProperty , value ); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<User>.Register( e => e.State );
        public State State {
            get { return this.GetProperty( StateProperty ); }
            set { this.SetProperty( StateProperty , value ); }
        }


        /// <summary>
        /// This is a view read through Employee.Code. It has no setter and passes an explicit
        /// owning type for the view.
        /// </summary>
        [Label("员工编号")]
        public static readonly Property<string> EmployeeCodeProperty = P<User>.RegisterView( e => e.EmployeeCode,
            p => p.Employee.Code ,
            typeof( CYVIVO.Resources.Employees.Employee ) );
        public string EmployeeCode {
            get { return this.GetProperty( EmployeeCodeProperty ); }
        }


        /// <summary>
        /// This is the same kind of view for Employee.Name, registered without the type argument.
        /// </summary>
        [Label("员工名称")]
        public static readonly Property<string> EmployeeNameProperty = P<User>.RegisterView( e => e.EmployeeName ,
             p => p.Employee.Name);
        public string EmployeeName {
            get { return this.GetProperty( EmployeeNameProperty ); }
        }

        /// <summary>
        /// The association id is a nullable double, so a user can exist with no employee. Null
        /// means there is no link.
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<User>.RegisterRefId( e => e.EmployeeId , ReferenceType.Association );
        public Double? EmployeeId {
            get { return this.GetRefNullableId( EmployeeIdProperty ); }
            set { this.SetRefNullableId( EmployeeIdProperty , value ); }
        }

        /// <summary>
        /// It is registered over EmployeeIdProperty, so Employee and EmployeeId describe the same
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<User>.RegisterRef( e => e.Employee , EmployeeIdProperty );
        public Employee Employee {
            get { return this.GetRefEntity( EmployeeProperty ); }
            set { this.SetRefEntity( EmployeeProperty , value ); }
        }


        [Label("启用签名")]
        public static readonly Property<bool> EnableSignatureProperty = P<User>.Register( e => e.EnableSignature );
        public bool EnableSignature {
            get { return this.GetProperty( EnableSignatureProperty ); }
            set { this.SetProperty( EnableSignatureProperty , value ); }
        }

        [Label("卡号")]
        public static readonly Property<string> CardNumberProperty = P<User>.Register( e => e.CardNumber );
        public string CardNumber {
            get { return this.GetProperty( CardNumberProperty ); }
            set { this.SetProperty( CardNumberProperty , value ); }
        }
    }
}
