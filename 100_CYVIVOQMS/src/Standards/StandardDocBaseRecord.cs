/*
 * Child record of one borrow or return action on a standard document: who did it, when, and the
 * loan status, each exposed as a registered property.
 */
namespace CYVIVO.QMS.Standards
{
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.ObjectModel;
    using CYVIVO.QMS.Common;
    using CYVIVO.Resources.Employees;
    using System;

    /// <summary>
    /// 标准文档记录
    /// </summary>
    [Serializable, ChildEntity, Label("标准文档记录")]
    public class StandardDocBaseRecord : DataEntity
    {
        /// <summary>操作人</summary>
        [Label("借用/归还人")]
        public static readonly IRefIdProperty OpearPersonIdProperty = P<StandardDocBaseRecord>.RegisterRefId<double>(e => e.OpearPersonId);

        /// <summary>操作人</summary>
        public static readonly RefEntityProperty<Employee> OpearPersonProperty = P<StandardDocBaseRecord>.RegisterRef(e => e.OpearPerson, OpearPersonIdProperty);

        /// <summary>操作时间</summary>
        [Label("借用/归还时间")]
        public static readonly Property<DateTime> OpearDateTimeProperty = P<StandardDocBaseRecord>.Register(e => e.OpearDateTime);

        /// <summary>状态</summary>
        [Label("状态")]
        public static readonly Property<LoanStatus> LoanStatusProperty = P<StandardDocBaseRecord>.Register(e => e.LoanStatus);

        /// <summary>操作人id</summary>
        public double OpearPersonId
        {
            // Non-nullable reference id, unlike the nullable ids used elsewhere, so the record
            // always carries an operator id value.
            get { return GetRefId(OpearPersonIdProperty); }
            set { SetRefId(OpearPersonIdProperty, value); }
        }

        /// <summary>操作人</summary>
        public Employee OpearPerson
        {
            // Resolves the Employee entity from OpearPersonIdProperty; setting it changes the same
            // reference.
            get { return GetRefEntity(OpearPersonProperty); }
            set { SetRefEntity(OpearPersonProperty, value); }
        }

        /// <summary>操作时间</summary>
        public DateTime OpearDateTime
        {
            // Non-nullable DateTime: there is no null value to mark a missing time.
            get { return GetProperty(OpearDateTimeProperty); }
            set { SetProperty(OpearDateTimeProperty, value); }
        }

        /// <summary>状态</summary>
        public LoanStatus LoanStatus
        {
            // Status is a non-nullable LoanStatus value kept per record, so each action carries
            // its own status.
            get { return GetProperty(LoanStatusProperty); }
            set { SetProperty(LoanStatusProperty , value); }
        }
    }
}
