/*
 * Holds the filters for searching inspection and maintenance project details. Fetch hands the
 * whole object to ProjectDetailController.GetProjectDetails, which decides how each value is
 * applied. The fields are a name, an optional type, a category and a creation-date range.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Projects
{
    /// <summary>
    /// 点检保养项目查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("点检保养项目查询实体")]
    public class ProjectDetailCriteria : Criteria
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        [Label("项目名称")]
        public static readonly Property<string> NameProperty = P<ProjectDetailCriteria>.Register(e => e.Name);
        /// <summary>
        /// The project name as text.
        /// </summary>
        public string Name { get { return this.GetProperty(NameProperty); } set { this.SetProperty(NameProperty, value); } }

        /// <summary>
        /// 项目类型
        /// </summary>
        [Label("项目类型")]
        public static readonly Property<ProjectType?> ProjectTypeProperty = P<ProjectDetailCriteria>.Register(e => e.ProjectType);
        /// <summary>
        /// Nullable, so the type can be left unspecified.
        /// </summary>
        public ProjectType? ProjectType { get { return this.GetProperty(ProjectTypeProperty); } set { this.SetProperty(ProjectTypeProperty, value); } }

        /// <summary>
        /// 项目分类
        /// </summary>
        [Label("项目分类")]
        public static readonly Property<string> CategoryProperty = P<ProjectDetailCriteria>.Register(e => e.Category);
        /// <summary>
        /// The category is plain text, not a reference.
        /// </summary>
        public string Category { get { return this.GetProperty(CategoryProperty); } set { this.SetProperty(CategoryProperty, value); } }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<ProjectDetailCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// A DateRange, so it carries a begin bound and an end bound.
        /// </summary>
        public DateRange CreateDate { get { return this.GetProperty(CreateDateProperty); } set { this.SetProperty(CreateDateProperty, value); } }

        /// <summary>
        /// Returns the controller's list; no filtering takes place in this class.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on every call.
            return AppRuntime.Service.Resolve<ProjectDetailController>().GetProjectDetails(this);
        }
    }
}
