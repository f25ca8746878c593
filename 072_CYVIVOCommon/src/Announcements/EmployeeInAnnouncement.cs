/*
 * A child entity that links one employee to one announcement and is stored in table NOTICE_EMP
 * with phantom support. Each link stores two ids, and each id has a paired reference property that
 * gives access to the entity behind it. The announcement id is registered as a Parent reference,
 * so the link belongs to its announcement. Submitting one of these links triggers
 * IsPublicAnnouncementByEmployee, which recomputes the announcement's IsPublic flag.
 */
using System;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Announcements
{
    /// <summary>
    /// 员工在公告中
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("员工")]
    public class EmployeeInAnnouncement : DataEntity
    {
        #region 引用属性
        /// <summary>
        /// 员工 ID
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<EmployeeInAnnouncement>.RegisterRefId(e => e.EmployeeId);

        /// <summary>
        /// 员工 ID
        /// </summary>
        public double EmployeeId
        {
            // The employee key is kept as a double, read and written through the reference-id
            // property.
            get { return GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 员工
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<EmployeeInAnnouncement>.RegisterRef(e => e.Employee, EmployeeIdProperty);

        /// <summary>
        /// 员工
        /// </summary>
        public Employee Employee
        {
            // Resolves the employee through EmployeeIdProperty, the id this reference is
            // registered with.
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }
 
        /// <summary>
        /// 公告 ID
        /// </summary>
        [Label("公告")]
        public static readonly IRefIdProperty AnnouncementIdProperty = P<EmployeeInAnnouncement>.RegisterRefId(e => e.AnnouncementId, ReferenceType.Parent);
        /// <summary>
        /// 公告 ID
        /// </summary>
        public double AnnouncementId
        {
            // The parent announcement's key; ReferenceType.Parent on its property makes the
            // announcement the owner of this link.
            get { return GetRefId(AnnouncementIdProperty); }
            set { SetRefId(AnnouncementIdProperty, value); }
        }

        /// <summary>
        /// 公告
        /// </summary>
        public static readonly RefEntityProperty<Announcement> AnnouncementProperty = P<EmployeeInAnnouncement>.RegisterRef(e => e.Announcement, AnnouncementIdProperty);

        /// <summary>
        /// 公告
        /// </summary>
        public Announcement Announcement
        {
            // Resolves the announcement through AnnouncementIdProperty.
            get { return GetRefEntity(AnnouncementProperty); }
            set { SetRefEntity(AnnouncementProperty, value); }
        }
        #endregion
    }

    internal class EmployeeInAnnouncementConfig : EntityConfig<EmployeeInAnnouncement>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of this table.
            Meta.MapTable("NOTICE_EMP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
