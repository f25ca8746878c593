/*
 * Defines the link between a MSA plan and one evaluating employee as a child entity of the plan.
 * EmployeeId is a normal reference, and MsaPlanId is a Parent reference that ties the row to its
 * owning plan. UserName and UserCode are read-only view properties read through the Employee
 * reference. PlanVerifierDao counts these rows per plan.
 */
using CYVIVO.ObjectModel;

using CYVIVO.Domain;
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MSA.Plans
{
    [Serializable]
    [ChildEntity]
    [Label("MSA计划与评价人关系")]
    public class PlanVerifier : DataEntity
    {
        #region 构造
        public PlanVerifier()
        {
        }
        #endregion //构造

        #region 属性

        /// <summary>
        /// 姓名
        /// </summary>
        [Label("姓名")]
        public static readonly Property<string> UserNameProperty = P<PlanVerifier>.RegisterView<string>(e => e.UserName, p => p.Employee.Name);

        /// <summary>
        /// 姓名
        /// </summary>
        public string UserName
        {
            // UserName is taken from Employee.Name, so it has no setter. To change it, change
            // EmployeeId or Employee.
            get { return GetProperty(UserNameProperty); }
        }
        /// <summary>
        /// 工号
        /// </summary>
        [Label("工号")]
        public static readonly Property<string> UserCodeProperty = P<PlanVerifier>.RegisterView<string>(e => e.UserCode, p => p.Employee.Code);

        /// <summary>
        /// 工号
        /// </summary>
        public string UserCode
        {
            // UserCode is taken from Employee.Code and, like UserName, has only a getter.
            get { return GetProperty(UserCodeProperty); }
        }
        /// <summary>
        /// 评价人Id
        /// </summary>
        public static readonly IRefIdProperty EmployeeIdProperty = P<PlanVerifier>.RegisterRefId<double>(e => e.EmployeeId, ReferenceType.Normal);

        /// <summary>
        /// 评价人Id
        /// </summary>
        public double EmployeeId
        {
            get { return GetRefId(EmployeeIdProperty); }
            // EmployeeId is non-nullable, so every verifier row names an employee.
            set { SetRefId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 评价人
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> EmployeeProperty = P<PlanVerifier>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.Employee, EmployeeIdProperty);

        /// <summary>
        /// 评价人
        /// </summary>
        public CYVIVO.Resources.Employees.Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }
        /// <summary>
        /// MSA计划Id
        /// </summary>
        public static readonly IRefIdProperty MsaPlanIdProperty = P<PlanVerifier>.RegisterRefId<double>(e => e.MsaPlanId, ReferenceType.Parent);

        /// <summary>
        /// MSA计划Id
        /// </summary>
        public double MsaPlanId
        {
            get { return GetRefId(MsaPlanIdProperty); }
            // MsaPlanId is the parent id. GetJudgeQty filters on it.
            set { SetRefId(MsaPlanIdProperty, value); }
        }

        /// <summary>
        /// MSA计划
        /// </summary>
        public static readonly RefEntityProperty<MsaPlan> MsaPlanProperty = P<PlanVerifier>.RegisterRef<MsaPlan>(e => e.MsaPlan, MsaPlanIdProperty);

        /// <summary>
        /// MSA计划
        /// </summary>
        public MsaPlan MsaPlan
        {
            get { return GetRefEntity(MsaPlanProperty); }
            set { SetRefEntity(MsaPlanProperty, value); }
        }


        #endregion // 属性
    }
}
