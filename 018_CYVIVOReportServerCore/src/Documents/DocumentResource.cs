/*
 * Stores per-user resource library content: each ResourceLibrary record ties a user id and a
 * document type to one serialized content string. ResourceLibraryConfig maps the entity to
 * RPTS_RESOURCE_LIBRARY and lets the content column hold text of any length.
 * ResourceLibraryController reads a user's library for one document type. It returns the first
 * matching record, or null when there is none.
 */
using CYVIVO.Domain;
using CYVIVO.Documents;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq;

namespace CYVIVO.ReportServerCore.Documents
{
    /// <summary>
    /// 资源库模块
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("资源库")]
    public class ResourceLibrary : DataEntity
    {
        /// <summary>
        /// 用户ID属性
        /// </summary>
        [Label("用户ID")]
        public static readonly Property<double> UserIdProperty = P<ResourceLibrary>.Register(e => e.UserId);
        /// <summary>
        /// 内容序列化属性
        /// </summary>
        [Label("内容序列化")]
        public static readonly Property<string> ResourceContentProperty = P<ResourceLibrary>.Register(e => e.ResourceContent);

        /// <summary>
        /// 文档类型属性
        /// </summary>
        [Label("文档类型")]
        public static readonly Property<DocumentType> DocumentTypeProperty = P<ResourceLibrary>.Register(e => e.DocumentType);

        /// <summary>
        /// 用户ID
        /// </summary>
        public Double UserId
        {
            // The user id is held as a double, so GetUserResourceLib matches it by exact
            // floating-point equality with the id it is given.
            get { return GetProperty(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }

        /// <summary>
        /// 内容序列
        /// </summary>
        public string ResourceContent
        {
            get { return GetProperty(ResourceContentProperty); }
            set { SetProperty(ResourceContentProperty, value); }
        }

        /// <summary>
        /// 文档类型属性
        /// </summary>
        public DocumentType DocumentType
        {
            get { return GetProperty(DocumentTypeProperty); }
            set { SetProperty(DocumentTypeProperty, value); }
        }
    }

    /// <summary>
    /// 资源库模块配置类
    /// </summary>
    class ResourceLibraryConfig : EntityConfig<ResourceLibrary>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("RPTS_RESOURCE_LIBRARY").MapAllProperties();

            // Serialized content can be longer than any fixed column width, so this column gets
            // the "MAX" length.
            Meta.Property(ResourceLibrary.ResourceContentProperty).ColumnMeta.HasLength("MAX");

            Meta.EnablePhantoms();
            //禁用组织机构域
            Meta.DisableInvOrg();
        }
    }

    /// <summary>
    /// 资源库数据控制器
    /// </summary>
    public class ResourceLibraryController : DomainController
    {
        /// <summary>
        /// 根据UserId，获取资源库。
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="documentType">文档类型</param>
        /// <returns>实体记录</returns>
        public virtual ResourceLibrary GetUserResourceLib(double userId, DocumentType documentType = DocumentType.Normal)
        {
            // Filters on both user id and document type and takes the first match; a user with no
            // library of that type gets null. Because documentType defaults to Normal, a caller
            // that omits it only finds Normal records.
            return Query<ResourceLibrary>().Where(a => a.UserId == userId && a.DocumentType == documentType).FirstOrDefault();
        }
    }
}
