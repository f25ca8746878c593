/*
 * Stores a named custom query that can be anonymous-accessible. It holds a name, a module key, a
 * criteria string, a visibility type and a child list of query details. Each field is a static
 * registered managed property, and the instance properties read and write through
 * GetProperty/SetProperty. The details list is loaded lazily and is read-only.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.RBAC.Query;
using CYVIVO.Security;

namespace CYVIVO.Rbac.Query
{
    /// <summary>
    /// 自定义查询
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("查询条件实体")]
    [DisplayMember(nameof(Name))]
    public class EntityQuery : DataEntity, IAllowAnonymous
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<String> NameProperty = P<EntityQuery>.Register(e => e.Name);

        /// <summary>
        /// 模块
        /// </summary>
        [MaxLength(200)]
        public static readonly Property<String> ModuleKeyProperty = P<EntityQuery>.Register(e => e.ModuleKey);

        /// <summary>
        /// 查询条件
        /// </summary>
        [Label("查询语句")]
        [MaxLength(1000)]
        public static readonly Property<String> CriteriaStringProperty = P<EntityQuery>.Register(e => e.CriteriaString);

        /// <summary>
        /// 查询分享类别
        /// </summary>
        [Label("可见性")]
        public static readonly Property<QueryShareType> ShareTypeProperty = P<EntityQuery>.Register(e => e.ShareType, new PropertyMetadata<QueryShareType>());

        /// <summary>
        /// 自定义查询明细
        /// </summary>
        public static readonly ListProperty<EntityList<EntityQueryDetail>> DetailsProperty = P<EntityQuery>.RegisterList(e => e.Details);

        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            // Name is required and limited to 80 characters by the attributes on NameProperty. It
            // is also the display member for the entity.
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 组件ID
        /// </summary>
        public String ModuleKey
        {
            get { return this.GetProperty(ModuleKeyProperty); }
            set { this.SetProperty(ModuleKeyProperty, value); }
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        public String CriteriaString
        {
            // The query text is kept as a single string of at most 1000 characters. Nothing here
            // parses or checks it.
            get { return this.GetProperty(CriteriaStringProperty); }
            set { this.SetProperty(CriteriaStringProperty, value); }
        }

        /// <summary>
        /// 查询分享类别
        /// </summary>
        public QueryShareType ShareType
        {
            // ShareType is registered with an empty PropertyMetadata, so it carries no default
            // beyond the enum's own.
            get { return this.GetProperty(ShareTypeProperty); }
            set { this.SetProperty(ShareTypeProperty, value); }
        }

        /// <summary>
        /// 自定义查询明细
        /// </summary>
        public EntityList<EntityQueryDetail> Details
        {
            // There is no setter. The list is obtained through GetLazyList, so details are fetched
            // on first access rather than with the query itself.
            get { return GetLazyList(DetailsProperty); }
        }
    }
}
