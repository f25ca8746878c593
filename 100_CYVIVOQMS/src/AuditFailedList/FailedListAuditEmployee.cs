/*
 * Links one review record to one employee assigned to review it. AddFailedListAuditRecord creates
 * one such row for each configured auditor and sets the record as the row's parent.
 * GetFailedListAuditTaskCount joins on FailedListAuditId and AuditorId to count a user's open
 * tasks. The config maps this entity to the QMS_AUDIT_EMP table with all of its properties and
 * enables phantoms.
 */
using CYVIVO.Resources.Employees;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.QMS.AuditFailedList
{
    /// <summary>
    /// 不合格审核人对应关系
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("不合格审核与员工关系")]
    public class FailedListAuditEmployee : DataEntity
    {
        #region Property

        /// <summary>
        /// Id of the assigned employee. It is not nullable, and the task count matches it against
        /// the current identity.
        /// </summary>
        [Label("不合格审核人")]
        public static readonly IRefIdProperty AuditorIdProperty = P<FailedListAuditEmployee>.RegisterRefId<double>(e => e.AuditorId);
        public double AuditorId
        {
            get { return (double)GetRefId(AuditorIdProperty); }
            set { SetRefId(AuditorIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> AuditorProperty = P<FailedListAuditEmployee>
            .RegisterRef(e => e.Auditor, AuditorIdProperty);
        public Employee Auditor
        {
            get { return GetRefEntity(AuditorProperty); }
            set { SetRefEntity(AuditorProperty, value); }
        }

        /// <summary>
        /// Registered as the Parent reference. The controller attaches each row to its record
        /// through SetParentEntity.
        /// </summary>
        [Label("不合格审核")]
        public static readonly IRefIdProperty FailedListAuditIdProperty = P<FailedListAuditEmployee>.RegisterRefId<double>(e => e.FailedListAuditId, ReferenceType.Parent);
        public double FailedListAuditId
        {
            get { return (double)GetRefId(FailedListAuditIdProperty); }
            set { SetRefId(FailedListAuditIdProperty, value); }
        }
        public static readonly RefEntityProperty<FailedListAudit> FailedListAuditProperty = P<FailedListAuditEmployee>
            .RegisterRef(e => e.FailedListAudit, FailedListAuditIdProperty);
        public FailedListAudit FailedListAudit
        {
            get { return GetRefEntity(FailedListAuditProperty); }
            set { SetRefEntity(FailedListAuditProperty, value); }
        }
        #endregion


    }

    class FailedListAuditEmployeeConfig : EntityConfig<FailedListAuditEmployee>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_AUDIT_EMP")
                 .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
