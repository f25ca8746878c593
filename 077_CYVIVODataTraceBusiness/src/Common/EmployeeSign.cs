/*
 * Defines the persisted employee signature entity, mapped to table EMPLOYEE_SIGN. Each row holds
 * an employee reference, an enabled flag and the raw signature image bytes. EmployeeSignConfig
 * maps every registered property to a column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.DataTrace.Business.Common
{
    /// <summary>
    /// 员工签名：员工的手写签名图片，打印追溯单据时带出
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("员工签名")]
    public class EmployeeSign : DataEntity
    {
        /// <summary>
        /// 员工
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<EmployeeSign>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        /// <summary>
        /// Plain reference id of the employee; the getter casts the stored reference id to double.
        /// </summary>
        public double EmployeeId
        {
            get { return (double)this.GetRefId(EmployeeIdProperty); }
            set { this.SetRefId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the employee, built on EmployeeIdProperty, so setting either the entity or
        /// the id changes the same stored reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<EmployeeSign>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return this.GetRefEntity(EmployeeProperty); }
            set { this.SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        [Label("启用")]
        public static readonly Property<bool> StateProperty = P<EmployeeSign>.Register(e => e.State);
        /// <summary>
        /// Enabled flag; as a non-nullable bool it reads false until set.
        /// </summary>
        public bool State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 签名图片
        /// </summary>
        [Label("签名图片")]
        public static readonly Property<byte[]> SingPhotoProperty = P<EmployeeSign>.Register(e => e.SingPhoto);
        /// <summary>
        /// Raw image bytes, stored as given; nothing in this entity checks their format or size.
        /// </summary>
        public byte[] SingPhoto
        {
            get { return this.GetProperty(SingPhotoProperty); }
            set { this.SetProperty(SingPhotoProperty, value); }
        }
    }

    /// <summary>
    /// 员工签名配置
    /// </summary>
    internal class EmployeeSignConfig : EntityConfig<EmployeeSign>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties turns each registered property into a column, so adding a property
            // here needs a matching column in EMPLOYEE_SIGN.
            Meta.MapTable("EMPLOYEE_SIGN").MapAllProperties();
        }
    }
}
