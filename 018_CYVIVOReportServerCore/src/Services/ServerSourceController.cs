/*
 * Offers API services for server sources and for fetching documents through them. AddUniqueSource
 * builds a query over saved sources, with a condition that depends on the level, and saves the new
 * source only when the query counts no rows. AddSources runs that same check-and-save for each
 * item. GetSourceDocuments hands a ServerSourceCriteria to a resolved DocumentController. Another
 * service reports the product version of the running assembly. ServerSourceCriteria carries the
 * query fields: a referenced source, name, document type, template flag, one document id and an
 * array of ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.Api;
using CYVIVO.Services;
using CYVIVO.ReportServerCore.Documents;
using CYVIVO.ObjectModel;

namespace CYVIVO.ReportServerCore.Services
{
    /// <summary>
    /// 后台报表服务类
    /// </summary>
    public class ServerSourceController : DomainController
    {
        #region 增加服务源 / 批量增加服务源

        /// <summary>
        /// 增加一个服务到后台。
        /// </summary>
        public virtual void AddUniqueSource(ServerSource serverSource)
        {
            //检查服务源是否存在,保证不会调用同一服务器的相同服务
            var query = Query<ServerSource>();

            // User-level sources get a condition on both address and level; every other level gets
            // a condition on level alone.
            if (serverSource.SourceLevel != ServerSourceLevels.User)
            {
                //如果全局或者部署位置,保证只有一个
                query.Where(p => p.SourceLevel == serverSource.SourceLevel);
            }
            else
            {
                //如果是用户级别,保证服务源地址不重复
                query.Where(p => p.Source == serverSource.Source && p.SourceLevel == serverSource.SourceLevel);
            }
            // When the count is above zero, the method returns without saving and without any
            // signal, so a caller cannot tell a skipped source from a saved one.
            if (query.Count() > 0)
                return;

            RepositoryFactory.Save(serverSource);
        }

        /// <summary>
        /// 批量增加服务到后台
        /// </summary>
        public virtual void AddSources(IList<ServerSource> serverSources)
        {
            // Items are checked and saved one by one in list order; a null list makes the foreach
            // throw before anything is saved.
            foreach (var serverSource in serverSources)
            {
                AddUniqueSource(serverSource);
            }
        }
        #endregion

        #region 下载服务资源
        /// <summary>
        /// 获取文档
        /// </summary>
        [ApiService(Description = "获取文档资源")]
        [AllowAnonymous]
        public virtual EntityList<DocumentBase> GetSourceDocuments(ServerSourceCriteria criteria)
        {

            //调用文档服务的资源获取接口
            var documentController = AppRuntime.Service.Resolve<DocumentController>();
            // The criteria object is passed on unchanged, so the meaning of its fields is decided
            // by DocumentController.GetDocuments.
            return documentController.GetDocuments(criteria);
        }

        /// <summary>
        /// 获取当前程序文件版本
        /// </summary>
        [ApiService(Description = "获取当前程序文件版本测试")]
        [AllowAnonymous]
        public virtual string GetAssemblyFileVersionTest()
        {
            // Location is the file path of the assembly that contains this controller.
            var locaction = Assembly.GetExecutingAssembly().Location;

            var fileInfo = FileVersionInfo.GetVersionInfo(locaction);

            // ProductVersion is read from the file's version resource and can differ from the file
            // version; it is null when the file has no version information.
            return fileInfo.ProductVersion;
        }
        #endregion
    }

    /// <summary>
    /// 服务源查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    public class ServerSourceCriteria : Criteria
    {
        /// <summary>
        /// 服务源Id
        /// </summary>
        [Label("服务源")]
        public static readonly IRefIdProperty SourceNameIdProperty = P<ServerSourceCriteria>.RegisterRefId(e => e.SourceNameId, ReferenceType.Normal);

        /// <summary>
        /// 服务源
        /// </summary>
        [Label("服务源")]
        public static readonly RefEntityProperty<ServerSource> SourceNameProperty = P<ServerSourceCriteria>.RegisterRef(e => e.SourceName, SourceNameIdProperty);

        #region sourceNameIdProperty
        public double SourceNameId
        {
            get { return (double)GetRefId(SourceNameIdProperty); }
            set { SetRefId(SourceNameIdProperty, value); }
        }
        #endregion

        #region sourceNameProperty
        /// <summary>
        /// SourceNameProperty was registered with SourceNameIdProperty as its id property, so this
        /// entity reference and SourceNameId describe the same referenced source.
        /// </summary>
        public ServerSource SourceName
        {
            get { return GetRefEntity(SourceNameProperty); }
            set { SetRefEntity(SourceNameProperty, value); }
        }
        #endregion

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ServerSourceCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 文档类型
        /// </summary>
        [Label("文档类型")]
        public static readonly Property<CYVIVO.Documents.DocumentType> DocumentTypeProperty = P<ServerSourceCriteria>.Register(e => e.DocumentType);
        public CYVIVO.Documents.DocumentType DocumentType
        {
            get { return GetProperty(DocumentTypeProperty); }
            set { SetProperty(DocumentTypeProperty, value); }
        }

        /// <summary>
        /// 是否模板
        /// </summary>
        [Label("是否模板")]
        public static readonly Property<bool> IsTemplateProperty = P<ServerSourceCriteria>.Register(e => e.IsTemplate);
        public bool IsTemplate
        {
            get { return GetProperty(IsTemplateProperty); }
            set { SetProperty(IsTemplateProperty, value); }
        }

        /// <summary>
        /// 文档ID
        /// </summary>
        [Label("文档ID")]
        public static readonly Property<double> DocumentIdProperty = P<ServerSourceCriteria>.Register(e => e.DocumentId);
        public double DocumentId
        {
            get { return GetProperty(DocumentIdProperty); }
            set { SetProperty(DocumentIdProperty, value); }
        }

        /// <summary>
        /// 文档ID组
        /// </summary>
        [Label("文档ID数组")]
        public static readonly Property<double[]> DocumentIdsProperty = P<ServerSourceCriteria>.Register(e => e.DocumentIds);
        /// <summary>
        /// DocumentId holds a single id and DocumentIds an array; both go to GetDocuments along
        /// with the rest of the criteria.
        /// </summary>
        public double[] DocumentIds
        {
            get { return GetProperty(DocumentIdsProperty); }
            set { SetProperty(DocumentIdsProperty, value); }
        }
    }
}
