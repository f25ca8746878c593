/*
 * Defines an announcement root entity. It has a publish date, a visibility window from BeginDate
 * to EndDate, a required subject, content capped at 1500 characters by validation, a state and a
 * public flag. Two lazy child lists link it to specific employees and employee groups. Each value
 * lives behind a registered static property descriptor that carries the label and validation
 * attributes, and the CLR properties only read and write through GetProperty and SetProperty. The
 * controller treats an announcement as visible when State is Effective, now falls inside the date
 * window, and it is either public or linked to the current employee or their group.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Common.Announcements
{
    /// <summary>
    /// 公告
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("公告")]
    [CriteriaQuery]
    public class Announcement : DataEntity, IStateEntity
    {
        #region Property
        /// <summary>
        /// 发布时间
        /// </summary>
        [Label("发布时间")]
        public static readonly Property<DateTime> PublishDateProperty = P<Announcement>.Register(e => e.PublishDate);

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginDateProperty = P<Announcement>.Register(e => e.BeginDate);

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime> EndDateProperty = P<Announcement>.Register(e => e.EndDate);

        /// <summary>
        /// 主题
        /// </summary>
        [Required]
        [Label("主题")]
        public static readonly Property<string> SubjectProperty = P<Announcement>.Register(e => e.Subject);

        /// <summary>
        /// 内容
        /// </summary>
        [MaxLength(1500)]
        [Label("内容")]
        public static readonly Property<string> ContentProperty = P<Announcement>.Register(e => e.Content);

        /// <summary>
        /// When true, GetList returns the announcement to every caller, even one with no employee
        /// record. When false, it is returned only through the Employees or EmployeeGroups links.
        /// </summary>
        [Label("是否公共的（该值用于后台计算）")]
        public static readonly Property<bool> IsPublicProperty = P<Announcement>.Register(e => e.IsPublic);

        /// <summary>
        /// 公告员工列表
        /// </summary>
        [Label("员工列表")]
        public static readonly ListProperty<EntityList<EmployeeInAnnouncement>> EmployeesProperty = P<Announcement>.RegisterList(e => e.Employees);
        /// <summary>
        /// 公告员工分组列表
        /// </summary>
        [Label("员工分组列表")]
        public static readonly ListProperty<EntityList<EmployeeGroupInAnnouncement>> EmployeeGroupsProperty = P<Announcement>.RegisterList(e => e.EmployeeGroups);


        
        /// <summary>
        /// GetList returns only announcements whose state is State.Effective, so any other state
        /// hides an announcement even inside its date window.
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Announcement>.Register(e => e.State);
        #endregion

        #region 方法
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishDate { get => GetProperty(PublishDateProperty); set => SetProperty(PublishDateProperty, value); }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginDate { get => GetProperty(BeginDateProperty); set => SetProperty(BeginDateProperty, value); }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate { get => GetProperty(EndDateProperty); set => SetProperty(EndDateProperty, value); }
        /// <summary>
        /// 主题
        /// </summary>
        public string Subject { get => GetProperty(SubjectProperty); set => SetProperty(SubjectProperty, value); }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get => GetProperty(ContentProperty); set => SetProperty(ContentProperty, value); }
        /// <summary>
        /// 是否公共（该值用于后台计算）
        /// </summary>
       public bool IsPublic { get => GetProperty(IsPublicProperty); set => SetProperty(IsPublicProperty, value); }


        /// <summary>
        /// 公告员工列表
        /// </summary>
        public EntityList<EmployeeInAnnouncement> Employees => GetLazyList(EmployeesProperty);

        /// <summary>
        /// 公告员工分组列表
        /// </summary>
        public EntityList<EmployeeGroupInAnnouncement> EmployeeGroups => GetLazyList(EmployeeGroupsProperty);

        /// <summary>
        /// 状态
        /// </summary>
        public State State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }
        #endregion
    }
}
