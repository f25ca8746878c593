/*
 * Query criteria that hold the filters used to list the announcements a user receives. Each filter
 * is a registered property: publish date, a begin and end date for a time range, subject, content,
 * state and publisher. Fetch passes the whole criteria object to
 * AnnouncementController.GetAnnouncementCriteria, which returns the matching list. The constructor
 * sets PagingInfo to null.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Common.Employees;
using CYVIVO.Services;

namespace CYVIVO.Common.Announcements
{
    /// <summary>
    /// 用户接收公告查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class UserAnnouncementCriteria : Criteria
    {
        public UserAnnouncementCriteria()
        {
            // Paging info starts as null and must be set on the criteria by the caller if it is
            // needed.
            PagingInfo = null;
        }

        /// <summary>
        /// 发布时间
        /// </summary>
        [Label("发布时间")]
        public static readonly Property<DateTime> PublishDateProperty = P<UserAnnouncementCriteria>.Register(e => e.PublishDate);
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishDate
        {
            // Publish date filter.
            get { return GetProperty(PublishDateProperty); }
            set { SetProperty(PublishDateProperty, value); }
        }

        /// <summary>
        /// 时间段查询开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginDateProperty = P<UserAnnouncementCriteria>.Register(e => e.BeginDate);
        /// <summary>
        /// 时间段查询开始时间
        /// </summary>
        public DateTime BeginDate
        {
            // BeginDate and EndDate together give the time range used for the query.
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// 时间段查询结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime> EndDateProperty = P<UserAnnouncementCriteria>.Register(e => e.EndDate);
        /// <summary>
        /// 时间段查询结束时间
        /// </summary>
        public DateTime EndDate
        {
            // End of the time range that starts at BeginDate.
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }    
  
        /// <summary>
        /// 主题
        /// </summary>
        [Required]
        [Label("主题")]
        public static readonly Property<string> SubjectProperty = P<UserAnnouncementCriteria>.Register(e => e.Subject);
        /// <summary>
        /// 主题
        /// </summary>
        public string Subject
        {
            // Marked Required, so validation needs a subject even on a query.
            get { return GetProperty(SubjectProperty); }
            set { SetProperty(SubjectProperty, value); }
        }

        /// <summary>
        /// 内容
        /// </summary>
        [MaxLength(4000)]
        [Label("内容")]
        public static readonly Property<string> ContentProperty = P<UserAnnouncementCriteria>.Register(e => e.Content);
        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            // Content is limited to 4000 characters by its MaxLength attribute.
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<UserAnnouncementCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            // State filter, typed by the State enum.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }


        /// <summary>
        /// 发布人 ID
        /// </summary>
        [Label("发布人")]
        public static readonly IRefIdProperty PublisherIdProperty = P<UserAnnouncementCriteria>.RegisterRefId(e => e.PublisherId);
        /// <summary>
        /// 发布人 ID
        /// </summary>
        public double? PublisherId
        {
            // The publisher id is a nullable double, unlike the link entity's ids, so the
            // publisher filter can be left empty.
            get { return GetRefId(PublisherIdProperty); }
            set { SetRefId(PublisherIdProperty, value); }
        }

        /// <summary>
        /// 发布人
        /// </summary>
        public static readonly RefEntityProperty<Employee> PublisherProperty = P<UserAnnouncementCriteria>.RegisterRef(e => e.Publisher, PublisherIdProperty);
        /// <summary>
        /// 发布人
        /// </summary>
        public Employee Publisher
        {
            // Resolves the publisher employee through PublisherIdProperty.
            get { return GetRefEntity(PublisherProperty); }
            set { SetRefEntity(PublisherProperty, value); }
        } 

        protected override EntityList Fetch()
        {
            // Resolves the controller from the service container on each call and hands it this
            // object, so every filter set above reaches the query.
            return AppRuntime.Service.Resolve<AnnouncementController>().GetAnnouncementCriteria(this);
        }
    }
}
