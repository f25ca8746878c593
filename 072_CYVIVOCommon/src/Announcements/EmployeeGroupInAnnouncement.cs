using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Common.Announcements
{
	/// <summary>
	/// 公告员工分组
	/// </summary>
	[Serializable]
	[ChildEntity]
    [Label("员工分组")]
    public class EmployeeGroupInAnnouncement : DataEntity
    {
        #region Property
        /// <summary>
        /// 员工组ID
        /// </summary>
        [Label("员工分组")]
        public static readonly IRefIdProperty EmployeeGroupIdProperty = P<EmployeeGroupInAnnouncement>.RegisterRefId(e => e.EmployeeGroupId, ReferenceType.Independent);
        /// <summary>
        /// 员工组
        /// </summary>
        public static readonly RefEntityProperty<EmployeeGroup> EmployeeGroupProperty = P<EmployeeGroupInAnnouncement>.RegisterRef(e => e.EmployeeGroup, EmployeeGroupIdProperty);
       
        /// <summary>
        /// 公告ID
        /// </summary>
        [Label("公告")]
        public static readonly IRefIdProperty AnnouncementIdProperty = P<EmployeeGroupInAnnouncement>.RegisterRefId(e => e.AnnouncementId, ReferenceType.Parent);
        /// <summary>
        /// 公告
        /// </summary>
        public static readonly RefEntityProperty<Announcement> AnnouncementProperty = P<EmployeeGroupInAnnouncement>.RegisterRef(e => e.Announcement, AnnouncementIdProperty);
        #endregion

        #region 方法
        /// <summary>
        /// 员工分组ID
        /// </summary>
        public double EmployeeGroupId { get => (double)this.GetRefId(EmployeeGroupIdProperty); set => this.SetRefId(EmployeeGroupIdProperty, value); }
        /// <summary>
        /// 员工组
        /// </summary>
        public EmployeeGroup EmployeeGroup { get => this.GetRefEntity(EmployeeGroupProperty); set => this.SetRefEntity(EmployeeGroupProperty, value); }
        /// <summary>
        /// 公告ID
        /// </summary>
        public double AnnouncementId { get => (double)this.GetRefId(AnnouncementIdProperty); set => this.SetRefId(AnnouncementIdProperty, value); }
        /// <summary>
        /// 公告
        /// </summary>
        public Announcement Announcement { get => this.GetRefEntity(AnnouncementProperty); set => this.SetRefEntity(AnnouncementProperty, value); }
		#endregion
	}
}
