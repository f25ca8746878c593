/*
 * Child entity that links one audit settings row to one employee acting as auditor. It stores two
 * reference ids, one for the auditor and one for the parent settings, and each is paired with a
 * reference property that resolves the related entity. Three read-only view properties expose
 * values through those references: the employee's code and name, and the parent settings'
 * inspection type. The controller creates these rows from a settings id and an auditor id and adds
 * them to the parent's list.
 */
namespace CYVIVO.QMS.AuditFailedList
{
    using System;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain;
    using CYVIVO.Rbac;
    using CYVIVO.Resources.Employees;

    /// <summary>
    /// 不合格审核设置 [不合格审核人]
    /// </summary>
    [LabelAttribute("不合格审核人")]
    [Serializable]
    [ChildEntity]
    public class FailedListAuditors : DataEntity
    {
        #region 私有属性
        /// <summary>
        /// (EID) - 不合格审核人ID
        /// </summary>
        [LabelAttribute("不合格审核人")]
        public static readonly IRefIdProperty AuditorIdProperty = P<FailedListAuditors>.RegisterRefId<double>(e => e.AuditorId);

        /// <summary>
        /// (CYVIVO.Resources.Employees.Employee) - 不合格审核人
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditorProperty = P<FailedListAuditors>.RegisterRef<Employee>(e => e.Auditor, AuditorIdProperty);

        /// <summary>
        /// (EID) - 不合格审核设置ID
        /// </summary>
        [LabelAttribute("不合格审核设置")]
        public static readonly IRefIdProperty FailedListAuditSettingsIdProperty = P<FailedListAuditors>.RegisterRefId<double>(e => e.FailedListAuditSettingsId, ReferenceType.Parent);

        /// <summary>
        /// (CYVIVO.QMS.AuditFailedList.FailedListAuditSettings) - 不合格审核设置
        /// </summary>
        public static readonly RefEntityProperty<FailedListAuditSettings> FailedListAuditSettingsProperty = P<FailedListAuditors>.RegisterRef<FailedListAuditSettings>(e => e.FailedListAuditSettings, FailedListAuditSettingsIdProperty);

        #endregion


        #region Id

        #region public double AuditorId

        /// <summary>
        /// 不合格审核人ID (EID)
        /// </summary>
        public double AuditorId
        {
            // The raw reference id is cast to double on read, which matches the double id type
            // used at registration.
            get { return ((double)(this.GetRefId(AuditorIdProperty))); }
            set { this.SetRefId(AuditorIdProperty, value); }
        }
        #endregion //AuditorId


        #region public double FailedListAuditSettingsId

        /// <summary>
        /// 不合格审核设置 (EID)
        /// </summary>
        public double FailedListAuditSettingsId
        {
            // This id is registered with the parent reference type, which ties the row to its
            // settings entity; the controller sets it from the parent's Id.
            get { return ((double)(this.GetRefId(FailedListAuditSettingsIdProperty))); }
            set { this.SetRefId(FailedListAuditSettingsIdProperty, value); }
        }
        #endregion //FailedListAuditSettingsId


        #endregion //方法(Id)


        #region Entity

        #region public CYVIVO.Resources.Employees.Employee Auditor

        /// <summary>
        /// 不合格审核人 (CYVIVO.Resources.Employees.Employee)
        /// </summary>
        public Employee Auditor
        {
            // Paired with AuditorIdProperty at registration, so the employee is resolved from the
            // stored auditor id.
            get { return this.GetRefEntity<Employee>(AuditorProperty); }
            set { this.SetRefEntity(AuditorProperty, value); }
        }
        #endregion //Auditor


        #region public CYVIVO.QMS.AuditFailedList.FailedListAuditSettings FailedListAuditSettings

        /// <summary>
        /// 不合格审核设置 (CYVIVO.QMS.AuditFailedList.FailedListAuditSettings)
        /// </summary>
        public FailedListAuditSettings FailedListAuditSettings
        {
            // Paired with the parent id property; the InspectionType view reads through this
            // reference.
            get { return this.GetRefEntity<FailedListAuditSettings>(FailedListAuditSettingsProperty); }
            set { this.SetRefEntity(FailedListAuditSettingsProperty, value); }
        }
        #endregion //FailedListAuditSettings


        #endregion //方法(Entity)

        #region Views

        #region public string AuditorCode

        /// <summary>
        /// 员工编码
        /// </summary>
        public string AuditorCode
        {
            // Read-only; the view registration below maps it to the referenced employee's Code.
            get { return this.GetProperty(AuditorCodeProperty); }
        }

        /// <summary>
        /// 员工编码 属性
        /// </summary>
        [LabelAttribute("员工编码")]
        public static readonly Property<string> AuditorCodeProperty = P<FailedListAuditors>.RegisterView<string>(e => e.AuditorCode, p => p.Auditor.Code);
        #endregion //AuditorCode

        #region public string AuditorName

        /// <summary>
        /// 员工名称
        /// </summary>
        public string AuditorName
        {
            // Read-only view of the referenced employee's Name, registered below.
            get { return this.GetProperty(AuditorNameProperty); }
        }

        /// <summary>
        /// 员工名称 属性
        /// </summary>
        [LabelAttribute("员工名称")]
        public static readonly Property<string> AuditorNameProperty = P<FailedListAuditors>.RegisterView<string>(e => e.AuditorName, p => p.Auditor.Name);
        #endregion //AuditorName

        #region public CYVIVO.Core.Inspections.InspectionType? InspectionType

        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType? InspectionType
        {
            // Read-only view of the parent settings' InspecitonType, so every auditor row under
            // one settings entity shows the same type.
            get { return this.GetProperty(InspectionTypeProperty); }
        }

        /// <summary>
        /// 检验类型 属性
        /// </summary>
        [LabelAttribute("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<FailedListAuditors>.RegisterView<InspectionType?>(e => e.InspectionType, p => p.FailedListAuditSettings.InspecitonType);
        #endregion //InspectionType

        #endregion //Views
    }
}
