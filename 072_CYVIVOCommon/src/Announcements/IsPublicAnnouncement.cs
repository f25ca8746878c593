/*
 * Keeps Announcement.IsPublic true only when the announcement targets no employees and no employee
 * groups. One handler sets the flag on the announcement itself while it is being submitted. The
 * other two run after an employee link or a group link has been submitted; they load the parent
 * announcement by id, recompute the flag and save the announcement again.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.Common.Announcements
{
    /// <summary>
    /// 设置公告可见事件
    /// </summary>
    [DisplayName("设置公告可见事件")]
    [Description("创建新公告前判断是否所有人可见")]
    public class IsPublicAnnouncement : OnSubmitting<Announcement>
    {
        protected override void Invoke(Announcement entity, EntitySubmittingEventArgs e)
        {
            // e.g. 0 employees and 0 groups make the announcement public, while any single
            // employee or group makes it non-public.
            if (entity.Employees.Count == 0 && entity.EmployeeGroups.Count == 0)
            {
                entity.IsPublic = true;
            }
            else
            {
                entity.IsPublic = false;
            }
        }
    }
    /// <summary>
    /// 公告可见事件1
    /// </summary>
    [DisplayName("公告可见事件1")]
    [Description("员工变化前判断是否所有人可见")]
    public class IsPublicAnnouncementByEmployee : OnSubmitted<EmployeeInAnnouncement>
    {
        protected override void Invoke(EmployeeInAnnouncement entity, EntitySubmittedEventArgs e)
        {
            // The submitted entity is only the link, so the parent is loaded by AnnouncementId to
            // count its current employees and groups.
            var announc = AppRuntime.Service.Resolve<AnnouncementController>().GetAnnouncementById(entity.AnnouncementId);
            if (announc.Employees.Count == 0 && announc.EmployeeGroups.Count == 0)
            {
                announc.IsPublic = true;
            }
            else
            {
                announc.IsPublic = false;
            }
            // The recomputed flag is saved with a separate save of the announcement.
            RepositoryFactory.Save(announc);
        }
    }
    /// <summary>
    /// 公告可见事件2
    /// </summary>
    [DisplayName("公告可见事件2")]
    [Description("员工组变化前判断是否所有人可见")]
    public class IsPublicAnnouncementByEmployeeGroup : OnSubmitted<EmployeeGroupInAnnouncement>
    {
        protected override void Invoke(EmployeeGroupInAnnouncement entity, EntitySubmittedEventArgs e)
        {
            // Same steps as the employee handler, triggered after a group link is submitted.
            var announc = AppRuntime.Service.Resolve<AnnouncementController>().GetAnnouncementById(entity.AnnouncementId);
            if (announc.Employees.Count == 0 && announc.EmployeeGroups.Count == 0)
            {
                announc.IsPublic = true;
            }
            else
            {
                announc.IsPublic = false;
            }
            RepositoryFactory.Save(announc);
        }
    }
}
